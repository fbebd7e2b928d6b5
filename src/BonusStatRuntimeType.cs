/*
 * Tags a runtime bonus stat as from equipment, skill, effect or journal clue.
 */
using System;

[Serializable]
public enum BonusStatRuntimeType
{
    Equipment,
    Skill,
    Effect,
    JournalClueBonus
}
