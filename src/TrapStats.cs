/*
 * Trap asset mapped to TrapItem. It holds placement, trigger and duration settings, separate boss
 * and normal damage values, status effect and slow settings, and audio events. It also keeps a
 * list of minion types, each paired with a kill sound. IsEffectiveAgainst matches bosses against
 * the effectiveness flags and minions against minionEffectiveness.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entry of killMinionsOneShot pairing one minion type with the audio event stored for its kill.
/// </summary>
[Serializable]
public class TrapKillMinionsOneShotContainer
{
    public EnemyMinionType minion;
    public MyAudioEventData killAudio;
}

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Trap")]
public class TrapStats : ItemStats
{
    public TrapType trapType;
    public TrapTriggerType trapTriggerType;
    public bool canSeeThroughWalls;
    public float leverActivationRange;
    public float bossDamage;
    public float damage;
    public bool instantActivation;
    public float duration;
    public float placingDelay;
    /// <summary>
    /// Boss enemy type flags; EnemyType.All matches any boss in IsEffectiveAgainst.
    /// </summary>
    public EnemyType effectiveness;
    /// <summary>
    /// Minion type flags; EnemyMinionType.All matches any minion in IsEffectiveAgainst.
    /// </summary>
    public EnemyMinionType minionEffectiveness;

    public GameObject activatedPrefab;

    //Status Effect

    public TrapStatusEffect trapStatusEffect;
    public TrapDamageType trapDamageType;
    public EffectType effectType;

    public float bossTimedDamage;

    public float timedDamage;
    public float timedDamageInterval;
    public float effectDuration;

    public float slowPercentage;
    public bool slowRecoverSpeedOverTime;

    public float selfDamageMutliplier;

    public MeleeAttackPlayerFeedbackType playerDamageFeedback;

    public List<TrapKillMinionsOneShotContainer> killMinionsOneShot;

    public MyAudioEventData placingAudio;
    public MyAudioEventData readyAudio;
    public MyAudioEventData activatedAudio;

    public override System.Type GetItemType()
    {
        return typeof(TrapItem);
    }

    /// <summary>
    /// Same rule as ExtraGearStats.IsEffectiveAgainst. Any enemy that is not a boss is cast to
    /// MinionEnemyStats, and a null cast makes the minionType read throw NullReferenceException.
    /// </summary>
    public override bool IsEffectiveAgainst(EnemyStats enemyStats)
    {
        if (enemyStats.IsBossEnemy())
        {
            BossEnemyStats bossEnemyStats = enemyStats as BossEnemyStats;
            EnemyType enemyType = bossEnemyStats.enemyType;

            // All returns true at once; otherwise the answer comes from EnumExtensions.HasFlag on
            // the boss's enemyType.
            return this.effectiveness == EnemyType.All || EnumExtensions.HasFlag(effectiveness, enemyType);
        }
        else
        {
            MinionEnemyStats minionEnemyStats = enemyStats as MinionEnemyStats;
            EnemyMinionType enemyMinionType = minionEnemyStats.minionType;

            return this.minionEffectiveness == EnemyMinionType.All || EnumExtensions.HasFlag(minionEffectiveness, enemyMinionType);
        }
    }
}
