/*
 * Computes the player's effective stats for health, armour, guns, gadgets, traps, bait and healing
 * from a base value per stat plus one shared list of bonus entries. UpdateStats rebuilds that list
 * in three tagged groups, equipment, journal clue bonuses and skills, and each group removes only
 * its own runtimeType before re-adding. Effect-tagged entries added at runtime stay until they are
 * removed by id or by ClearEffectBasedStats. The getters filter the list by bonus type, gun,
 * minion type or boss flag, sum the values as percentages, and combine them with a base through
 * (base + flat) * (1 + pct / 100) or GetFinalValueBasedOnPercentage. Awake must run before any
 * getter so the stat objects exist, and Setup fills current and starting health after a first
 * rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerStats : Singleton<PlayerStats>
{
	public delegate void OnUpdatedStatsEvent();
	/// <summary>
	/// Starts as an empty lambda so UpdateStats can invoke it with no subscribers and no null
	/// check; listeners add themselves with +=.
	/// </summary>
	public static OnUpdatedStatsEvent OnUpdatedStats = () => { };

	/// <summary>
	/// Holds the same PlayerStat objects as the typed fields below, keyed by stat type, so a change
	/// made through a field, as SetHealth does, is seen by lookups such as GetBaseStatValue. Only
	/// the ten types added in Awake are present; indexing any other PlayerStatType throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<PlayerStatType, PlayerStat> allStats = new Dictionary<PlayerStatType, PlayerStat>();
	PlayerStat Armour;
	PlayerStat Health;
	PlayerStat Damage;
	PlayerStat Stability;
	PlayerStat ExpGain;
	PlayerStat LootFind;
	PlayerStat GadgetRange;
	PlayerStat GadgetReliability;
	PlayerStat DodgeWindow;
    PlayerStat RegenerateLifeOverTime;

	/// <summary>
	/// Every active bonus, tagged by runtimeType. Equipment, JournalClueBonus and Skill entries are
	/// replaced wholesale on each UpdateStats; Effect entries persist until removed by id or by
	/// ClearEffectBasedStats. Getters sum values per type, so duplicate entries stack.
	/// </summary>
	List<BonusStat> currentBonusStats = new List<BonusStat>();

	/// <summary>
	/// Kept within 0..GetMaxHealth() by AddToCurrentHealth, capped by ReduceMaxHealth, and set to
	/// full in Setup.
	/// </summary>
	float currentHealth = 0;
	/// <summary>
	/// Captured once in Setup; the stimpack reduction is measured against it, so later max-health
	/// changes don't alter that basis.
	/// </summary>
	float startingMaxHealth = 0;

	bool isGuiToggledOff = false;

	public void SetHealth(float health)
	{
		// Changes the base max-health value, not current health; current health is not re-clamped
		// here, so it can exceed the new max until the next AddToCurrentHealth or ReduceMaxHealth.
		Health.statValue = health;
	}

	public void SetStability(float stability)
	{
		Stability.statValue = stability;
	}

	public float ArmourDamageReductionMultiplier(EnemyStats fromEnemy = null)
	{
        // GetArmorTotal clamps armour to at least 0, so the divisor is at least 1 and the
        // multiplier lies in (0, 1]. Example: 100 armour gives 1 / (1 + 1) = 0.5, halving damage;
        // 0 armour gives 1.
        float totalArmour = GetArmorTotal(fromEnemy);
        totalArmour = 1f / (1 + totalArmour / 100f);

        return totalArmour;
	}

    public float ResistanceMultiplier(EnemyStats fromEnemy = null)
    {
        // Boss-only resistance entries count only when the attacker is a boss; a null attacker
        // counts as non-boss. Example: 50 total resistance gives 1 / 1.5 ≈ 0.667. The total isn't
        // clamped, so negative resistance gives a multiplier above 1.
        float totalResist = GetTotalResistance(fromEnemy != null && fromEnemy.IsBossEnemy());
        totalResist = 1f / (1 + totalResist / 100f);

        return totalResist;
    }

    public float GetTotalResistance(bool againstBoss = false)
    {
        float total = 0f;

        // An entry flagged isAgainstBoss is included only when againstBoss is true; unflagged
        // entries are included either way. There is no base value, so the result is purely the
        // summed bonus.
        List<BonusStat> statsResist = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.Resistance && (!s.isAgainstBoss || againstBoss == true)).ToList();
        float bonusResistance = statsResist.Sum(s => s.value);

        total += bonusResistance;

        return total;
    }

    public bool IsDisabledByEquipmentSkill(BonusStatType bonusStatType)
    {
        // Scans all player items and returns true on the first whose required skill is locked,
        // that has no use-time skill requirement, and that lists a debuff of the requested type.
        // False when no item matches or there are no items.
        var playerItems = Singleton<ItemDatabase>.instance.GetAllPlayerItems();
        foreach (var item in playerItems)
        {
            var itemStats = item.itemStats;
            if (itemStats.HasSkillRequirement() &&
                 !Singleton<GameDataController>.instance.IsSkillUnlocked(itemStats.requiredSkill) &&
                 !itemStats.HasSkillRequirementToUse())
            {
                foreach (var requiredSkillDebuff in itemStats.requiredSkillDebuffs)
                {
                    if (requiredSkillDebuff.bonusStatType == bonusStatType)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public float GetArmorTotal(EnemyStats fromEnemy = null)
	{
		float baseValue = Armour.statValue;
		// A null enemy is treated as non-boss, so boss-only armour entries are skipped.
		float staticBonus = GetStaticBonus(PlayerStatType.Armour, fromEnemy != null && fromEnemy.IsBossEnemy());
		float percentage = GetPercentageBonus(PlayerStatType.Armour, fromEnemy != null && fromEnemy.IsBossEnemy());

        float specificMinionBonusPercentage = 0f;
        // Minion-specific armour applies only against a non-boss enemy, which is cast to
        // MinionEnemyStats; any other non-boss EnemyStats subtype would throw InvalidCastException
        // here. Its percentage is added to the general armour percentage before multiplying.
        if (fromEnemy != null && !fromEnemy.IsBossEnemy())
        {
            List<BonusStat> statsArm = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SpecificMinionBonusArmor && s.minionType == ((MinionEnemyStats)fromEnemy).minionType).ToList();
            specificMinionBonusPercentage = statsArm.Sum(s => s.value);
        }

        // Example: base 20, flat 10, general 40% and minion 10% give (20 + 10) * 1.5 = 45. Max
        // turns a negative result from large negative bonuses into 0.
        return Mathf.Max(0, (baseValue + staticBonus) * (1f + (percentage + specificMinionBonusPercentage) / 100));
	}

	public void AddToCurrentHealth(float health)
	{
		// Negative amounts apply damage. With max 100: 90 + 20 clamps to 100 and 10 - 30 clamps to
		// 0. The max is recomputed on each call, so current bonuses apply.
		currentHealth += health;
		currentHealth = Mathf.Clamp(currentHealth, 0, GetMaxHealth());
	}

	public float GetCurrentHealth()
	{
		return currentHealth;
	}

	public float GetMaxHealth()
	{
		// Flat Health bonuses add to the base before percentage bonuses scale the sum: base 100,
		// flat 20 and 10% give 132. Boss-only Health entries are excluded because no boss flag is
		// passed.
		float baseValue = Health.statValue;
		float staticBonus = GetStaticBonus(PlayerStatType.Health);
		float percentage = GetPercentageBonus(PlayerStatType.Health);
		float total = (baseValue + staticBonus) * (1f + (percentage) / 100);

		return total;
	}

	public float StartingMaxHealth()
	{
		return startingMaxHealth;
	}

	public void ReduceMaxHealth(float amount)
	{
		// The reduction is stored as an Effect-tagged Health bonus with a negative value, so it
		// feeds GetMaxHealth like any other bonus and is dropped by ClearEffectBasedStats, not by
		// UpdateStats.
		BonusStat maxHealthReductionBonusStat = new BonusStat();
		maxHealthReductionBonusStat.bonusStatType = BonusStatType.Health;
		maxHealthReductionBonusStat.value = -amount;
		maxHealthReductionBonusStat.runtimeType = BonusStatRuntimeType.Effect;
		currentBonusStats.Add(maxHealthReductionBonusStat);

		// Lowers current health only if it now exceeds the reduced max; it does not raise it.
		currentHealth = Mathf.Min(GetMaxHealth(), currentHealth);
	}

	public float GetMovespeed()
	{
		// Movespeed entries are summed as percentages and added, divided by 100, to 1 and the
		// fraction from GetTotalStatPercentageValue. Example: a stat fraction of 0 and 15 from
		// entries give 1.15.
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.Movespeed).ToList();
		float totakBonusStatMovespeedPercentage = stats.Sum(s => s.value);

		return 1f + GetTotalStatPercentageValue(PlayerStatType.GadgetRange) + (totakBonusStatMovespeedPercentage) / 100;
	}

	public float GetStability(bool againstBoss = false)
	{
		// Same flat-then-percentage form as GetMaxHealth: base 0, flat 5 and 20% give 6. The
		// againstBoss argument doesn't reach the bonus filters, so boss-only entries are left out.
		float baseValue = Stability.statValue;
		float staticBonus = GetStaticBonus(PlayerStatType.Stability);
		float percentage = GetPercentageBonus(PlayerStatType.Stability);
		float total = (baseValue + staticBonus) * (1f + (percentage) / 100);

		return total;
	}

    public float GetExpGainBonus(EnemyStats enemyStats = null)
    {
        // All three parts are percentages added before dividing: base 10, general 20 and minion 5
        // give 1 + 35 / 100 = 1.35. The minion term needs a non-boss enemy that is a
        // MinionEnemyStats, as in GetArmorTotal.
        float baseValue = allStats[PlayerStatType.ExpGain].statValue;
        float bonusStatBonus = 0;
        var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.ExpGain).ToList();
        foreach (var stat in stats)
        {
            bonusStatBonus += stat.value;
        }

        float minionStatBonus = 0f;
        if (enemyStats != null && !enemyStats.IsBossEnemy())
        {
            var miStats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SpecificMinionBonusExpGain && ((MinionEnemyStats)enemyStats).minionType == s.minionType).ToList();
            minionStatBonus = miStats.Sum(s => s.value);
        }

        float total = 1 + ((baseValue + bonusStatBonus + minionStatBonus) / 100);

        return total;
    }

    public float GetLootFind()
	{       
		float baseValue = allStats[PlayerStatType.LootFind].statValue;
		float bonusStatBonus = 0;
		// Returns the summed LootFind entries as a raw percentage, not as a multiplier.
		var stats = currentBonusStats.Where(s => s.bonusStatType == GetBonusStatType(PlayerStatType.LootFind)).ToList();
		foreach (var stat in stats)
		{
			bonusStatBonus += stat.value;
		}
		
		return bonusStatBonus;
	}

	public float GetGadgetRangeBonus(GadgetType gadgetType)
	{
		BonusStatType bonusStatType = BonusStatType.AudioGadgetBonus;
		// Thermal and Blacklight gadgets read the visual bonus type; every other gadget type reads
		// the audio one.
		if(gadgetType == GadgetType.Thermal || gadgetType == GadgetType.Blacklight)
		{
			bonusStatType = BonusStatType.VisualGadgetBonus;
		}
		
		var stats = currentBonusStats.Where(s => s.bonusStatType == bonusStatType).ToList();
		float totakBonusStatGadgetRange = stats.Sum(s => s.value);

		// Result is a multiplier: 1, plus the general GadgetRange stat as a fraction, plus the
		// type-specific bonus. Example: GadgetRange base 0 with a 10 entry and a 20 visual bonus
		// gives 1 + 0.1 + 0.2 = 1.3.
		return 1f + GetTotalStatPercentageValue(PlayerStatType.GadgetRange)+ (totakBonusStatGadgetRange) / 100;
	}

	public float GetGadgetReliabilityBonus(GadgetType gadgetType)
	{
		BonusStatType bonusStatType = BonusStatType.AudioGadgetReliability;
		if (gadgetType == GadgetType.Thermal || gadgetType == GadgetType.Blacklight)
		{
			bonusStatType = BonusStatType.VisualGadgetReliability;
		}


		var stats = currentBonusStats.Where(s => s.bonusStatType == bonusStatType).ToList();
		float totakBonusStatGadgetReliability = stats.Sum(s => s.value);

		// Same shape as GetGadgetRangeBonus, using the reliability stat and the reliability bonus
		// types.
		return 1f + GetTotalStatPercentageValue(PlayerStatType.GadgetReliability) + (totakBonusStatGadgetReliability) / 100;
	}

	public float GetCriticalHitChance(GunStats gunStats, EnemyStats enemyStats = null)
	{
		// An entry counts when it is bound to no gun (runtimeGunStats null) or to this gun, and
		// either names this gun's type or affects all gun types. Damage, reload penalty and
		// accuracy use the same filter shape.
		var stats = currentBonusStats.Where(s => (s.bonusStatType == BonusStatType.CriticalHit) && (s.runtimeGunStats == null || s.runtimeGunStats == gunStats) && (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float totakBonusStatCritChance = stats.Sum(s => s.value);

        float specificMinionBonusPercentage = 0f;
        if (enemyStats != null && !enemyStats.IsBossEnemy())
        {
            // Minion-specific crit entries ignore gun binding and gun type; they match only the
            // minion type of a non-boss enemy.
            var miStats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SpecificMinionBonusCriticalHit && ((MinionEnemyStats)enemyStats).minionType == s.minionType).ToList();
            specificMinionBonusPercentage = miStats.Sum(s => s.value);
        }

        // Percentages become a 0..1 chance: 30 + 10 gives 0.4; totals above 100 clamp to 1 and
        // negative totals to 0.
        return Mathf.Clamp01((totakBonusStatCritChance + specificMinionBonusPercentage) / 100);
    }

    public float GetCriticalHitMultiplier(GunStats gunStats)
	{
		// A fixed multiplier of 2, the same for every gun.
		return 2f;
	}

	public float GetExtraDamageTakenMultiplier()
	{
		float baseValue = 1;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.TakeExtraDamage).ToList();
		float bonusStatExtraDamagePercentage = stats.Sum(s => s.value);

		// Only a positive total raises damage taken; zero or negative totals give 1. The negated
		// percentage takes the lower-is-better branch of GetFinalValueBasedOnPercentage, so 25
		// gives 1 * (1 + 25 / 100) = 1.25.
		if(bonusStatExtraDamagePercentage > 0)
		{
			return GetFinalValueBasedOnPercentage(baseValue, -bonusStatExtraDamagePercentage, false);
		}
		else
		{
			return 1;
		}		
	}

    public float GetPlayerMobility()
    {
        // Mobility starts at 100 and is adjusted only by worn armour and boots.
        float maxMobility = 100;

        ArmorStats armorStats = null;
        BootsStats bootsStats = null;
        // In a mission the equipped items come from ItemDatabase; elsewhere they come from the
        // saved inventory items, taking the first armour and first boots found.
        if (MainMenuController.IsInMission())
        {
            InventoryItem armourInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Armour);
            armorStats = armourInventoryItem == null ? null : (ArmorStats)armourInventoryItem.itemStats;

            InventoryItem bootsInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Boots);
            bootsStats = bootsInventoryItem == null ? null : (BootsStats)bootsInventoryItem.itemStats;
        }
        else
        {
            armorStats = (ArmorStats)Singleton<GameDataController>.instance.gameData.playerData
            .GetAllItemStats(PlayerInventoryItemLocation.Inventory).FirstOrNull(x => x.itemType == ItemType.Armour);

            bootsStats = (BootsStats)Singleton<GameDataController>.instance.gameData.playerData
            .GetAllItemStats(PlayerInventoryItemLocation.Inventory).FirstOrNull(x => x.itemType == ItemType.Boots);
        }

        if (armorStats != null && armorStats.armorType == ArmorType.Heavy)
        {
            // Heavy armour costs 80 and each unlocked heavy-armour skill gives some back.
            // Examples: heavy armour alone gives 20, heavy with both skills 80, and non-heavy
            // armour with evasion boots 120.
            maxMobility -= 80;
            if(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.heavyArmorSkill))
            {
                maxMobility += 40;
            }
            if(Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.heavyArmorSkillReducedPenalty))
            {
                maxMobility += 20;
            }
        }

        if(bootsStats != null && bootsStats.bootsType == BootsType.Evasion)
        {
            maxMobility += 20;
        }

        return maxMobility;
    }

    public float GetEvasionChance(EnemyStats enemyStats = null)
    {
        float evasionPercent = 0f;
        float evasionPercentBonus = 0f;
        float evasionPercentMinionBonus = 0f;

        var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.Evasion).ToList();
        float totakBonusStatEvasionPercentage = stats.Sum(s => s.value);
        float totakBonusStatEvasionPercentageBonus = stats.Sum(s => s.value);
        evasionPercentBonus = totakBonusStatEvasionPercentageBonus;

        // Minion-specific evasion applies only against a non-boss enemy, which is cast to
        // MinionEnemyStats.
        if (enemyStats != null && !enemyStats.IsBossEnemy())
        {
            var miStats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SpecificMinionBonusEvasion && ((MinionEnemyStats)enemyStats).minionType == s.minionType).ToList();
            evasionPercentMinionBonus = miStats.Sum(s => s.value);
        }

        // Returns a fraction rather than a percent: 15 from evasion entries plus 5 minion-specific
        // gives 0.2. Nothing here clamps it to 1.
        return evasionPercent + ((evasionPercentBonus + evasionPercentMinionBonus) / 100);
    }

	public float GetDodgeWindowDuration()
	{
		// The base window is the width of the settings range, max minus min, so bonuses scale that
		// width rather than either endpoint.
		float baseValue = Singleton<GameSettings>.instance.PlayerDodgeInvulnerabilityWindow.max - Singleton<GameSettings>.instance.PlayerDodgeInvulnerabilityWindow.min;
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.DodgeWindow).ToList();
		float bonusStatDodgeWindowPercentage = stats.Sum(s => s.value);

        ArmorStats armorStats = null;
        if (MainMenuController.IsInMission())
        {
            InventoryItem armourInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Armour);
            armorStats = armourInventoryItem == null ? null : (ArmorStats)armourInventoryItem.itemStats;
        }
        else
        {
            armorStats = (ArmorStats)Singleton<GameDataController>.instance.gameData.playerData
            .GetAllItemStats(PlayerInventoryItemLocation.Inventory).FirstOrNull(x => x.itemType == ItemType.Armour);
        }

        // Heavy-armour evasion entries apply only when their armorType equals the worn armour's
        // type, and they add to the dodge-window percentage.
        if (armorStats != null)
        {
            var heavyArmorReducedEvasionPenaltyBonusStats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.HeavyArmorReducedEvasionPenalty && s.armorType == armorStats.armorType).ToList();
            bonusStatDodgeWindowPercentage += heavyArmorReducedEvasionPenaltyBonusStats.Sum(s => s.value);
        }

		// Higher is better here: a base of 0.2 with 50 gives 0.3, and with -50 gives 0.2 / 1.5 ≈
		// 0.133.
		return GetFinalValueBasedOnPercentage(baseValue, bonusStatDodgeWindowPercentage);
	}

	public float GetDodgeDuration(float dodgeDuration)
	{
		float baseValue = dodgeDuration;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.DodgeSpeed).ToList();
		float totakBonusStatDodgeSpeedPercentage = stats.Sum(s => s.value);

		// The slow is stored as a fraction and multiplied by 100 to match the percentage sum; only
		// the first Kelpie slow effect found counts, and the cast assumes effects of that type are
		// KelpieSlowEffect.
		if(Singleton<PlayerController>.instance.GetCurrentEffects().Exists(x => x.effectType == EffectType.KelpieSlowEffect))
		{
			var result = (KelpieSlowEffect)Singleton<PlayerController>.instance.GetCurrentEffects().FirstOrNull(x => x.effectType == EffectType.KelpieSlowEffect);
			totakBonusStatDodgeSpeedPercentage -= result.dodgeSpeedSlowPercentage * 100;
		}

		// Lower is better, so speed bonuses shorten the dodge: duration 1 with 25 gives 0.8, while
		// a 0.3 slow alone gives -30 and lengthens it to 1.3.
		return GetFinalValueBasedOnPercentage(baseValue, totakBonusStatDodgeSpeedPercentage, false);
	}
	
	public float GetSuccessfulDodgeCounterAttackDamage()
	{
		// A flat total over all matching entries, with no base value and no gun or enemy
		// filtering.
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SuccessfulDodgeCounterAttack).ToList();
		float totalDamage = stats.Sum(s => s.value);

		return totalDamage;
	}

	public float GetSuccessfulDodgeHealAmount()
	{
		// Like the counter-attack total, a plain sum of matching entries with no base.
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SuccessfulDodgeHeal).ToList();
		float totalHeal = stats.Sum(s => s.value);

		return totalHeal;
	}

    public float GetLifeRegenerationPerSecond()
    {
        // The base comes from allStats and is created as 0 in Awake, so flat bonuses provide the
        // rate: flat 5 with 20% gives 6 per second.
        float baseValue = GetBaseStatValue(PlayerStatType.RegenerateLifeOverTime);
        float staticBonus = GetStaticBonus(PlayerStatType.RegenerateLifeOverTime);
        float percentage = GetPercentageBonus(PlayerStatType.RegenerateLifeOverTime);
        float total = (baseValue + staticBonus) * (1f + (percentage) / 100);

        return total;
    }

    public bool HasLifeRegeneration()
    {
        // True as soon as any RegenerateLifeOverTime entry exists, whatever its value.
        return currentBonusStats.Exists(x => x.bonusStatType == BonusStatType.RegenerateLifeOverTime);
    }

    public float GetMedkitHealSpeedPerSecond(MedkitStats medkitStats)
	{
		float baseValue = medkitStats.percentageHealPerSecond;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.MedkitHealSpeed).ToList();
		float bonusStatDamageValue = stats.Sum(s => s.value);

		// Higher is better: 2 per second with a 50 bonus gives 3.
		return GetFinalValueBasedOnPercentage(baseValue, bonusStatDamageValue, true);
	}

	public float GetStimpackMaxHealthReduction(MedkitStats medkitStats)
	{
		float baseValue = medkitStats.stimpackMaxHealthPercentageReduction;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.StimpackMaxHealthReduction).ToList();
		float bonusStatValue = stats.Sum(s => s.value);

		// Lower is better, and the result is a percentage of the max health recorded in Setup: 20
		// with a 25 bonus gives 16, which removes 16 from 100 starting health.
		return (GetFinalValueBasedOnPercentage(baseValue, bonusStatValue, false) / 100) * StartingMaxHealth();
	}

	public float GetGunDamage(GunStats gunStats, BulletStats bulletStats, EnemyStats enemyStats)
	{
		float baseValue = gunStats.damage;
		// enemyStats must not be null, because IsBossEnemy is called on it without a check.
		// Boss-only Damage entries count only against bosses.
		float staticBonus = GetStaticBonus(PlayerStatType.Damage, enemyStats.IsBossEnemy());
		float percentage = GetPercentageBonus(PlayerStatType.Damage, enemyStats.IsBossEnemy());
		// Example: gun damage 10, flat 2 and 25% give (10 + 2) * 1.25 = 15.
		float actualTotal = (baseValue + staticBonus) * (1f + (percentage) / 100);

		//bonus damage percentage
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.BonusDamage 
													&& (s.runtimeGunStats == null || s.runtimeGunStats == gunStats) 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		// This percentage and the minion-specific one are applied together at the end with
		// higher-is-better scaling: 15 with 20 gives 18, and 15 with -20 gives 12.5.
		float bonusDamage = stats.Sum(s => s.value);

		// Active BonusDamage effects for this gun's type add their percentage; effects for other
		// gun types are filtered out. The cast assumes every effect of that type is a
		// BonusDamageEffect.
		var currentEffects = Singleton<PlayerController>.instance.GetCurrentEffects();
		if (currentEffects.Exists(x => x.effectType == EffectType.BonusDamage))
		{
			var effectsResult = Singleton<PlayerController>.instance.GetCurrentEffects()
				.Where(x => x.effectType == EffectType.BonusDamage 
							&& ((BonusDamageEffect)x).gunType == gunStats.gunType);
			bonusDamage += effectsResult.Sum(x => ((BonusDamageEffect)x).bonusDamagePercentage);
		}

		//use specific minion bonus
		var specificBonusStats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.SpecificMinionBonusDamage
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)
													&& !enemyStats.IsBossEnemy() && ((MinionEnemyStats)enemyStats).minionType == s.minionType).ToList();
		// Minion-specific entries match by gun type and minion type only; they don't check
		// runtimeGunStats the way the general bonus does.
		float specificBonusDamage = specificBonusStats.Sum(s => s.value);

		// Like the filter above, this cast only runs against a non-boss enemy.
		if (!enemyStats.IsBossEnemy() && currentEffects.Exists(x => x.effectType == EffectType.SpecificBonusDamageEffect))
		{
			var effectsResult = Singleton<PlayerController>.instance.GetCurrentEffects()
				.Where(x => x.effectType == EffectType.SpecificBonusDamageEffect
							&& ((SpecificBonusDamageEffect)x).gunType == gunStats.gunType
							&& ((SpecificBonusDamageEffect)x).minionType == ((MinionEnemyStats)enemyStats).minionType);
			specificBonusDamage += effectsResult.Sum(x => ((SpecificBonusDamageEffect)x).bonusDamagePercentage);
		}

		//final
		return GetFinalValueBasedOnPercentage(actualTotal, bonusDamage + specificBonusDamage);
	}

	public float GetReloadRate(GunStats gunStats)
	{
		float baseValue = gunStats.reloadRate;

		var statsPen = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.ReloadRatePenalty 
													&& (s.runtimeGunStats == null || s.runtimeGunStats == gunStats) 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float penalty = statsPen.Sum(s => s.value);
		// A positive summed penalty replaces the gun's own reload rate outright rather than
		// scaling it: base 2 with penalty 3 uses 3.
		float newReload = penalty > 0 ? penalty : baseValue;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.ReloadRate 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatReloadPercentage = stats.Sum(s => s.value);

		// Lower is better, so ReloadRate bonuses shorten it: 3 with 20 gives 2.5, and 3 with -20
		// gives 3.6. These bonuses match by gun type only.
		return GetFinalValueBasedOnPercentage(newReload, bonusStatReloadPercentage, false);
	}

	public bool HasReloadRatePenalty(GunStats gunStats)
	{
		var statsPen = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.ReloadRatePenalty 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float penalty = statsPen.Sum(s => s.value);
		// True when the penalties summed for this gun type are positive.
		return penalty > 0;
	}

	public float GetGunAccuracy(GunStats gunStats, bool isBaseSpread)
	{
		// isBaseSpread selects baseSpread, otherwise precisionSpread. Spread is lower-is-better,
		// so a 25 accuracy bonus gives spread / 1.25.
		float baseValue = !isBaseSpread ? gunStats.precisionSpread : gunStats.baseSpread;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.Accuracy 
													&& (s.runtimeGunStats == null || s.runtimeGunStats == gunStats) 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatAccuracyPercentage = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatAccuracyPercentage, false);
	}

	public float GetGunRecoilForce(GunStats gunStats)
	{
		float baseValue = gunStats.recoilForce;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.GunRecoil 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatRecoilPercentage = stats.Sum(s => s.value);

		// Lower is better: recoil 10 with 25 gives 8, and with -25 gives 12.5.
		return GetFinalValueBasedOnPercentage(baseValue, bonusStatRecoilPercentage, false);
	}

	public float GetGunRecoilDamage(GunStats gunStats)
	{
		float baseValue = gunStats.recoilDamage;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.GunRecoil 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatRecoilPercentage = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatRecoilPercentage, false);
	}

	public FeedBackOnShotReturnContainer GetFeedbackOnShot(GunStats gunStats)
	{
		BonusStat result = null;

		// Reads the gun's own buff and debuff lists, not currentBonusStats; a FeedbackOnShot buff
		// wins over any debuff, and the first match in a list is used.
		if(gunStats.buffs.Exists(x => x.bonusStatType == BonusStatType.FeedbackOnShot))
		{
			result = gunStats.buffs.First(x => x.bonusStatType == BonusStatType.FeedbackOnShot);
		}
		else if(gunStats.debuffs.Exists(x => x.bonusStatType == BonusStatType.FeedbackOnShot))
		{
			result = gunStats.debuffs.First(x => x.bonusStatType == BonusStatType.FeedbackOnShot);
		}

		if(result != null)
		{
			// value1 carries the self damage and value2 the delay; null is returned when the gun
			// has no FeedbackOnShot entry in either list.
			var container = new FeedBackOnShotReturnContainer();
			container.feedbackType = result.feedbackType;
			container.selfDamage = result.value1;
			container.delayBeforeFeedback = result.value2;

			return container;
		}

		return null;
	}

	public float GetGunSlowEnemyDuration(GunStats gunStats)
	{
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.GunSlowEnemy 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatSlowDuration = stats.Sum(s => s.damageReductionPercentage);

		return bonusStatSlowDuration;
	}

	public float GetGunSlowEnemyPercentage(GunStats gunStats)
	{
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.GunSlowEnemy 
													&& (s.gunType == gunStats.gunType || s.affectAllGunTypes)).ToList();
		float bonusStatSlowDuration = stats.Sum(s => s.slowReductionPercentage);

		// Turns the summed slow percentage into a speed multiplier: 30 gives 0.7 and 100 gives 0.
		return 1f - bonusStatSlowDuration / 100;
	}

	public float GetTrapDamage(TrapStats trapStats, bool againstBoss = false)
	{
		// againstBoss picks bossDamage instead of damage; the bonus then scales it
		// higher-is-better, so 40 with 50 gives 60.
		float baseValue = !againstBoss ? trapStats.damage : trapStats.bossDamage;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.TrapDamage_absolute).ToList();
		float bonusStatTrapDamage = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatTrapDamage);
	}

	public float GetTrapDuration(TrapStats trapStats, bool againstBoss = false)
	{
		float baseValue = trapStats.duration;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.TrapDuration_absolute).ToList();
		float bonusStatTrapDamage = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatTrapDamage);
	}
	
	public float GetTrapEffectDuration(TrapStats trapStats, bool againstBoss = false)
	{
		float baseValue = trapStats.effectDuration;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.TrapEffectDuration_absolute).ToList();
		float bonusStatTrapDamage = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatTrapDamage);
	}

	public float GetTrapRangeIncrease()
	{
		float baseValue = 1;
		// Passing true includes boss-only entries. The base of 1 makes the result a multiplier:
		// flat 0.5 with 20% gives 1.5 * 1.2 = 1.8.
		float staticBonus = GetStaticBonus(PlayerStatType.TrapRangeIncrease, true);
		float percentage = GetPercentageBonus(PlayerStatType.TrapRangeIncrease, true);
		float total = (baseValue + staticBonus) * (1f + (percentage) / 100);

		return total;
	}

	public float GetBaitBonusAttackDamageMulti()
	{
		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.BaitBonusAttackDamage).ToList();
		float totakBonusStatBonusAttackDamagePercentage = stats.Sum(s => s.value);

		// The summed percentage becomes a multiplier: 50 gives 1.5.
		return 1f + (totakBonusStatBonusAttackDamagePercentage) / 100;
	}

	public float GetBaitDisableDuration(ExtraGearStats baitStats)
	{
		float baseValue = baitStats.baitDisableDuration;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.BaitLength).ToList();
		float bonusStatValue = stats.Sum(s => s.value);

		// Higher is better for disable length, range and alive time alike: 4 seconds with 25 gives
		// 5.
		return GetFinalValueBasedOnPercentage(baseValue, bonusStatValue);
	}

	public float GetBaitRange(ExtraGearStats baitStats)
	{
		float baseValue = baitStats.baitAttractionRadius;

		var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.BaitRange).ToList();
		float bonusStatValue = stats.Sum(s => s.value);

		return GetFinalValueBasedOnPercentage(baseValue, bonusStatValue);
	}

    public float GetBaitAliveDuration(ExtraGearStats baitStats)
    {
        float baseValue = baitStats.baitAliveDuration;

        var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.BaitAliveDuration).ToList();
        float bonusStatValue = stats.Sum(s => s.value);

        return GetFinalValueBasedOnPercentage(baseValue, bonusStatValue);
    }

    public float GetGrenadeDamage(ExtraGearStats grenadeStats)
    {
        float baseValue = grenadeStats.grenadeDamage;

        var stats = currentBonusStats.Where(s => s.bonusStatType == BonusStatType.GrenadeDamage).ToList();
        float bonusStatValue = stats.Sum(s => s.value);

        return GetFinalValueBasedOnPercentage(baseValue, bonusStatValue);
    }

    public float GetIceProtectionSlowReduction()
    {
        // First throws InvalidOperationException when no KelpieIceProtection entry exists, so
        // HasIceProtection must be true before calling. Only the first entry counts, and its
        // percent comes back as a fraction, 40 giving 0.4.
        float test = currentBonusStats.First(x => x.bonusStatType == BonusStatType.KelpieIceProtection).slowReductionPercentage;
        return test / 100;
    }

    public float GetIceProtectionDamageReduction()
    {
        float test = currentBonusStats.First(x => x.bonusStatType == BonusStatType.KelpieIceProtection).damageReductionPercentage;
        return test / 100;
    }

    public bool HasIceProtection()
    {
        return currentBonusStats.Exists(x => x.bonusStatType == BonusStatType.KelpieIceProtection);
    }

    public float GetSonicResistanceDamageReduction()
    {
        // Same precondition as the ice getters: HasSonicResistance must be true or First throws.
        // Only the first SonicResistance entry is read.
        return currentBonusStats.First(x => x.bonusStatType == BonusStatType.SonicResistance).damageReductionPercentage / 100;
    }

    public float GetSonicConcussionResistance()
    {
        return currentBonusStats.First(x => x.bonusStatType == BonusStatType.SonicResistance).slowReductionPercentage / 100;
    }

    public bool HasSonicResistance()
    {
        return currentBonusStats.Exists(x => x.bonusStatType == BonusStatType.SonicResistance);
    }

    /// <summary>
    /// Favourable percentages multiply and unfavourable ones divide, so a penalty of any size keeps
    /// the result above zero for a positive base. Higher-better with base 10: +50 gives 15, -50
    /// gives 10 / 1.5 ≈ 6.67. Lower-better with base 10: +50 gives 6.67, -50 gives 15. Zero returns
    /// the base in both modes, and -300 higher-better gives 10 / 4 = 2.5.
    /// </summary>
    public float GetFinalValueBasedOnPercentage(float baseValue, float percentage, bool isHigherValueBetter = true)
	{
		if(isHigherValueBetter)
		{
			if (percentage > 0)
			{
				return baseValue * (1 + percentage / 100);
			}
			else
			{
				return baseValue / (1 + (-percentage / 100));
			}
		}
		else
		{
			if (percentage < 0)
			{
				return baseValue * (1 + (-percentage / 100));
			}
			else
			{
				return baseValue / (1 + (percentage / 100));
			}
		}
	}

	public float GetTotalStatPercentageValue(PlayerStatType playerStatType)
	{
		// Throws KeyNotFoundException for a type not added in Awake. Flat and percentage entries
		// are summed alike, boss-only entries included, and the total comes back as a fraction:
		// base 0 with 10 gives 0.1.
		float baseValue = allStats[playerStatType].statValue;
		float bonusStatStabilityPercentage = 0;
		var bonusStatStabilityStats = currentBonusStats.Where(s => s.bonusStatType == GetBonusStatType(playerStatType)).ToList();
		foreach (var stat in bonusStatStabilityStats)
		{
			bonusStatStabilityPercentage += stat.value;
		}

		return (baseValue + bonusStatStabilityPercentage) / 100;
	}

	public float GetStaticBonus(PlayerStatType playerStatType, bool againstBoss = false)
	{
		float totalBonus = 0;
		// Of the entries mapped from playerStatType, keeps only the non-percentage ones; boss-only
		// entries pass only when againstBoss is true. A type that maps to None sums entries typed
		// None.
		var bonusStats = currentBonusStats.Where(s => s.bonusStatType == GetBonusStatType(playerStatType) && (!s.isAgainstBoss || againstBoss == true)).ToList();
		bonusStats = bonusStats.Where(s => !s.isPercentageBased).ToList();
		foreach(var stat in bonusStats)
		{
			totalBonus += stat.value;
		}

		return totalBonus;
	}

	public float GetPercentageBonus(PlayerStatType playerStatType, bool againstBoss = false)
	{
		float totalBonus = 0;
		// Counterpart of GetStaticBonus that keeps only percentage-based entries; callers combine
		// the two as (base + static) * (1 + percentage / 100).
		var bonusStats = currentBonusStats.Where(s => s.bonusStatType == GetBonusStatType(playerStatType) && (!s.isAgainstBoss || againstBoss == true)).ToList();
		bonusStats = bonusStats.Where(s => s.isPercentageBased).ToList();
		foreach (var stat in bonusStats)
		{
			totalBonus += stat.value;
		}

		return totalBonus;
	}

    public float GetBonusStatPercentagesForStatsDisplay(BonusStatType bonusStatType)
    {
        // Raw sum of every entry of the given type, with no gun, boss or minion filtering.
        var stats = currentBonusStats.Where(s => s.bonusStatType == bonusStatType).ToList();
        float bonusStatTrapDamage = stats.Sum(s => s.value);

        return bonusStatTrapDamage;
    }

	BonusStatType GetBonusStatType(PlayerStatType playerStatType)
	{
		// Any PlayerStatType not listed maps to BonusStatType.None.
		if (playerStatType == PlayerStatType.Armour)
			return BonusStatType.Armor;
		else if (playerStatType == PlayerStatType.Health)
			return BonusStatType.Health;
		else if (playerStatType == PlayerStatType.Damage)
			return BonusStatType.Damage;
		else if (playerStatType == PlayerStatType.TrapDamage)
			return BonusStatType.TrapDamage_absolute;
		else if (playerStatType == PlayerStatType.TrapDuration)
			return BonusStatType.TrapDuration_absolute;
		else if (playerStatType == PlayerStatType.TrapEffectDuration)
			return BonusStatType.TrapEffectDuration_absolute;
		else if (playerStatType == PlayerStatType.TrapRangeIncrease)
			return BonusStatType.TrapRangeIncrease_absolute;
		else if (playerStatType == PlayerStatType.Stability)
			return BonusStatType.Stability;
		else if (playerStatType == PlayerStatType.ExpGain)
			return BonusStatType.ExpGain;
		else if (playerStatType == PlayerStatType.LootFind)
			return BonusStatType.LootFind;
		else if (playerStatType == PlayerStatType.GadgetRange)
			return BonusStatType.GadgetRange;
		else if (playerStatType == PlayerStatType.GadgetReliability)
			return BonusStatType.GadgetReliability;
		else if (playerStatType == PlayerStatType.DodgeWindow)
			return BonusStatType.DodgeWindow;
        else if (playerStatType == PlayerStatType.SuccessfulDodgeCounterAttack)
            return BonusStatType.SuccessfulDodgeCounterAttack;
        else if (playerStatType == PlayerStatType.SuccessfulDodgeHeal)
            return BonusStatType.SuccessfulDodgeHeal;
        else if (playerStatType == PlayerStatType.RegenerateLifeOverTime)
            return BonusStatType.RegenerateLifeOverTime;

        return BonusStatType.None;
	}

    public float GetBaseStatValue(PlayerStatType playerStatType)
    {
        // Throws KeyNotFoundException for types not added in Awake.
        return allStats[playerStatType].statValue;
    }

    public void RegisterCallbacksInMission()
	{
		// Each call adds one more subscription per event, so a handler runs UpdateStats once for
		// every time this was called; RegisterCallbacksInMenu instead unsubscribes first.
		Singleton<ItemDatabase>.instance.OnPlayerItemChanged += OnPlayerItemChanged;
		Singleton<ElectricalBoxController>.instance.OnTrapItemStatsChanged += OnUtilityBoxTrapItemStatsChanged;
        Singleton<GasBoxController>.instance.OnTrapItemStatsChanged += OnUtilityBoxTrapItemStatsChanged;
        Singleton<StorageBoxController>.instance.OnTrapItemStatsChanged += OnUtilityBoxTrapItemStatsChanged;
      
    }

    public void Setup()
    {
        // Effect entries are cleared first so old temporary effects don't carry over, and the
        // rebuild runs before health is read, so both health values include current gear, clues
        // and skills.
        ClearEffectBasedStats();
		UpdateStats();
        currentHealth = GetMaxHealth();
        // Starting max is captured only here; the health bar is sized after both health values are
        // set.
        startingMaxHealth = GetMaxHealth();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().SetHealthBarSize();
    }

    protected override void Awake()
    {
        // Base Singleton setup runs first. Health's base comes from RpgDataConfigs and every other
        // stat starts at 0.
        base.Awake();

        Armour = new PlayerStat(PlayerStatType.Armour, 0);
        Health = new PlayerStat(PlayerStatType.Health, RpgDataConfigs.so.startingHealth);
        Damage = new PlayerStat(PlayerStatType.Damage, 0);
        Stability = new PlayerStat(PlayerStatType.Stability, 0);
        ExpGain = new PlayerStat(PlayerStatType.ExpGain, 0);
        LootFind = new PlayerStat(PlayerStatType.LootFind, 0);
        GadgetRange = new PlayerStat(PlayerStatType.GadgetRange, 0);
        GadgetReliability = new PlayerStat(PlayerStatType.GadgetReliability, 0);
		DodgeWindow = new PlayerStat(PlayerStatType.DodgeWindow, 0);
        RegenerateLifeOverTime = new PlayerStat(PlayerStatType.RegenerateLifeOverTime, 0);

        // Dictionary.Add throws on a duplicate key, so each stat type may be added once.
        allStats.Add(Armour.statType, Armour);
        allStats.Add(Health.statType, Health);
        allStats.Add(Damage.statType, Damage);
        allStats.Add(Stability.statType, Stability);
        allStats.Add(ExpGain.statType, ExpGain);
        allStats.Add(LootFind.statType, LootFind);
        allStats.Add(GadgetRange.statType, GadgetRange);
        allStats.Add(GadgetReliability.statType, GadgetReliability);
		allStats.Add(DodgeWindow.statType, DodgeWindow);
        allStats.Add(RegenerateLifeOverTime.statType, RegenerateLifeOverTime);
    }

    public void RegisterCallbacksInMenu()
	{
		// Removing before adding keeps one subscription per handler no matter how often this runs;
		// removing a handler that isn't subscribed does nothing.
		PlayerData.onPlayerItemsChanged -= OnPlayerItemChangedFromMenu;
		PlayerData.onPlayerSkillUnlocked -= OnSkillUnlocked;
        PlayerData.onPlayerUnlearntSkill -= OnUnlearntSkill;

		PlayerData.onPlayerItemsChanged += OnPlayerItemChangedFromMenu;
		PlayerData.onPlayerSkillUnlocked += OnSkillUnlocked;
        PlayerData.onPlayerUnlearntSkill += OnUnlearntSkill;
    }

	GunStats HandleBonusStatsRuntimeGunStats(InventorySlot slot)
	{
		// Ammo slots are matched to a gun by slot position: main gun, the gun attachment's own
		// weapon, sidearm, or the sidearm attachment's weapon. An attachment without a weaponry
		// part falls through and yields null.
		if(slot.itemType == ItemType.PistolAmmo || slot.itemType == ItemType.RevolverAmmo || slot.itemType == ItemType.SmgAmmo
		   || slot.itemType == ItemType.ShotgunAmmo || slot.itemType == ItemType.CarbineAmmo || slot.itemType == ItemType.HighCaliberRifleAmmo
		   || slot.itemType == ItemType.FlameThrowerAmmo || slot.itemType == ItemType.RocketLauncherAmmo || slot.itemType == ItemType.GrenadeLauncherAmmo
           || slot.itemType == ItemType.MinigunAmmo)
		{
			InventoryItem bonusGunStats = null;

			if(slot.slotPosition == Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition)
			{
				bonusGunStats = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Gun);
			}
			else if(slot.slotPosition == Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentBulletSlotPosition)
			{
				var attachmentWeapon = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.GunAttachment);
				if(attachmentWeapon != null && attachmentWeapon.itemStats.HasWeaponryAttachment())
				{
					return attachmentWeapon.itemStats.GetWeaponryAttachmentGunStats();
				}
			}
			else if(slot.slotPosition == Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition)
			{
				bonusGunStats = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Sidearm);
			}
			else if (slot.slotPosition == Singleton<GameSettings>.instance.PlayerInventorySidearmAttachmentBulletSlotPosition)
			{
				var attachmentWeapon = Singleton<ItemDatabase>.instance.GetPlayerItemFromSlotPosition(Singleton<GameSettings>.instance.PlayerInventorySidearmAttachmentSlotPosition);
				if (attachmentWeapon != null && attachmentWeapon.itemStats.HasWeaponryAttachment())
				{
					return attachmentWeapon.itemStats.GetWeaponryAttachmentGunStats();
				}
			}

			if(bonusGunStats != null)
			{
				return (GunStats)bonusGunStats.itemStats;
			}
		}
		else if(slot.itemType == ItemType.GunAttachment)
		{
			// A non-weapon gun attachment binds its entries to the main gun; a weaponry attachment
			// is left unbound and yields null.
			if(!slot.inventorySlotItem.inventoryItem.itemStats.HasWeaponryAttachment())
			{
				var bonusGunStats = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Gun);
				if (bonusGunStats != null)
				{
					return (GunStats)bonusGunStats.itemStats;
				}
			}
		}
		else if (slot.itemType == ItemType.GunSight)
        {
            // Sights bind to the main gun. Other item types, and slots whose gun is missing, yield
            // null, leaving their entries unbound so they apply to any gun passing the type
            // filters.
            InventoryItem bonusGunStats = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Gun);
            if (bonusGunStats != null)
            {
                return (GunStats)bonusGunStats.itemStats;
            }
        }

		return null;
	}

	List<BonusStat> GetEquipmentBonusStats()
	{
		List<BonusStat> stats = new List<BonusStat>();

		// Walks the inventory UI slots, skipping empty ones, and gives every buff and debuff of an
		// item the gun found for its slot.
		foreach (var slot in Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots())
		{
			if(slot.IsEmpty())
				continue;

			var bonusGunStats = HandleBonusStatsRuntimeGunStats(slot);

			foreach (var bonusStat in slot.inventorySlotItem.inventoryItem.itemStats.buffs)
			{
				var tempStat = new BonusStat(bonusStat);
				tempStat.runtimeGunStats = bonusGunStats;
				stats.Add(tempStat);
			}

			foreach (var bonusStat in slot.inventorySlotItem.inventoryItem.itemStats.debuffs)
			{
				var tempStat = new BonusStat(bonusStat);
				tempStat.runtimeGunStats = bonusGunStats;
				stats.Add(tempStat);
			}

			// Boss matchups apply only after the boss is summoned. Level 1 weaknesses always
			// count; levels 2 and 3 count only when that level is both deciphered and deciphered
			// correctly. Strengths are checked at level 1 only.
			if(Singleton<GameController>.instance.hasSummonedBoss)
			{
				for (int level = 1; level <= 3; level++)
				{
					if(level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
					{
						if(level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevelCorrectly(level))
						{
							var weaknesses = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessStats(level);
							foreach (var weakness in weaknesses)
							{
								if (weakness.IsEqualTo(slot.inventorySlotItem.inventoryItem.itemStats))
								{
									var weaknessBonusStats = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessBonusStats(level, weakness);
									foreach (var weaknessBonusStat in weaknessBonusStats)
									{
										BonusStat tempStat = new BonusStat(weaknessBonusStat);
										tempStat.runtimeGunStats = bonusGunStats;
										stats.Add(tempStat);
									}
								}
							}
						}
					}
				}

				var strengths = Singleton<GameController>.instance.currentBossEnemyStats.GetStrengthsStats(1);
				foreach (var strength in strengths)
				{
					if (strength.IsEqualTo(slot.inventorySlotItem.inventoryItem.itemStats))
					{
						var strengthsBonusStats = Singleton<GameController>.instance.currentBossEnemyStats.GetStrengthsBonusStats(1, strength);
						foreach (var strengthBonusStat in strengthsBonusStats)
						{
							BonusStat tempStat = new BonusStat(strengthBonusStat);
							tempStat.runtimeGunStats = bonusGunStats;
							stats.Add(tempStat);
						}
					}
				}
			}
		}

		// Items selected in the electrical, gas and storage boxes add weakness entries under the
		// same level rules, without a summoned-boss check and without a gun binding; the returned
		// entries are added directly rather than through new BonusStat(...).
		foreach (var item in Singleton<ElectricalBoxController>.instance.GetSelectedItemStats())
		{
			for (int level = 1; level <= 3; level++)
			{
				if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
				{
					if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevelCorrectly(level))
					{
						var weaknesses = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessStats(level);
						foreach (var weakness in weaknesses)
						{
							if (weakness.IsEqualTo(item))
							{
								var weaknessBonusStats = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessBonusStats(level, weakness);
								foreach (var weaknessBonusStat in weaknessBonusStats)
								{
									stats.Add(weaknessBonusStat);
								}
							}
						}
					}
				}
			}
		}

        foreach (var item in Singleton<GasBoxController>.instance.GetSelectedItemStats())
        {
            for (int level = 1; level <= 3; level++)
            {
                if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
                {
                    if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevelCorrectly(level))
                    {
                        var weaknesses = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessStats(level);
                        foreach (var weakness in weaknesses)
                        {
                            if (weakness.IsEqualTo(item))
                            {
                                var weaknessBonusStats = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessBonusStats(level, weakness);
                                foreach (var weaknessBonusStat in weaknessBonusStats)
                                {
                                    stats.Add(weaknessBonusStat);
                                }
                            }
                        }
                    }
                }
            }
        }

        foreach (var item in Singleton<StorageBoxController>.instance.GetSelectedItemStats())
        {
            for (int level = 1; level <= 3; level++)
            {
                if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevel(level))
                {
                    if (level == 1 || Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.HasDecipheredLevelCorrectly(level))
                    {
                        var weaknesses = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessStats(level);
                        foreach (var weakness in weaknesses)
                        {
                            if (weakness.IsEqualTo(item))
                            {
                                var weaknessBonusStats = Singleton<GameController>.instance.currentBossEnemyStats.GetWeaknessBonusStats(level, weakness);
                                foreach (var weaknessBonusStat in weaknessBonusStats)
                                {
                                    stats.Add(weaknessBonusStat);
                                }
                            }
                        }
                    }
                }
            }
        }

        return stats;
	}

	List<BonusStat> GetEquipmentBonusStatsFromPlayerData()
	{
		List<BonusStat> stats = new List<BonusStat>();

		// Outside a mission, equipment comes from the saved inventory: all buffs and debuffs are
		// added with no gun binding and no boss or box entries.
		foreach (var item in Singleton<GameDataController>.instance.gameData.playerData.GetAllItemStats(PlayerInventoryItemLocation.Inventory))
		{
			foreach (var bonusStat in item.buffs)
			{
				stats.Add(bonusStat);
			}

			foreach (var bonusStat in item.debuffs)
			{
				stats.Add(bonusStat);
			}
		}

		return stats;
	}

    List<BonusStat> GetJournalClueBonusStats()
    {
        List<BonusStat> stats = new List<BonusStat>();

        foreach (var item in Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetAllClueBonusStats())
        {
            stats.Add(item);
        }

        return stats;
    }

    public void AddBonusStatFromEffect(BonusStat bonusStat)
    {
        // Tagging as Effect keeps the entry through UpdateStats rebuilds; it leaves through
        // RemoveBonusStatFromEffect or ClearEffectBasedStats.
        bonusStat.runtimeType = BonusStatRuntimeType.Effect;
        currentBonusStats.Add(bonusStat);
    }

    public void RemoveBonusStatFromEffect(int bonusStatId)
    {
        // Removes every entry with this id, whatever its runtimeType, so any other entry sharing
        // the id goes too.
        currentBonusStats.RemoveAll(x => x.id == bonusStatId);
    }

    public void OnUpdateStatsFromMenu()
    {
        // This and the public and private hooks below each rerun the full rebuild; the item list
        // and flags passed to OnPlayerItemChangedFromMenu aren't read.
        UpdateStats();
    }

    void OnPlayerItemChangedFromMenu(List<ItemData> items, bool fromBuyingItem = false, bool fromSellingItem = false)
    {
        UpdateStats();
    }

    public void OnBossSummoned()
    {
        UpdateStats();
    }

    public void OnDecipheredClue()
    {
        UpdateStats();
    }

    public void OnSelectedJournalClueBonus()
    {
        UpdateStats();
    }

    void OnPlayerItemChanged()
	{
		UpdateStats();
	}

	void OnUtilityBoxTrapItemStatsChanged()
	{
		UpdateStats();
	}
	
    void OnSkillUnlocked()
	{
		UpdateStats();
	}

    void OnUnlearntSkill()
    {
        UpdateStats();
    }

    public void HackUpdateStats()
    {
        UpdateStats();
    }

	void UpdateStats()
	{
		// Each step drops only its own tag before adding fresh entries, so effects survive; the
		// event fires last so listeners read the finished list.
		UpdateEquipmentBasedStats();
        UpdateJournalClueBonusBasedStats();
		UpdateSkillBasedStats();
		OnUpdatedStats();
	}

	void UpdateEquipmentBasedStats()
	{
		// Removing by tag first keeps repeated rebuilds from stacking duplicates of the same gear.
		currentBonusStats.RemoveAll(x => x.runtimeType == BonusStatRuntimeType.Equipment);

        List<BonusStat> stats = MainMenuController.IsInMission() ? GetEquipmentBonusStats() : GetEquipmentBonusStatsFromPlayerData();
        // The tag is set on each entry so the next rebuild can find and remove exactly this group.
        stats.ForEach(x => x.runtimeType = BonusStatRuntimeType.Equipment);

        currentBonusStats.AddRange(stats);

        // Re-applied after each group because sonic resistance can come from any of them.
        CheckForStatsChangingExternalObjects();
    }

    void UpdateJournalClueBonusBasedStats()
    {
        currentBonusStats.RemoveAll(x => x.runtimeType == BonusStatRuntimeType.JournalClueBonus);

        // Journal clue bonuses exist only in missions; elsewhere this step just clears them.
        List<BonusStat> stats = MainMenuController.IsInMission() ? GetJournalClueBonusStats() : new List<BonusStat>();
        stats.ForEach(x => x.runtimeType = BonusStatRuntimeType.JournalClueBonus);

        currentBonusStats.AddRange(stats);

        CheckForStatsChangingExternalObjects();
    }

    void CheckForStatsChangingExternalObjects()
    {
        if (Singleton<CameraController>.HasInstance())
        {
            // Runs only when a CameraController instance exists. The concussion effect's
            // resistance tracks the current sonic-resistance fraction, or 0 without it, and the
            // cast assumes the Concussion entry is a CameraFXTypeConcussion.
            var concussionScript = (CameraFXTypeConcussion)Singleton<CameraController>.instance.GetCameraFX(CameraFXEnum.Concussion);
            concussionScript.resistance = HasSonicResistance() ? GetSonicConcussionResistance() : 0f;
        }

    }

    void UpdateSkillBasedStats()
	{
		currentBonusStats.RemoveAll(x => x.runtimeType == BonusStatRuntimeType.Skill);

        List<BonusStat> stats = new List<BonusStat>();
        // Each learnt skill adds only its buffs list.
        foreach (SkillUpgradeData skillUpgrade in Singleton<GameDataController>.instance.gameData.playerData.skills)
        {
            stats.AddRange(skillUpgrade.skillUpgradeStats.buffs);
        }

        stats.ForEach(x => x.runtimeType = BonusStatRuntimeType.Skill);

        currentBonusStats.AddRange(stats);

        CheckForStatsChangingExternalObjects();
    }

    public void ClearEffectBasedStats()
    {
		// Only Effect entries go, including those from ReduceMaxHealth; no UpdateStats is
		// triggered here.
		currentBonusStats.RemoveAll(x => x.runtimeType == BonusStatRuntimeType.Effect);

        CheckForStatsChangingExternalObjects();
    }

    void OnGUI()
    {
        // Drawn only while the dev panel is showing or, outside a mission, while menu cheats are
        // on.
        if ((Singleton<UIController>.HasInstance()
             && Singleton<UIController>.instance.GetPanel<DevUIPanel>().IsShowingDevUI())
             || (!MainMenuController.IsInMission() && Singleton<MainMenuController>.instance.isShowingCheats)
            )
        {
            GUILayout.BeginHorizontal();
            // Indents by half the screen width minus 150 pixels so the column starts near the
            // centre.
            GUILayout.Space(Screen.width / 2f - 150);
            GUILayout.BeginVertical();

            // The button flips isGuiToggledOff, which is a field so the choice persists between
            // frames.
            if (GUILayout.Button(isGuiToggledOff ? "Show Stats" : "Hide Stats"))
            {
                isGuiToggledOff = !isGuiToggledOff;
            }

            if (!isGuiToggledOff)
            {
                foreach (var bonusStat in currentBonusStats)
                {
                    // Percentage-based entries get a trailing % sign.
                    if (bonusStat.isPercentageBased)
                    {
                        GUILayout.Label("Bonus stat: " + bonusStat.runtimeType.ToString() + " runtimeGunStats: " + bonusStat.runtimeGunStats
                            + " : " + bonusStat.bonusStatType.ToPrettyString() + "   " + bonusStat.value + "%");
                    }
                    else
                    {
                        GUILayout.Label("Bonus stat: " + bonusStat.runtimeType.ToString() + " runtimeGunStats: " + bonusStat.runtimeGunStats
                            + " : " + bonusStat.bonusStatType.ToPrettyString() + "   " + bonusStat.value);
                    }

                }

                // The "base" label shows only the flat armour bonus, not Armour.statValue; total
                // and reduction use a null enemy, so boss-only and minion entries are left out.
                float staticBonus = GetStaticBonus(PlayerStatType.Armour);
                float percentage = GetPercentageBonus(PlayerStatType.Armour);
                GUILayout.Label("---Armor---");
                GUILayout.Label("Current armor base: " + staticBonus) ;
                GUILayout.Label("Current armor percentage increase: " + percentage);
                GUILayout.Label("Current armor total: " + GetArmorTotal());
                GUILayout.Label("Current armor reduction: " + ArmourDamageReductionMultiplier());

                GUILayout.Label("---Stability---");
                GUILayout.Label("Current stability: " + GetStability());
            }

            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }
    }
}
