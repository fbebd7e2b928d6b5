/*
 * Returned by IHighlightableObject.GetMouseIcon; thirteen states, Hide at zero to
 * ParabolicMicRecording at twelve.
 */
using System;

[Serializable]
public enum CursorType
{
    Hide,
    Search,
    Combat,
    CombatRetreat,
    PrecisionGunMode,
    CombatEnemy,
    Generic,
    Open,
    Pickup,
    Key,
    EmfScanner,
    ParabolicMic,
    ParabolicMicRecording
}
