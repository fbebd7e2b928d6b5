/*
 * Quest definition assets. QuestStats holds text, popup and auto-complete flags, a list of
 * QuestObjective entries and a QuestReward of gold, experience and items. Each objective carries
 * fields for clue, item and kill goals. ClueStatsFromEnemy ties a clue to a boss, a boss family or
 * a minion type, together with a required amount and a drop chance. Quests compare equal by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestReward
{
    public int gold;
    public int experience;
    public List<ItemStats> items;
}

[Serializable]
public class ClueStatsFromEnemy
{
    public ClueStats clueStats;
    public bool isFromBoss;
    public bool isFromBossFamily;
    public FamilyTraitAttribute bossFamilyType;
    public EnemyType enemyType;
    public EnemyMinionType enemyMinionType;
    public int requiredAmount;
    /// <summary>
    /// Drop chance defaults to 1.00 on newly added entries.
    /// </summary>
    public float chanceToDrop = 1.00f;
}

[Serializable]
public class QuestObjective
{
    public QuestObjectiveType questObjectiveType;

    //Clue Objectives
    public ClueType requiredClueType;

    public ClueFamilyType requiredClueFamilyType;
    public MissionType requiredMissionType;
    public ClueEvidenceType requiredEvidenceType;
    public ClueItemType requiredClueItemType;
    public List<ClueStats> requiredClues;

    //Item Objectives
    public ItemType requiredItemType;

    public GunType requiredGunType;
    public List<ItemStats> requiredItems;

    //Boss/Minion Evidence/Family Killing Objectives
    public List<ClueStatsFromEnemy> requiredCluesFromEnemy;
    public bool requiredToKillBoss;
    public int requiredAmount;
}

[Serializable]
[CreateAssetMenu(menuName = "Quests/Quest")]
public class QuestStats : ScriptableObject
{
    public string id;
    public bool dontShowQuestPopups;
    public string questName;

    public string questDescription;

    public string questObjective;

    public bool dontShowCanCompletePopup;

    public bool autoComplete;
    public List<QuestObjective> objectives;
    public QuestReward questReward;

    public LoadingTipsContainer loadingTips;

    /// <summary>
    /// Compares ids only, so two assets sharing an id are equal. A null argument throws
    /// NullReferenceException.
    /// </summary>
    public bool IsEqualTo(QuestStats questStats)
    {
        return id == questStats.id;
    }
}
