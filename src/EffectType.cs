/*
 * Lists status effect kinds; None sits at twenty-one, not zero, so a zero-valued field means Slow.
 */
using UnityEngine;

public enum EffectType
{
    Slow,
    Stunned,
    StairsSlow,
    /// <summary>
    /// Same name as in BonusStatType but a different number: three here, nine there.
    /// </summary>
    NightmareModeInvulnerability,
    KelpieIceProtection,
    Burn,
    SonicResistance,
    FurnitureThrowerAlert,
    ExpGain,
    LootFind,
    GadgetRange,
    GadgetReliability,
    CriticalHit,
    DodgeWindow,
    VisualGadgetBonus,
    AudioGadgetBonus,
    SuccessfulDodgeCounterAttack,
    SuccessfulDodgeHeal,
    RegenerateLifeOverTime,
    BonusDamage,
    Invulnerability,
    None,
    ReloadRate,
    Accuracy,
    SpecificBonusDamageEffect,
    KelpieSlowEffect,
    PlayerHit
}
