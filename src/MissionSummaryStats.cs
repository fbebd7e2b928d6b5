/*
 * Measures one mission's time and experience gain as differences from values captured at
 * construction, and counts collected signs from the journal. It should be constructed at mission
 * start, and MissionEnded called once at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class MissionSummaryStats
{
    public float timeTaken;
    public int experienceGained;
    public int signsCollected;
    public int numTotalSignsInMission;
    public int enemiesKilled;
    public float damageTaken;
    public int stimsUsed;

    public MissionSummaryStats()
    {
        this.timeTaken = Time.realtimeSinceStartup;
        this.experienceGained = Singleton<GameDataController>.instance.gameData.playerData.experience;
    }

    public void MissionEnded()
    {
        // For example, created at 50 seconds and ended at 410 gives 360 seconds of real time.
        this.timeTaken = Time.realtimeSinceStartup - this.timeTaken;
        this.experienceGained = Singleton<GameDataController>.instance.gameData.playerData.experience - this.experienceGained;

        List<JournalItem> journalItems = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetJournalItems();
        // Counts journal items whose clue type is anything other than Item.
        this.signsCollected = journalItems.Where(x => x.clueMono.ClueStats.ClueType != ClueType.Item).Count();

        this.numTotalSignsInMission = Singleton<ClueController>.instance.totalNumOfClues;
    }
}
