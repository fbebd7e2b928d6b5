/*
 * Groups the stats, signs and expenses summaries for one mission. Constructing it creates all
 * three parts, and MissionEnded asks each part to finalise its figures.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionSummaryContainer
{
    public string missionType;
    public string jobLocation;
    public string addressLineStreet;
    public MissionSummaryStats stats;
    public MissionSummarySigns signs;
    public MissionSummaryExpenses expenses;


    public MissionSummaryContainer()
    {
        this.stats = new MissionSummaryStats();
        this.signs = new MissionSummarySigns();
        this.expenses = new MissionSummaryExpenses();
    }

    /// <summary>
    /// Call this once, when the mission ends, so that each part turns its start-time values into
    /// mission totals.
    /// </summary>
    public void MissionEnded()
    {
        this.stats.MissionEnded();
        this.signs.MissionEnded();
        this.expenses.MissionEnded();
    }
}
