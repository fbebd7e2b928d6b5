/*
 * Lists every bonus stat kind, with None first and each value set implicitly by its position.
 */
using System;


[Serializable]
public enum BonusStatType
{
    /// <summary>
    /// None is zero, so an unset field of this type reads as None.
    /// </summary>
    None,
    Damage,
    Armor,
    Health,
    DodgeLength,
    Accuracy,
    Movespeed,
    TrapDuration_absolute,
    WeaponryAttachment,
    /// <summary>
    /// These names also appear in EffectType with other numbers, here nine and there three, so
    /// convert by name, not by cast.
    /// </summary>
    NightmareModeInvulnerability,
    KelpieIceProtection,
    SonicResistance,
    TrapDamage_absolute,
    TrapEffectDuration_absolute,
    TrapRangeIncrease_absolute,
    GasResistance,
    NightVision,
    Stability,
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
    ReloadRate,
    BonusDamage,
    GunRecoil,
    GunSlowEnemy,
    OverheatingBonus,
    MedkitHealSpeed,
    StimpackMaxHealthReduction,
    HeavyArmorReducedEvasionPenalty,
    BaitBonusAttackDamage,
    BaitLength,
    GrenadeDamage,
    DodgeSpeed,
    ReloadRatePenalty,
    DisableDodge,
    DisableSprint,
    TakeExtraDamage,
    FeedbackOnShot,
    Evasion,
    SpecificMinionBonusDamage,
    SpecificMinionBonusArmor,
    SpecificMinionBonusEvasion,
    SpecificMinionBonusExpGain,
    SpecificMinionBonusCriticalHit,
    BaitAliveDuration,
    BaitRange,
    AudioGadgetReliability,
    VisualGadgetReliability,
    /// <summary>
    /// Values come from position, so inserting a stat above this one renumbers every later member;
    /// append new stats after it.
    /// </summary>
    Resistance
}
