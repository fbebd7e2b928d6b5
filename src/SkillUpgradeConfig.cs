/*
 * Holds the skill upgrade configuration asset and answers chance-based skill checks during play.
 * Init must run first. It publishes the asset loaded from Resources through the static so
 * property, loads every SkillUpgradeStats asset from the SkillUpgrades folder into skillUpgrades,
 * and throws if any of them has a blank or repeated id. Each Should method returns false unless
 * GameDataController reports the matching skill unlocked, and otherwise rolls
 * UnityEngine.Random.value against that skill's first buff value. The named skill fields are
 * assigned in the inspector and used as fixed references to individual skills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Pairs a string id with a skill upgrade asset so both serialize together.
/// </summary>
[System.Serializable]
public class SkillUpgradeData
{
    public string skillUpgradeStatsId;
    public SkillUpgradeStats skillUpgradeStats;
}

[System.Serializable]
[CreateAssetMenu(menuName="Skills/Skill Upgrade Config")]
public class SkillUpgradeConfigs : ScriptableObject
{
    /// <summary>
    /// Set only by Init, so it stays null until Init has run.
    /// </summary>
    public static SkillUpgradeConfigs so { get; private set; }


    /// <summary>
    /// List of skills that handles the types of tech the player starts with
    /// </summary>
    public List<SkillUpgradeStats> defaultStartingSkills;

    public List<SkillUpgradeStats> skillUpgrades { get; private set; }

    [Header("Used in Game Points")]
    public SkillUpgradeStats gamePointsMedkitSkill;

    [Header("Used in Actual Game")]
    public SkillUpgradeStats gunAttachment1Skill;
    public SkillUpgradeStats machineGunAttachment2Skill;
    public SkillUpgradeStats rifleAttachment2Skill;
    public SkillUpgradeStats grenadeLaunchersDamageSkill;
    public SkillUpgradeStats recycleClueSkill;
    public SkillUpgradeStats treasureHunterSkill;
    public SkillUpgradeStats ghostDeductionLevel1Skill;
    public SkillUpgradeStats ghostDeductionLevel2Skill;
    public SkillUpgradeStats ghostDeductionLevel3Skill;
    public SkillUpgradeStats ghostUtilities1;
    public SkillUpgradeStats ghostUtilities2;
    public SkillUpgradeStats gamblingSkill;
    public SkillUpgradeStats counterfeitSkill;
    public SkillUpgradeStats investigationAudioSkill1;
    public SkillUpgradeStats investigationVisualSkill1;
    public SkillUpgradeStats heavyArmorSkill;
    public SkillUpgradeStats heavyArmorSkillReducedPenalty;

    public void Init()
    {
        // Assign static, so this is only loaded into the memory once!
        SkillUpgradeConfigs.so = Resources.Load<SkillUpgradeConfigs>("Config/Shops/SkillUpgradeConfig");

        // Loads every SkillUpgradeStats asset under the folder, so a new asset placed there joins
        // the list without any edit to this class.
        this.skillUpgrades = Resources.LoadAll<SkillUpgradeStats>("Config/Shops/SkillUpgrades").ToList();

        // check for smoe configuration defined errors
        foreach (var skillUpgrade1 in skillUpgrades)
        {
            if (skillUpgrade1.id == null || skillUpgrade1.id.Length == 0)
            {
                throw new UnityException("Found Skill Upgrade Stat SO with blank id: " + skillUpgrade1.name);
            }

            // The inner loop also meets skillUpgrade1 itself, so one match is expected. A second
            // match means another asset shares the id; for example, two assets with id "x" throw
            // on the second hit.
            int count = 0;
            foreach (var skillUpgrade2 in skillUpgrades)
            {
                if (skillUpgrade1.id == skillUpgrade2.id)
                {
                    count++;
                    if (count > 1)
                    {
                        throw new UnityException("You have a duplicate Skill Upgrade Stat SO id: " + skillUpgrade1.id + " = " + skillUpgrade2.id);
                    }
                }
            }
        }
    }

    public bool ShouldRecycleClue()
    {
        if (!GameDataController.instance.IsSkillUnlocked(this.recycleClueSkill))
            return false;

        // Random.value lies between 0 and 1, so a first buff value of 0.3 returns true on roughly
        // 30% of calls, and a value of 0 never does.
        var result = UnityEngine.Random.value;

        return result < recycleClueSkill.buffs[0].value;
    }

    public bool ShouldCounterfeitClue()
    {
        if (!GameDataController.instance.IsSkillUnlocked(this.counterfeitSkill))
        {
            return false;
        }

        var result = UnityEngine.Random.value;

        return result < counterfeitSkill.buffs[0].value;
    }

    public bool ShouldWinExtraMoneyFromGambling()
    {
        if (!GameDataController.instance.IsSkillUnlocked(this.gamblingSkill))
            return false;

        var result = UnityEngine.Random.value;

        return result < gamblingSkill.buffs[0].value;
    }

    /// <summary>
    /// Returns a fixed multiplier whatever the skill's buff data holds, so an amount of 100 scaled
    /// by it becomes 125.
    /// </summary>
    public float GetGamblingSkillExtraMoneyMulti()
    {
        return 1.25f;
    }
}
