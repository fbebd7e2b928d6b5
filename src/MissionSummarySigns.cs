/*
 * Tallies, when a mission ends, the collected signs by rarity and their total gold worth, based on
 * the journal's entries. Clues of the item type are left out of both figures.
 */
using System.Collections.Generic;

public class MissionSummarySigns
{
    public Dictionary<ClueRarity, int> signsCollected;

    public int numTotalSignsInMission;

    public int totalWorth;

    public MissionSummarySigns()
    {
        signsCollected = new Dictionary<ClueRarity, int>();
    }

    public void MissionEnded()
    {
        // Captures the total number of clues in the mission alongside the collected ones.
        numTotalSignsInMission = Singleton<ClueController>.instance.totalNumOfClues;

        int worth = 0;

        // signsCollected is never cleared, so calling this again adds to the counts, while
        // totalWorth is replaced each time.
        foreach (JournalItem journal in Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetJournalItems())
        {
            if (journal.clueMono.ClueStats.ClueType == ClueType.Item)
            {
                continue;
            }

            if (!signsCollected.ContainsKey(journal.clueMono.clueRarity))
            {
                signsCollected.Add(journal.clueMono.clueRarity, 0);
            }
            var reference = signsCollected;
            var key = journal.clueMono.clueRarity;
            reference[key]++;

            // Floors each sign's value on its own; for example, a sell value of 10 with
            // multipliers of 1.5 and 1.1 gives about 16.5, which becomes 16.
            int amount = UnityEngine.Mathf.FloorToInt(journal.clueMono.ClueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(journal.clueMono.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(journal.clueMono.missionTypeClueIsFrom));

            worth += amount;
        }

        totalWorth = worth;
    }
}
