/*
 * Gear asset with throw and effectiveness fields shared by all gear, plus grenade and bait groups
 * that are read according to extraGearType. IsEffectiveAgainst checks a boss against effectiveness
 * and a minion against minionEffectiveness.
 */
using System;
using UnityEngine;

/// <summary>
/// Throwable or passive gear. Bait and Grenade map to ThrowableItem, Charm to CharmItem and every
/// other type maps to BaseItem.
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "Weapon/Extra Gear")]
public class ExtraGearStats : ItemStats
{
    public ExtraGearType extraGearType;

    public float throwAngle;
    public float throwForce;
    public GameObject throwPrefab;
    /// <summary>
    /// Flags of boss enemy types this gear affects; EnemyType.All matches any boss in
    /// IsEffectiveAgainst.
    /// </summary>
    public EnemyType effectiveness;
    /// <summary>
    /// Flags of minion types this gear affects; EnemyMinionType.All matches any minion in
    /// IsEffectiveAgainst.
    /// </summary>
    public EnemyMinionType minionEffectiveness;

    //Grenade Stats

    public bool grenadeThrowStraight;
    public float grenadeDamage;
    public float grenadeDamageRadius;
    public float grenadeExplosionDelay;
    public bool grenadeCanDamageSelf;
    public float selfDamageMutliplier;

    //Bait Stats

    public float baitDisableDuration;
    public float baitAttractionRadius;
    public float baitAliveDuration;
    public GameObject baitFadePrefab;

    public override Type GetItemType()
    {
        if (extraGearType == ExtraGearType.Bait || extraGearType == ExtraGearType.Grenade)
        {
            return typeof(ThrowableItem);
        }

        if (extraGearType == ExtraGearType.Charm)
        {
            return typeof(CharmItem);
        }

        return typeof(BaseItem);
    }

    /// <summary>
    /// Any enemy that is not a boss is cast to MinionEnemyStats; if that cast yields null, reading
    /// minionType throws NullReferenceException.
    /// </summary>
    public override bool IsEffectiveAgainst(EnemyStats enemyStats)
    {
        if (enemyStats.IsBossEnemy())
        {
            BossEnemyStats bossEnemyStats = enemyStats as BossEnemyStats;
            EnemyType enemyType = bossEnemyStats.enemyType;

            // All short-circuits to true; otherwise the result is whatever EnumExtensions.HasFlag
            // reports for the boss's enemyType within the effectiveness flags.
            return this.effectiveness == EnemyType.All || EnumExtensions.HasFlag(effectiveness, enemyType);
        }
        else
        {
            MinionEnemyStats minionEnemyStats = enemyStats as MinionEnemyStats;
            EnemyMinionType enemyMinionType = minionEnemyStats.minionType;

            return this.minionEffectiveness == EnemyMinionType.All || EnumExtensions.HasFlag(minionEffectiveness, enemyMinionType);
        }
    }

    /// <summary>
    /// Uses the same Bait or Grenade test that GetItemType uses to choose ThrowableItem.
    /// </summary>
    public bool IsThrowable()
    {
        return extraGearType == ExtraGearType.Bait || extraGearType == ExtraGearType.Grenade;
    }
}
