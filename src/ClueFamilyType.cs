/*
 * Six clue families, Evp first at zero, Structural last at five.
 */
using System;
using UnityEngine;

[Serializable]
public enum ClueFamilyType
{
    Evp,
    Symbol,
    Blood,
    Ectoplasm,
    Pathology,
    Structural
}
