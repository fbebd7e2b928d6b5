/*
 * Boss enemy asset holding identity, trait attributes and three tiers of weaknesses, and answering
 * which items count against the boss at each tier and what bonus stats they grant. Tier 1 is a
 * fixed set whose bullet types are expanded into bullet stats through ConfigData.weaponConfig.
 * Tiers 2 and 3 are candidate pools; SetWeaknessStats or HackSetWeaknessStats stores one pick per
 * tier on the asset. The getters then read those picks, so for tiers 2 and 3 one of the setters
 * should run before GetChosenWeaknessIcon, while GetWeaknessStats draws a fresh random candidate
 * when no pick is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Enemy/Boss Enemy Stats")]
public class BossEnemyStats : EnemyStats
{
	public float healthMultiplier = 1.0f;
	public float damageMultiplier = 1.0f;

	public EnemyType enemyType;
	public Color color;

	public FamilyTraitAttribute familyAttribute;
	public BehaviourTraitAttribute behaviourAttribute;
	public IngestionTraitAttribute ingestionAttribute;

	public string myName;
	public string subName;

	public string family;
	public string behaviour;
	public string ingestion;

	public Sprite image;

	[Space(10)]
	[Header("Weaknesses - Level 1")]
	public BossWeaknessStats bossWeaknessesLevel1;
	/// <summary>
	/// Level 1 strengths use the same weakness type, and GetStrengthsStats expands them the same
	/// way GetWeaknessStats expands bossWeaknessesLevel1.
	/// </summary>
	public BossWeaknessStats bossStrengthsLevel1;
	public EnemyWeaknessBonusStats weaknessLvl1BonusStats;
	public EnemyWeaknessBonusStats strengthsLvl1BonusStats;

	[Header("Weaknesses - Level 2")]
	[Space(10)]
	public string weaknessLvl2Title;
	public string weaknessLvl2SubTitle;
	[Multiline] public string weaknessLvl2Description;
	/// <summary>
	/// Candidate pool from which SetWeaknessStats draws chosenBossWeaknessStatsLevel2.
	/// </summary>
	public List<BossWeaknessStats> bossWeaknessesLevel2;
	public EnemyWeaknessBonusStats weaknessLvl2BonusStats;

	[Space(10)]
	[Header("Weaknesses - Level 3")]
	public string weaknessLvl3Title;
	public string weaknessLvl3SubTitle;
	[Multiline] public string weaknessLvl3Description;
	public List<BossWeaknessStats> bossWeaknessesLevel3;
	public EnemyWeaknessBonusStats weaknessLvl3BonusStats;

	/// <summary>
	/// These stay null until a setter runs, and as private fields they are not part of the
	/// serialized asset data.
	/// </summary>
	private BossWeaknessStats chosenBossWeaknessStatsLevel2;
	private BossWeaknessStats chosenBossWeaknessStatsLevel3;

	//Boss hack
	public void HackSetWeaknessStats(BossWeaknessStats weaknessLevel2Stats, BossWeaknessStats weaknessLevel3Stats)
	{
		// Stores the given picks directly instead of drawing at random; passing null leaves
		// GetWeaknessStats drawing a new random candidate on each call for that level.
		this.chosenBossWeaknessStatsLevel2 = weaknessLevel2Stats;
		this.chosenBossWeaknessStatsLevel3 = weaknessLevel3Stats;
	}

	public void SetWeaknessStats()
	{
		// Draws one candidate per tier, and calling again can replace the earlier picks.
		chosenBossWeaknessStatsLevel2 = bossWeaknessesLevel2.RandomElement();
		chosenBossWeaknessStatsLevel3 = bossWeaknessesLevel3.RandomElement();
	}

	public Sprite GetChosenWeaknessIcon(int level)
	{
		// Levels 2 and 3 read the stored pick with no fallback; every other level, including 1,
		// returns null.
		if (level == 2)
		{
			return chosenBossWeaknessStatsLevel2.Icon;
		}
		else if (level == 3)
		{
			return chosenBossWeaknessStatsLevel3.Icon;
		}
		return null;
	}

	public List<ItemStats> GetStrengthsStats(int level)
	{
		if (level == 1)
		{
			// Builds a new list of the asset's item stats followed by the bullet stats for each
			// listed bullet type. For example, two items plus one bullet type that maps to three
			// bullet stats yield five entries, and duplicates are kept.
			List<ItemStats> weaknessesStats = new List<ItemStats>();
			weaknessesStats.AddRange(this.bossStrengthsLevel1.WeaknessesStats);
			foreach (BulletType bulletType in this.bossStrengthsLevel1.BulletTypes)
			{
				weaknessesStats.AddRange(ConfigData.weaponConfig.GetBulletStats(bulletType));
			}
			return weaknessesStats;
		}
		// Only level 1 has strengths, so any other level returns null.
		return null;
	}

	public List<ItemStats> GetWeaknessStats(int level) 
	{
		if (level == 1)
		{
			List<ItemStats> weaknessesStats = new List<ItemStats>();
			weaknessesStats.AddRange(this.bossWeaknessesLevel1.WeaknessesStats);
			foreach (BulletType bulletType in this.bossWeaknessesLevel1.BulletTypes)
			{
				weaknessesStats.AddRange(ConfigData.weaponConfig.GetBulletStats(bulletType));
			}
			return weaknessesStats;
		}
		else if (level == 2)
		{
			// With no stored pick the random draw is not saved, so two calls can return different
			// candidates' lists.
			if (chosenBossWeaknessStatsLevel2 == null)
			{
				return bossWeaknessesLevel2.RandomElement().WeaknessesStats;
			}
			else
			{
				// Returns the candidate's own list rather than a new one, unlike level 1.
				return chosenBossWeaknessStatsLevel2.WeaknessesStats;
			}
		}
		else if (level == 3)
		{
			if (chosenBossWeaknessStatsLevel3 == null)
			{
				return bossWeaknessesLevel3.RandomElement().WeaknessesStats;
			}
			else
			{
				return chosenBossWeaknessStatsLevel3.WeaknessesStats;
			}
		}
		return null;
	}

	public List<ItemStats> GetEveryWeaknessItemStats(int level)
	{
		if (level == 1)
		{
			List<ItemStats> everyWeaknessItemStats = new List<ItemStats>();
			// The level 1 pool holds every bullet item except Copper, plus the level 1 weakness
			// items of each Poltergeists-family boss (GetAllBossEnemies leaves out Ghast),
			// whatever this boss's own family is; repeats are not removed.
			everyWeaknessItemStats.AddRange(ConfigData.weaponConfig.allStats.Where(x => x.IsBulletItemType() && ((BulletStats) x).bulletType != BulletType.Copper));
			foreach (BossEnemyStats bossEnemyStats in ConfigData.enemyConfig.GetAllBossEnemies(FamilyTraitAttribute.Poltergeists))
			{
				everyWeaknessItemStats.AddRange(bossEnemyStats.bossWeaknessesLevel1.WeaknessesStats);
			}
			return everyWeaknessItemStats;
		}
		else if (level == 2)
		{
			List<ItemStats> everyWeaknessItemStats = new List<ItemStats>();
			// Levels 2 and 3 gather the items of every candidate, not just the stored pick.
			foreach (BossWeaknessStats weakness in bossWeaknessesLevel2)
			{
				everyWeaknessItemStats.AddRange(weakness.WeaknessesStats);
			}
			return everyWeaknessItemStats;
		}
		else if (level == 3)
		{
			List<ItemStats> everyWeaknessItemStats = new List<ItemStats>();
			foreach (BossWeaknessStats weakness in bossWeaknessesLevel3)
			{
				everyWeaknessItemStats.AddRange(weakness.WeaknessesStats);
			}
			return everyWeaknessItemStats;
		}
		// Unknown levels give null here, whereas the bonus getters give an empty list.
		return null;
	}

	public List<BonusStat> GetStrengthsBonusStats(int level, ItemStats itemStats)
	{
		if (level == 1)
		{
			// Items fall into three groups: guns, gun attachments, sights and bullets get gun
			// bonuses; utility items get trap bonuses; armour, headgear, boots and their
			// attachments or lenses get survival bonuses. Any other item type drops to the empty
			// list below.
			if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.GunAttachment || itemStats.itemType == ItemType.GunSight || itemStats.IsBulletItemType())
			{
				return strengthsLvl1BonusStats.bonusGunStats;
			}
			else if (itemStats.itemType == ItemType.UtilityItem)
			{
				return strengthsLvl1BonusStats.bonusTrapStats;
			}
			else if (itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Boots || itemStats.itemType == ItemType.ArmourAttachment || itemStats.itemType == ItemType.Lense || itemStats.itemType == ItemType.BootsAttachment)
			{
				return strengthsLvl1BonusStats.bonusSurvivalStats;
			}
		}
		// Only level 1 strengths carry bonuses; any other level, or an unmatched item type, gets a
		// new empty list.
		return new List<BonusStat>();
	}

	public List<BonusStat> GetWeaknessBonusStats(int level, ItemStats itemStats)
	{
		if (level == 1)
		{
			// Uses the same grouping as GetStrengthsBonusStats, applied to the requested level's
			// bonus set. For example, a UtilityItem at level 2 returns
			// weaknessLvl2BonusStats.bonusTrapStats.
			if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.GunAttachment || itemStats.itemType == ItemType.GunSight || itemStats.IsBulletItemType())
			{
				return weaknessLvl1BonusStats.bonusGunStats;
			}
			else if (itemStats.itemType == ItemType.UtilityItem)
			{
				return weaknessLvl1BonusStats.bonusTrapStats;
			}
			else if (itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Boots || itemStats.itemType == ItemType.ArmourAttachment || itemStats.itemType == ItemType.Lense || itemStats.itemType == ItemType.BootsAttachment)
			{
				return weaknessLvl1BonusStats.bonusSurvivalStats;
			}
		}
		else if (level == 2)
		{
			if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.GunAttachment || itemStats.itemType == ItemType.GunSight || itemStats.IsBulletItemType())
			{
				return weaknessLvl2BonusStats.bonusGunStats;
			}
			else if (itemStats.itemType == ItemType.UtilityItem)
			{
				return weaknessLvl2BonusStats.bonusTrapStats;
			}
			else if (itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Boots || itemStats.itemType == ItemType.ArmourAttachment || itemStats.itemType == ItemType.Lense || itemStats.itemType == ItemType.BootsAttachment)
			{
				return weaknessLvl2BonusStats.bonusSurvivalStats;
			}
		}
		else if (level == 3)
		{
			if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.GunAttachment || itemStats.itemType == ItemType.GunSight || itemStats.IsBulletItemType())
			{
				return weaknessLvl3BonusStats.bonusGunStats;
			}
			else if (itemStats.itemType == ItemType.UtilityItem)
			{
				return weaknessLvl3BonusStats.bonusTrapStats;
			}
			else if (itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Boots || itemStats.itemType == ItemType.ArmourAttachment || itemStats.itemType == ItemType.Lense || itemStats.itemType == ItemType.BootsAttachment)
			{
				return weaknessLvl3BonusStats.bonusSurvivalStats;
			}
		}
		// The result is never null: an unmatched level or item type returns a fresh empty list.
		return new List<BonusStat>();
	}

	public FamilyTraitAttribute GetFamilyTraitAttribute()
	{
		return familyAttribute;
	}

	public BehaviourTraitAttribute GetBehaviourTraitAttribute()
	{
		return behaviourAttribute;
	}

	public IngestionTraitAttribute GetIngestionTraitAttribute()
	{
		return ingestionAttribute;
	}

	public override bool IsBossEnemy()
	{
		return true;
	}

	public override bool IsEqualTo(EnemyStats enemyStats)
	{
		// A null or non-boss argument becomes null here, so the method returns false.
		BossEnemyStats bossEnemyStats = enemyStats as BossEnemyStats;
		if (bossEnemyStats == null)
		{
			return false;
		}
		// Compares identity and trait fields only; multipliers, colour, image and the weakness
		// data are ignored, so two assets that differ only there count as equal.
		return health == enemyStats.health
				&& expValue == enemyStats.expValue
				&& enemyType == bossEnemyStats.enemyType
				&& familyAttribute == bossEnemyStats.familyAttribute
				&& behaviourAttribute == bossEnemyStats.behaviourAttribute
				&& ingestionAttribute == bossEnemyStats.ingestionAttribute
				&& myName == bossEnemyStats.myName
				&& subName == bossEnemyStats.subName
				&& family == bossEnemyStats.family
				&& behaviour == bossEnemyStats.behaviour
				&& ingestion == bossEnemyStats.ingestion;
	}
}
