using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// A scouting job played from the job board: the generated house, walking into a room,
// the dev panel's kill-all, a clue collected, then the retreat at the van (or a death) into the mission
// summary and back to the job board with what the mission earned saved.
public class MissionTests : PlayTest
{
	[Fact]
	public void AScoutingJobRetreatedFromPaysItsKillsLessThePenalty()
	{
		// The generator chooses and turns the house at random; with this seed it is the first layout, as
		// authored, its open entrance facing the van.
		Random.InitState(1);
		StartScoutingJob();
		var rooms = Singleton<RoomController>.instance.GetRooms();
		Assert.Equal(Singleton<ProceduralRoomGenerator>.instance.houseLayout.GetComponentsInChildren<ProceduralRoom>().Length, rooms.Count);
		Assert.All(rooms, x => Assert.False(x.hasPlayerEnteredRoom));
		int gold = Player.gold;

		Walk(KeyCode.D, 2f);
		Assert.True(rooms.Exists(x => x.hasPlayerEnteredRoom));
		DevPanel();
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);
		Retreat();

		Assert.False(MainMenuController.IsInMission());
		Assert.True(Summary.screenGo.activeSelf);
		Assert.Equal("Alive", Summary.jobStatusText.text);
		int bonus = int.Parse(Row(Summary.jobEarningsSection, "KILL A MINION").TrimStart('$'));
		Assert.True(bonus > 0);
		int penalty = Mathf.FloorToInt(bonus * (1f - RpgDataConfigs.so.retreatPenaltyMultiplier));
		Assert.True(penalty > 0);
		Assert.Equal(gold + bonus - penalty, Player.gold);

		Click(Summary.continueButton);
		Assert.False(Summary.screenGo.activeSelf);
		Assert.True(Singleton<JobSelectionController>.instance.IsShowing());
		Restart();
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);
		Assert.Equal(gold + bonus - penalty, Player.gold);
	}

	// A clue collected (the dev panel's P) goes into the journal, and the journal into the save.
	[Fact]
	public void ACollectedClueGoesToTheJournalAndTheSave()
	{
		StartScoutingJob();
		var clues = Singleton<ClueController>.instance;
		int left = clues.GetAllImportantClues().Count;
		var journal = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController;
		Assert.Empty(journal.GetJournalItems());
		int saved = Player.journalItems.Count;

		DevPanel();
		Program.Run("key P");
		Engine.Run(3f);

		Assert.Equal(left - 1, clues.GetAllImportantClues().Count);
		var item = Assert.Single(journal.GetJournalItems());
		Retreat();
		Assert.Equal(saved + 1, Player.journalItems.Count);
		Assert.Same(item.clueMono.ClueStats, Player.journalItems.Last().clueStats);
		Assert.Equal("1/" + left, Row(Summary.statsSection, "Sign Collected"));
	}

	// A death keeps only the death share of the earnings (no retreat penalty) and wakes in the safehouse.
	[Fact]
	public void ADeathKeepsTheDeathShareAndWakesInTheSafehouse()
	{
		StartScoutingJob();
		int gold = Player.gold;
		DevPanel();
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);

		for (int i = 0; i < 50 && MainMenuController.IsInMission(); i++)
			Program.Run("key T");
		Engine.Run(20f);

		Assert.False(MainMenuController.IsInMission());
		Assert.True(Singleton<SafeHouseController>.instance.IsShowing());
		Assert.Equal("N/A", Summary.jobStatusText.text);
		int bonus = int.Parse(Row(Summary.jobEarningsSection, "KILL A MINION").TrimStart('$'));
		int lost = Mathf.FloorToInt(bonus * (1f - RpgDataConfigs.so.goldDeathPenaltyMulti));
		Assert.True(bonus > 0 && lost > 0);
		Assert.Equal("$" + lost, Row(Summary.jobEarningsSection, "66.6% Death Cut"));
		Assert.Equal(gold + bonus - lost, Player.gold);
	}

	// A hit while the car starts cancels the retreat and undoes it: the player shows again and walks.
	[Fact]
	public void AHitDuringTheRetreatShowsThePlayerAndGivesControlBack()
	{
		StartScoutingJob();
		var player = Singleton<PlayerController>.instance;
		WalkTo(Singleton<TrunkInventoryController>.instance.transform.position, 2.5f);
		Program.Run("key I");
		Engine.Run(0.5f);
		Assert.True(UIHost.Click("UI/Main/TrunkInventory/RetreatButton"));
		Engine.Run(1f);
		Assert.False(player.GetComponent<CharacterController>().enabled);

		player.TakeDamage(1f);
		Engine.Run(0.5f);

		Assert.True(MainMenuController.IsInMission());
		Assert.True(player.GetComponent<CharacterController>().enabled);
		Assert.True(player.GetComponentInChildren<Renderer>().enabled);
		var before = player.transform.position;
		Walk(KeyCode.D, 0.5f);
		Assert.True(Vector3.Distance(before, player.transform.position) > 0.5f);
	}
}
