using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The mission summary the menu shows on the way back from a mission: the stats a mission's end
// recorded (PostGameStatsController.SetPostGameStats) with the mission's summary container, then Continue.
public class MissionSummaryTests : PlayTest
{
	static MissionSummaryController Summary { get { return Menu.popupController.postGameStatsController.missionSummaryController; } }

	static string Value(MissionSummarySectionController section, string title)
	{
		var row = section.GetComponentsInChildren<MissionSummarySectionStatController>().FirstOrDefault(x => x.titleText.text == title);
		if (row != null)
			return row.valueText.text;
		return section.totalItem != null && section.totalItem.titleText.text == title ? section.totalItem.valueText.text : null;
	}

	// What a scouting mission's end leaves: 120 XP, 2 of 5 signs, 3 kills, 24 pistol rounds fired,
	// a 150 completion bonus.
	MissionSummaryContainer EndMission(bool wasKilled)
	{
		var summary = new MissionSummaryContainer();
		summary.missionType = MissionType.Scouting.ToString();
		summary.jobLocation = "Elm Street";
		summary.addressLineStreet = "12 Elm St";
		summary.stats.experienceGained = 120;
		summary.stats.signsCollected = 2;
		summary.stats.numTotalSignsInMission = 5;
		summary.stats.enemiesKilled = 3;
		var rounds = ItemConfigs.so.allItemStats.First(x => x.name == "Bullet_PistolCopper");
		summary.expenses.ammoUsed[rounds.id] = 24;
		var bonus = new MissionRewardBonusContainer { missionRewardType = MissionRewardType.Investigation, bonus = 150 };
		PostGameStatsController.SetPostGameStats(new List<MissionRewardBonusContainer> { bonus }, wasKilled ? 50 : 150,
			wasKilled ? 100 : 0, wasKilled ? 1 : 0, wasKilled ? 60 : 0, wasKilled);
		return summary;
	}

	[Fact]
	public void TheSummaryShowsWhatTheMissionEarnedAndSpent()
	{
		StartGame();
		NewGame();

		Menu.popupController.postGameStatsController.ShowMissionSummary(EndMission(false));
		Engine.Run(0.5f);

		Assert.True(Summary.screenGo.activeSelf);
		Assert.Equal("SCOUTING CONTRACT", Summary.jobNameText.text);
		Assert.Equal("Alive", Summary.jobStatusText.text);
		Assert.Equal("120", Value(Summary.statsSection, "XP Gained"));
		Assert.Equal("2/5", Value(Summary.statsSection, "Sign Collected"));
		Assert.Equal("3", Value(Summary.statsSection, "Enemies Killed"));
		// 24 rounds of a 24-round box that costs 30.
		Assert.Equal("$30", Value(Summary.expensesSection, "Ammo"));
		Assert.Equal("-$30", Value(Summary.expensesSection, "TOTAL"));
		Assert.Equal("$150", Value(Summary.jobEarningsSection, "TOTAL EARNED"));

		Click(Summary.continueButton);
		Assert.False(Summary.screenGo.activeSelf);
	}

	// A death shows what it cost: the experience and signs lost and the death cut of the earnings.
	[Fact]
	public void ADeathShowsWhatItCost()
	{
		StartGame();
		NewGame();

		Menu.popupController.postGameStatsController.ShowMissionSummary(EndMission(true));
		Engine.Run(0.5f);

		Assert.Equal("N/A", Summary.jobStatusText.text);
		Assert.Equal("60", Value(Summary.statsSection, "XP Lost"));
		Assert.Null(Value(Summary.statsSection, "XP Gained"));
		Assert.Equal("1", Value(Summary.signsSection, "Signs Lost"));
		Assert.Equal("$100", Value(Summary.jobEarningsSection, "66.6% Death Cut"));
		Assert.Equal("$50", Value(Summary.jobEarningsSection, "TOTAL EARNED"));
	}
}
