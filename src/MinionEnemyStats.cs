/*
 * Minion enemy asset that never reports itself as a boss.
 */
using System;
using UnityEngine;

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
		// Stats that are not minion stats are never equal.
		MinionEnemyStats minionEnemyStats = enemyStats as MinionEnemyStats;
		if (minionEnemyStats == null)
		{
			return false;
		}
		// Health, experience value and minion type must all match; isMiscEnemy and the base
		// presentation fields are not compared.
		return health == enemyStats.health
				&& expValue == enemyStats.expValue
				&& minionType == minionEnemyStats.minionType;
	}
}
