/*
 * Player stat kinds run to GadgetReliability at thirteen, then explicit jumps leave fourteen,
 * sixteen and seventeen unused.
 */
using UnityEngine;

public enum PlayerStatType
{
    None,
    Armour,
    Health,
    Movespeed,
    Damage,
    TrapDamage,
    TrapDuration,
    TrapEffectDuration,
    TrapRangeIncrease,
    Stability,
    ExpGain,
    LootFind,
    GadgetRange,
    GadgetReliability,

    DodgeWindow = 15,

    SuccessfulDodgeCounterAttack = 18,
    SuccessfulDodgeHeal,
    RegenerateLifeOverTime,
}
