using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J13: the tutorials after the first mission: the second tutorial's checklist across the bar, the dealer, the
// safehouse and back to Banjo, the combat job from the board with its checklist to its end in the shadow room (death,
// waking in the safehouse), and Banjo closing the tutorials with their quests and the scouting unlock in the save.
public class TutorialTests : PlayTest
{
	static QuestConfigs q { get { return QuestConfigs.so; } }
	static TutorialChecklistController Checklist { get { return Singleton<TutorialChecklistController>.instance; } }

	[Fact]
	public void AfterTheFirstMissionTheTutorialsLeadToTheirEndAndTheSaveKeepsTheirRewards()
	{
		// The house each tutorial mission builds and turns is random; one seed makes the run the same each time.
		Random.InitState(1);
		StartGame();
		NewGameIntoTheFirstMission();
		Assert.Equal(SceneName.Tutorial1, GameController.LoadedSceneName);
		// The first mission as its dev keys play it: a step (its quest begins), two signs collected, the mission done.
		Walk(KeyCode.W, 0.5f);
		Player.cheatModeEnabled = true;
		DevPanel();
		Program.Run("key P");
		Program.Run("key P");
		Program.Run("key H");
		Engine.Run(1f);
		Retreat();
		Click(Summary.continueButton);
		Engine.Run(3f);

		Assert.Equal("Meet Banjo", Checklist.titleText.text);
		DriveTo(x => x.barLocationGo);
		var bar = Singleton<BarController>.instance;
		Click(bar.hotspotHunter);
		EndTalk();
		Engine.Run(3f);
		Assert.Equal("Find the dealer", Checklist.titleText.text);
		Click(bar.hotspotShadyDealer);
		EndTalk();
		new NodeCanvas.Tasks.Actions.DialogueShowBlueprintShop().ExecuteAction(bar, null);
		var shop = bar.blueprintShopController;
		while (Player.journalItems.Count > 0)
		{
			Click(shop.GetComponentsInChildren<BlueprintShopPlayerClueItem>().First());
			Click(shop.clueStatsWindow.sellButton);
		}
		Click(shop.exitButton);
		Engine.Run(3f);
		Assert.Equal("Go home", Checklist.titleText.text);
		Click(bar.backButton);
		Engine.Run(2f);

		DriveTo(x => x.safehouseLocationGo);
		Engine.Run(3f);
		Assert.Equal("Settle in", Checklist.titleText.text);
		Program.Run("key J");
		Program.Run("key J");
		Program.Run("key U");
		Program.Run("key U");
		Click(Object.FindObjectsOfType<SafeHouseHotspot>().First(x => x.hotspotType == SafeHouseHotspotType.CraftingTable));
		Engine.Run(3f);
		Assert.True(Data.IsQuestInProgress(q.tutorial2bQuest));
		Assert.Equal("Back to Banjo", Checklist.titleText.text);
		Click(Singleton<SafeHouseController>.instance.backButton);
		Engine.Run(2f);
		DriveTo(x => x.barLocationGo);
		Click(bar.hotspotHunter);
		EndTalk();
		Assert.True(Data.IsQuestInProgress(q.tutorial3Quest));
		Click(bar.backButton);
		Engine.Run(2f);

		var board = Singleton<JobSelectionController>.instance;
		Click(board.jobSelectionLocationController.tutorial3Mission);
		Click(board.missionStartButton);
		Engine.Run(15f);
		Assert.Equal(SceneName.Tutorial3, GameController.LoadedSceneName);
		Engine.Run(4f);
		Assert.Equal("Arm yourself", Checklist.titleText.text);
		Program.Run("key Alpha2");
		Engine.Run(3f);
		Assert.Equal("Shoot", Checklist.titleText.text);

		Engine.HoldKey(KeyCode.Mouse1);
		Engine.Run(0.5f);
		Program.Run("key Mouse0");
		Engine.ReleaseKey(KeyCode.Mouse1);
		Engine.Run(3f);
		Assert.Equal("Fight", Checklist.titleText.text);
		// The dev panel's P kills every other spiderling still alive: the house's all killed.
		DevPanel();
		for (int i = 0; i < 6; i++)
			Program.Run("key P");
		Program.Run("key Space");
		Engine.Run(3f);
		Assert.Equal("Doors", Checklist.titleText.text);
		// The house's doors nearest the entrance first: a plain one kicked open, then the creaking door, which pulls the
		// player into the shadow room.
		var entrance = Object.FindObjectsOfType<ProceduralRoom>().Single(x => x.roomType == ProceduralRoomType.Entrance).transform.TransformPoint(1.75f, 0f, 1.75f);
		var doors = Object.FindObjectsOfType<DoorObject>().OrderBy(x => Vector3.Distance(x.transform.position, entrance)).ToList();
		var creaking = doors.Single(x => x.IsCreakingDoor());
		Kick(doors.First(x => x != creaking), entrance);
		Engine.Run(3f);
		Assert.Equal("The house", Checklist.titleText.text);
		Kick(creaking, entrance);
		Engine.Run(2f);
		Assert.True(Singleton<PlayerController>.instance.IsInShadowRoom());
		for (int i = 0; i < 10 && MainMenuController.IsInMission(); i++)
		{
			Engine.Run(1f);
			Program.Run("key P");
		}
		Engine.Run(5f);
		Assert.True(Singleton<SafeHouseController>.instance.IsShowing());
		Click(Summary.continueButton);
		Click(Singleton<SafeHouseController>.instance.backButton);
		Engine.Run(2f);
		DriveTo(x => x.barLocationGo);
		Click(bar.hotspotHunter);
		EndTalk();
		int gold = Player.gold;
		Restart();
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);
		Assert.All(new[] { q.tutorial1Quest, q.tutorial2Quest, q.tutorial2aQuest, q.tutorial2bQuest, q.tutorial3Quest, q.tutorial3bQuest },
			x => Assert.True(Data.HasCompletedQuest(x), x.id));
		Assert.True(Data.HasFakeItem(FakeItemType.ScoutingJobsUnlock));
		Assert.Equal(gold, Player.gold);
	}

	// With the gun drawn, a click on a door in reach kicks it. (The player is set down in front of the door, on the
	// side toward the entrance, rather than walked round the walls.)
	static void Kick(DoorObject door, Vector3 entrance)
	{
		var player = Singleton<PlayerController>.instance;
		var body = player.GetComponent<CharacterController>();
		body.enabled = false;
		player.transform.position = new[] { 1.2f, -1.2f }.Select(x => door.transform.position + door.transform.forward * x).OrderBy(x => Vector3.Distance(x, entrance)).First();
		body.enabled = true;
		// The camera catches up.
		Engine.Run(3f);
		var at = Camera.main.WorldToScreenPoint(door.doorTransform.GetComponent<Collider>().bounds.center);
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.2f);
		// A second click in case the first came while the player could not act.
		for (int i = 0; i < 2; i++)
		{
			Program.Run("key Mouse0");
			Engine.Run(1f);
		}
	}

	// Each line read on, the last answer taken, until the talk ends.
	static void EndTalk()
	{
		var dialogue = Singleton<DialogueController>.instance;
		for (int i = 0; i < 20 && (dialogue.IsShowingDialogue() || DialogueController.IsShowingQuestRewards()); i++)
		{
			Engine.Run(1f);
			var answers = dialogue.GetComponentsInChildren<UnityEngine.UI.Button>().Where(x => x.name.StartsWith("optionButton(")).ToList();
			if (answers.Count > 0)
				Click(answers.Last());
			else
				Program.Run("key Space");
		}
		Assert.False(dialogue.IsShowingDialogue());
	}
}
