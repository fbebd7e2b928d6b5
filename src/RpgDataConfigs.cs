/*
 * Holds the game's balancing values in one asset and provides lookups over them. Init loads the
 * asset from Resources into the static so property, and GetBlackjackMaximumBettingLimit reads
 * through so, so Init must run before that call. The other lookups read this instance's fields.
 * They cover experience per level, clue and mission multipliers, blackjack betting tiers chosen by
 * the player's reputation from GameDataController, and the skill redistribution cost, which grows
 * with the number of past redistributions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is used for various data related to game balancing etc
/// eg: the starting health of the player
/// standard deviation amounts in miss chances etc
/// used a single scriptable object to make the game a bit more configurable, while deciding to find the balance of values.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Rpg/Rpg Data Config")]
public class RpgDataConfigs : ScriptableObject
{
    /// <summary>
    /// Static handle to the loaded config asset; it stays null until Init runs.
    /// </summary>
    public static RpgDataConfigs so { get; private set; }

    public void Init()
    {
        // Resources.Load returns null when no asset of this type exists at the path, which leaves
        // so null.
        so = Resources.Load<RpgDataConfigs>("Config/Rpg/RpgDataConfig");
    }

    public float startingHealth;
    public int startingGold;

    public int startingSkillPoints;

    public int maxPlayerLevel;
    /// <summary>
    /// Indexed by level; each entry is the experience needed for that level, read through
    /// GetExperienceNeededForLevel.
    /// </summary>
    public List<int> playerLevels;

    public int skillPointsPerLevel;

    public float cluesGoldToXpMultiplier;

    [Tooltip("what % of clues you get to keep (eg: 0.25 means you keep 25% of the clues found)")]
    public float clueDeathPenaltyMulti;

    [Tooltip("when removing clues from death, do the lose clues round down, or round to nearest int?")]
    public bool clueDeathPenaltyRoundDown;

    [Tooltip("what % of gold you get to keep (eg: 0.25 means you keep 25% of the gained gold)")]
    public float goldDeathPenaltyMulti;

    [Tooltip("what % of experience you get to keep (eg: 0.25 means you keep 25% of the gained exp)")]
    public float xpDeathPenaltyMulti; //percentage you get to keep

    [Tooltip("when removing exp from death, can it go below the level gained and make you lose a level?")]
    public bool canXpDeathPenaltyGoBelowLevel;

    public float retreatPenaltyMultiplier;

    [Tooltip("this is used as a multi for all clue sell prices found in scouting2 missions")]
    public float scouting2CluesMulti = 6f;

    [Tooltip("this is used as a multi for all clue sell prices found in hunting missions")]
    public float huntingCluesMulti = 17.5f;

    [Tooltip("this is used as a multi for exp from killing enemy in tutorial")]
    public float enemyKillTutorialMutli = 0.5f;

    [Tooltip("this is used as a multi for exp from killing enemy in infestation")]
    public float enemyKillInfestationMutli = 3;

    [Tooltip("this is used as a multi for exp from killing enemy in scouting2")]
    public float enemyKillScouting2Mutli = 1;

    [Tooltip("this is used as a multi for exp from killing enemy in hunting")]
    public float enemyKillHuntingMutli = 52;

    public float uselessClueMultiplier = 0.5f;
    public float commonClueMultiplier = 1;
    public float uncommonClueMultiplier = 2f;
    public float rareClueMultiplier = 3f;
    public float itemSellMultiplier = 0.05f;

    /// <summary>
    /// Order matters: betting lookups take the first entry whose reputation is at least the
    /// player's, and the last entry is the top tier and the fallback.
    /// </summary>
    public List<BlackjackReputationBettingLimit> reputationBettingLimits;

    [Tooltip("the maximum number of skills you can unlearn")]
    public int unlearnSkillMaxAllowed;

    [Tooltip("whether unlearning skill cost should be linear or not")]
    public bool unlearnSkillHasLinearCost; //whether it grows linearly or not

    [Tooltip("this is the starting cost to unlearn a skill")]
    public int unlearnSkillStartCost;

    [Tooltip("this is the addition linear cost each time a skill is unlearnt")]
    public int unlearnSkillLinearAdditionCost;

    [Tooltip("this means the cost will be multiplied each time (eg: a value of 2 would mean 200, 400, 800, 1600 etc)")]
    public float unlearnSkillMultiCost; //this is for the case where it grows exponentially


    /// <summary>
    /// Clamps the level into the list's index range instead of failing, so with ten entries level
    /// 15 reads index 9 and level -2 reads index 0; the list must not be empty.
    /// </summary>
    public int GetExperienceNeededForLevel(int level)
    {
        if (level < 0)
        {
            level = 0;
        }
        else if (level > playerLevels.Count - 1)
        {
            level = playerLevels.Count - 1;
        }

        return playerLevels[level];
    }

    /// <summary>
    /// Valuable maps to the uncommon multiplier; any rarity not listed falls back to the common
    /// multiplier.
    /// </summary>
    public float GetClueRarityGoldMulti(ClueRarity clueRarity)
    {
        if (ClueRarity.Useless == clueRarity) return uselessClueMultiplier;
        else if (ClueRarity.Common == clueRarity) return commonClueMultiplier;
        else if (ClueRarity.Valuable == clueRarity) return uncommonClueMultiplier;
        else if (ClueRarity.Rare == clueRarity) return rareClueMultiplier;
        return commonClueMultiplier;
    }

    /// <summary>
    /// Mission types other than Scouting2 and Hunting get 1, which leaves clue prices unchanged.
    /// </summary>
    public float GetClueMultiFromMissionType(MissionType missionType)
    {
        if (MissionType.Scouting2 == missionType) return scouting2CluesMulti;
        else if (MissionType.Hunting == missionType) return huntingCluesMulti;
        return 1;
    }

    /// <summary>
    /// Reads the last betting tier through the static so instance rather than this one, so Init
    /// must have loaded the asset first.
    /// </summary>
    public int GetBlackjackMaximumBettingLimit(bool hasGamblingSkill)
    {
        if (hasGamblingSkill)
        {
            return so.reputationBettingLimits[so.reputationBettingLimits.Count - 1].bettingLimitWithSkill;
        }
        else
        {
            return so.reputationBettingLimits[so.reputationBettingLimits.Count - 1].bettingLimit;
        }
    }

    /// <summary>
    /// Takes the first tier in list order whose reputation is at least the player's; with tiers at
    /// 10, 50 and 100, a player at 40 gets the 50 tier, and a player at 150 matches none and gets
    /// the last tier.
    /// </summary>
    public int GetCurrentBlackjackBettingLimit(bool hasGamblingSkill)
    {
        if (hasGamblingSkill)
        {
            BlackjackReputationBettingLimit limitWithSkill =
                reputationBettingLimits.FirstOrNull(
                    x => x.reputation >= Singleton<GameDataController>.instance.GetPlayerReputation());
            if (limitWithSkill == null)
                limitWithSkill = reputationBettingLimits.Last();

            return limitWithSkill.bettingLimitWithSkill;
        }
        else
        {
            BlackjackReputationBettingLimit limitWithoutSkill =
                reputationBettingLimits.FirstOrNull(
                    x => x.reputation >= Singleton<GameDataController>.instance.GetPlayerReputation());

            if (limitWithoutSkill == null)
                limitWithoutSkill = reputationBettingLimits.Last();

            return limitWithoutSkill.bettingLimit;
        }
    }

    /// <summary>
    /// Uses the same tier lookup as GetCurrentBlackjackBettingLimit; both branches return
    /// bettingIncrement, so the skill flag does not change the result.
    /// </summary>
    public int GetCurrentBlackjackBettingIncrement(bool hasGamblingSkill)
    {
        if (hasGamblingSkill)
        {
            BlackjackReputationBettingLimit brbl =
                reputationBettingLimits.FirstOrNull(
                    x => x.reputation >= Singleton<GameDataController>.instance.GetPlayerReputation());
            if (brbl == null)
                brbl = reputationBettingLimits.Last();

            return brbl.bettingIncrement;
        }
        else
        {
            BlackjackReputationBettingLimit brbl =
                reputationBettingLimits.FirstOrNull(
                    x => x.reputation >= Singleton<GameDataController>.instance.GetPlayerReputation());
            if (brbl == null)
                brbl = reputationBettingLimits.Last();

            return brbl.bettingIncrement;
        }
    }

    public int GetRedistributeSkillPointsCost()
    {
        var numRedistrubted = Singleton<GameDataController>.instance.gameData.playerData.numSkillPointsRedistributed;
        if (unlearnSkillHasLinearCost)
        {
            // Linear case: start 100, addition 50 and 3 earlier redistributions give 100 + 3 × 50
            // = 250.
            return unlearnSkillStartCost + (numRedistrubted * unlearnSkillLinearAdditionCost);
        }

        // Otherwise the start cost is multiplied once per earlier redistribution: start 200,
        // multiplier 2 and 3 redistributions give 1600, and with none the start cost is returned.
        float cost = unlearnSkillStartCost;
        for (int i = 0; i < numRedistrubted; i++)
        {
            cost *= unlearnSkillMultiCost;
        }

        // Rounds down, so 101 with a multiplier of 1.5 gives 151.5 and returns 151.
        return Mathf.FloorToInt(cost);
    }
}
