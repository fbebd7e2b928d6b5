using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J13: the tutorials after the first mission: the second tutorial's checklist across the bar, the dealer, the
// safehouse and back to Banjo, the combat job from the board with its checklist, and Banjo closing the tutorials
// with their quests and the scouting unlock in the save.
public class TutorialTests : PlayTest
{
	static QuestConfigs q { get { return QuestConfigs.so; } }
	static TutorialChecklistController Checklist { get { return Singleton<TutorialChecklistController>.instance; } }

	[Fact]
	public void AfterTheFirstMissionTheTutorialsLeadToTheirEndAndTheSaveKeepsTheirRewards()
	{
		StartGame();
		NewGame("Rookie", false);
		Engine.HoldKey(KeyCode.Escape);
		Engine.Run(2f);
		Engine.ReleaseKey(KeyCode.Escape);
		Engine.Run(15f);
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

		// The house's end (the shadow room) is not built: back at the van, the menu's dev button gives the quest's objective.
		Retreat();
		Click(Summary.continueButton);
		Program.Run("key F9");
		UIHost.PressGuiButton("Complete current quest");
		Engine.Run(1f);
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
