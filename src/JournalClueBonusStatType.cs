/*
 * Five journal clue bonus stats, Damage at zero through Critical at four.
 */
using System;

[Serializable]
public enum JournalClueBonusStatType
{
    Damage,
    Armor,
    Evasion,
    Loot,
    Critical
}
