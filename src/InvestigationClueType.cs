/*
 * Four investigation clue kinds, Emf, ThermalScanner, ParabolicMic and UV, zero to three.
 */
using System;
using UnityEngine;

[Serializable]
public enum InvestigationClueType
{
    Emf,
    ThermalScanner,
    ParabolicMic,
    UV
}
