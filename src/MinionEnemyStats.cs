using System;
using UnityEngine;

/// <summary>
/// Stats for non-boss enemies.
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "Enemy/Minion Enemy Stats")]
public class MinionEnemyStats : EnemyStats
{
	public EnemyMinionType minionType;
	public bool isMiscEnemy;

	public override bool IsBossEnemy()
	{
		return false;
	}

	public override bool IsEqualTo(EnemyStats enemyStats)
	{
		// The cast throws if the other stats are not minion stats.
		MinionEnemyStats minionEnemyStats = (MinionEnemyStats)enemyStats;
		return health == enemyStats.health
				&& expValue == enemyStats.expValue
				&& minionType == minionEnemyStats.minionType;
	}
}
