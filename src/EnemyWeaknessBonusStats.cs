/*
 * Bonus stat lists split into gun, trap and survival groups, chosen by item type in
 * BossEnemyStats; the pair class holds one item reference.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnemyWeaknessBonusStatPair
{
	public ItemStats itemStats;
}

[Serializable]
public class EnemyWeaknessBonusStats
{
	public List<BonusStat> bonusGunStats;
	public List<BonusStat> bonusTrapStats;
	public List<BonusStat> bonusSurvivalStats;
}
