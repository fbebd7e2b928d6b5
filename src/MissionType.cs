/*
 * Four mission kinds, Infestation at zero; Scouting2 is appended last at three.
 */
using System;
using UnityEngine;
using UnityEngine.Networking.Types;

[Serializable]
public enum MissionType
{
    Infestation,
    Scouting,
    Hunting,
    Scouting2
}
