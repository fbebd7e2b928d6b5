/*
 * Loads boss assets from Config/Enemies/Bosses into a dictionary keyed by enemy type, then serves
 * direct lookups and family-filtered lists and random picks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyConfig
{
	private Dictionary<EnemyType, BossEnemyStats> bossEnemyStatsDict = new Dictionary<EnemyType, BossEnemyStats>();

	public EnemyConfig()
	{
		//Load all boss enemy stats
		BossEnemyStats[] loadedBossEnemyStats = Resources.LoadAll<BossEnemyStats>("Config/Enemies/Bosses");

		foreach (BossEnemyStats bossEnemyStats in loadedBossEnemyStats)
		{
			// Dictionary.Add throws on a repeated key, so each boss asset needs a distinct
			// enemyType.
			bossEnemyStatsDict.Add(bossEnemyStats.enemyType, bossEnemyStats);
		}
	}

	public BossEnemyStats GetBossEnemyStats(EnemyType enemyType)
	{
		// The indexer throws KeyNotFoundException for a type with no loaded asset.
		return this.bossEnemyStatsDict[enemyType];
	}

	public BossEnemyStats GetRandomBossEnemy(FamilyTraitAttribute familyTraitAttribute)
	{
		// Leaves out both Ghast and Nightmare.
		List<BossEnemyStats> bosses = bossEnemyStatsDict.Values.Where(stats => stats.familyAttribute == familyTraitAttribute && stats.enemyType != EnemyType.Ghast && stats.enemyType != EnemyType.Nightmare).ToList();
		return bosses.RandomElement();
	}

	public BossEnemyStats GetRandomBossEnemyExcluding(FamilyTraitAttribute familyTraitAttribute, EnemyType enemyType)
	{
		// Leaves out the given type and Ghast, but Nightmare stays eligible.
		List<BossEnemyStats> bosses = bossEnemyStatsDict.Values.Where(stats => stats.familyAttribute == familyTraitAttribute && stats.enemyType != enemyType && stats.enemyType != EnemyType.Ghast).ToList();
		return bosses.RandomElement();
	}

	public List<BossEnemyStats> GetAllBossEnemies(FamilyTraitAttribute familyTraitAttribute)
	{
		// Leaves out only Ghast and returns a new list.
		return bossEnemyStatsDict.Values.Where(stats => stats.familyAttribute == familyTraitAttribute && stats.enemyType != EnemyType.Ghast).ToList();
	}
}
