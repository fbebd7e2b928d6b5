/*
 * Holds quest progress as per-quest entries, plus story flags and whether each NPC type is in the
 * bar. SaveAllScriptableObjectIds copies each entry's QuestStats id before serializing.
 * LoadAllScriptableObjectIds resolves the ids back after loading and drops entries whose quest no
 * longer exists. BeginQuest and CompleteQuest move an entry from in progress to complete and can
 * fire the static onQuestBegin and onQuestCompleted delegates; CompleteQuest also removes the
 * quest's objective items through the player data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestData
{
    public List<QuestItemData> quests;

    /// <summary>
    /// The Did methods and CompletedCombatTutorialChecklist only ever set these to true, and the
    /// Has methods read them back.
    /// </summary>
    public bool hasFinishedCombatTutorial;
    public bool hasKilledABossForPartsQuest9;
    public bool hasKilledABossForEctoplasmQuest10;
    public bool hasClearedHuntingHouseOfMinorThreats;
    public bool hasFoundAllCluesInHuntingHouse;
    public bool hasCompletedCombatTutorialChecklist;
    public bool hasBeenKnockedOutByBartender;
    /// <summary>
    /// One flag per BarHotspotType that SetNpcCurrentlyInBar handles; QuestGiver maps to
    /// isResearcherInBar and ShadyBlueprintGuy to isShadyDealerInBar.
    /// </summary>
    public bool isHunterInBar;
    public bool isShadyDealerInBar;
    public bool isResearcherInBar;
    public bool isBartenderInBar;
    public bool isBouncerInBar;
    public bool isGamblingHunterInBar;
    /// <summary>
    /// They start as empty delegates, so invoking them with no subscribers does nothing instead of
    /// throwing a NullReferenceException. Being static, they are shared by all QuestData instances.
    /// </summary>
    public static OnQuestBeginEvent onQuestBegin = (QuestStats a) => { };
    public static OnQuestCompletedEvent onQuestCompleted = (QuestStats a) => { };

    public delegate void OnQuestBeginEvent(QuestStats questStats);
    public delegate void OnQuestCompletedEvent(QuestStats questStats);


    public QuestData()
    {
        quests = new List<QuestItemData>();
    }

    public void SaveAllScriptableObjectIds()
    {
        quests.ForEach(quest =>
        {
            quest.questStatsId = quest.questStats.id;
        });
    }

    public void LoadAllScriptableObjectIds()
    {
        quests.ForEach(quest =>
        {
            // An unresolved id leaves questStats null and the entry is removed below. The
            // reference comparisons in BeginQuest, CompleteQuest and GivePlayerQuestRewards need
            // these resolved objects.
            quest.questStats = QuestConfigs.so.quests.FirstOrNull(x => x.id == quest.questStatsId);
        });

        quests.RemoveAll(quest => quest.questStats == null);
    }

    public void CompletedCombatTutorialChecklist()
    {
        hasCompletedCombatTutorialChecklist = true;
    }

    public bool HasCompletedCombatTutorialChecklist()
    {
        return hasCompletedCombatTutorialChecklist;
    }

    public List<QuestItemData> GetCompletedQuests()
    {
        return quests.Where(x => x.isComplete).ToList();
    }

    /// <summary>
    /// The first call for a quest id adds an in-progress entry and may fire onQuestBegin. Later
    /// calls only set isInProgress again, even on a completed quest, and never fire the event.
    /// </summary>
    public void BeginQuest(QuestStats questStats, bool invokeOnQuestBegin = true)
    {
        if (!quests.Exists(x => x.questStatsId == questStats.id))
        {
            var newData = new QuestItemData();
            newData.questStatsId = questStats.id;
            newData.questStats = questStats;
            newData.isInProgress = true;
            newData.isComplete = false;
            quests.Add(newData);

            if (invokeOnQuestBegin)
            {
                onQuestBegin(questStats);
            }
        }
        else
        {
            // Existence was checked by id, but this lookup matches the QuestStats reference, so
            // First throws if the stored entry holds a different object with the same id.
            var existingData = quests.First(x => x.questStats == questStats);
            existingData.isInProgress = true;
        }
    }

    /// <summary>
    /// First throws unless an entry holds this same QuestStats object. The objective items are
    /// removed on every call, so repeating the call removes them again.
    /// </summary>
    public void CompleteQuest(QuestStats questStats, bool invokeOnQuestCompleted = true)
    {
        QuestItemData existingData = quests.First(x => x.questStats == questStats);
        existingData.isComplete = true;
        existingData.isInProgress = false;
        Singleton<GameDataController>.instance.gameData.playerData.RemoveItemsFromQuestCompletion(existingData.questStats.objectives);

        if (invokeOnQuestCompleted)
        {
            onQuestCompleted(questStats);
        }
    }
    /// <summary>
    /// Only sets hasGivenQuestRewards; nothing is granted here.
    /// </summary>
    public void GivePlayerQuestRewards(QuestStats questStats)
    {
        QuestItemData existingData = quests.First(x => x.questStats == questStats);
        existingData.hasGivenQuestRewards = true;
    }

    /// <summary>
    /// False when no entry has this id. It checks isInProgress alone, so a completed quest
    /// restarted through BeginQuest reads as in progress here but is left out of
    /// GetQuestsInProgress.
    /// </summary>
    public bool IsQuestInProgress(QuestStats questStats)
    {
        return quests.Exists(x => x.questStatsId == questStats.id) && quests.First(x => x.questStatsId == questStats.id).isInProgress;
    }

    public bool IsQuestComplete(QuestStats questStats)
    {
        return quests.Exists(x => x.questStatsId == questStats.id) && quests.First(x => x.questStatsId == questStats.id).isComplete;
    }

    public List<QuestItemData> GetQuestsInProgress()
    {
        return quests.Where(x => x.isInProgress && !x.isComplete).ToList();
    }

    public void DidFinishCombatTutorial()
    {
        hasFinishedCombatTutorial = true;
    }

    public void DidKillABossForPartsQuest9()
    {
        hasKilledABossForPartsQuest9 = true;
    }
    public void DidKillABossForEctoplasmQuest10()
    {
        hasKilledABossForEctoplasmQuest10 = true;
    }

    public void DidClearHuntingHouseOfMinorThreats()
    {
        hasClearedHuntingHouseOfMinorThreats = true;
    }

    public void DidFindAllCluesInHuntingHouse()
    {
        hasFoundAllCluesInHuntingHouse = true;
    }

    public bool HasFinishedCombatTutorial()
    {
        return hasFinishedCombatTutorial;
    }

    public bool HasKilledABossForPartsQuest9()
    {
        return hasKilledABossForPartsQuest9;
    }
    public bool HasKilledABossForEctoplasmQuest10()
    {
        return hasKilledABossForEctoplasmQuest10;
    }

    public bool HasClearedHuntingHouseOfMinorThreats()
    {
        return hasClearedHuntingHouseOfMinorThreats;
    }

    public bool HasFoundAllCluesInHuntingHouse()
    {
        return hasFoundAllCluesInHuntingHouse;
    }

    public bool HasBeenKnockedOutByBartender()
    {
        return hasBeenKnockedOutByBartender;
    }

    /// <summary>
    /// Other hotspot types are ignored.
    /// </summary>
    public void SetNpcCurrentlyInBar(BarHotspotType barHotspotType, bool state)
    {
        switch (barHotspotType)
        {
            case BarHotspotType.Bartender:
                isBartenderInBar = state;
                break;
            case BarHotspotType.Hunter:
                isHunterInBar = state;
                break;
            case BarHotspotType.QuestGiver:
                isResearcherInBar = state;
                break;
            case BarHotspotType.ShadyBlueprintGuy:
                isShadyDealerInBar = state;
                break;
            case BarHotspotType.Bouncer:
                isBouncerInBar = state;
                break;
            case BarHotspotType.GamblingHunter:
                isGamblingHunterInBar = state;
                break;
            default:
                break;
        }
    }

    public bool IsNpcCurrentlyInBar(BarHotspotType barHotspotType)
    {
        switch (barHotspotType)
        {
            case BarHotspotType.Bartender:
                return isBartenderInBar;
            case BarHotspotType.Hunter:
                return isHunterInBar;
            case BarHotspotType.QuestGiver:
                return isResearcherInBar;
            case BarHotspotType.ShadyBlueprintGuy:
                return isShadyDealerInBar;
            case BarHotspotType.Bouncer:
                return isBouncerInBar;
            case BarHotspotType.GamblingHunter:
                return isGamblingHunterInBar;
            default:
                // Types without a flag always count as present.
                return true;
        }
    }
}
