/*
 * Fourteen evidence kinds; Tape1 to Tape3 hold values ten to twelve.
 */
using System;

[Serializable]
public enum ClueEvidenceType
{
    Amulet,
    Doll,
    Note,
    Ouija,
    Pendant,
    Photo,
    Pigmask,
    Rope,
    RottenFruit,
    Statuette,
    Tape1,
    Tape2,
    Tape3,
    Blacklight
}
