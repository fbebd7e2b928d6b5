using System.Linq;
using NodeCanvas.DialogueTrees;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The conversations as a player has them: an NPC clicked, lines read on with Space, answers clicked;
// the game's dialogue and quest tasks the trees run begin, complete and pay quests and sell unlocks.
public class ConversationTests : PlayTest
{
	static DialogueController Dialogue { get { return Singleton<DialogueController>.instance; } }

	// Clicks the NPC and reads on until they ask something (answers or a popup) or the talk ends.
	static void Talk(Component npc, DialogueTreeController talk)
	{
		Click(npc);
		ReadOn(talk);
	}

	static void Reply(string answer, DialogueTreeController talk)
	{
		Answer(answer);
		ReadOn(talk);
	}

	static void ReadOn(DialogueTreeController talk)
	{
		for (int i = 0; i < 100 && talk.isRunning && !Dialogue.optionsGroup.gameObject.activeSelf && !Menu.popupController.IsShowing(); i++)
		{
			Engine.PressKey(KeyCode.Space);
			Engine.Run(0.3f);
		}
	}

	[Fact]
	public void TheQuestGiverGivesAQuestAndPaysForWhatItAsksOnceBrought()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.barLocationGo);
		var bar = Singleton<BarController>.instance;
		var quest = QuestConfigs.so.fetchQuest2;

		Talk(bar.hotspotResearcher, bar.questGiverDialogue);
		Reply("I'm in", bar.questGiverDialogue);
		Assert.True(Data.IsQuestInProgress(quest));
		Assert.Equal("NEW QUEST!", Menu.popupController.questPopupController.titleText.text);
		Engine.Run(10f);

		// Without the idol she only names what she still needs.
		Talk(bar.hotspotResearcher, bar.questGiverDialogue);
		Assert.Contains("[quest objective: Bring the strange idol to Zoe]", Dialogue.actorSpeech.text);
		ReadOn(bar.questGiverDialogue);
		Assert.True(Data.IsQuestInProgress(quest));

		var idol = quest.objectives[0].requiredClues[0];
		Player.journalItems.Add(new JournalItemData { clueStats = idol, clueRarity = ClueRarity.Common, quantity = 1 });
		int gold = Player.gold;
		int experience = Player.totalExperienceEarnt;
		HandTheIdolToZoe(bar);

		Assert.True(Data.HasCompletedQuest(quest));
		Assert.DoesNotContain(Player.journalItems, x => x.clueStats == idol);
		Assert.Equal(gold + quest.questReward.gold, Player.gold);
		Assert.Equal(experience + quest.questReward.experience, Player.totalExperienceEarnt);
		Assert.True(Data.HasFakeItem(FakeItemType.InfestationJobsUnlock));
		Assert.False(bar.questGiverDialogue.isRunning);
	}

	// The idol lies in the bedroom of a scouting house: the player opens the doors on the way, picks it up, drives
	// home and hands it to Zoe.
	[Fact]
	public void TheStrangeIdolFoundInAScoutingHouseIsHandedToZoe()
	{
		// The second layout, as authored.
		Random.InitState(18);
		StartScoutingJob(() => Singleton<QuestController>.instance.BeginQuest(QuestConfigs.so.fetchQuest2));
		var quest = QuestConfigs.so.fetchQuest2;
		var idol = quest.objectives[0].requiredClues[0];
		KillAll();
		var doors = Object.FindObjectsOfType<DoorObject>().Where(x => x.transform.position.z < 1f).OrderBy(x => x.transform.position.x).ToList();
		var item = Object.FindObjectsOfType<ClueMono>().Single(x => x.IsLevelItem() && x.ClueStats == idol);
		// Through the doors along the house (past each leaf, swung into the room beyond), then up past the corpse to the
		// idol, and back the same way.
		var bedroom = new Vector3(doors.Last().transform.position.x + 2f, 0f, item.transform.position.z);
		foreach (var door in doors)
		{
			ClickOn(door.doorTransform.gameObject, door.transform.position + Vector3.left * 1.2f);
			Step(door.transform.position + Vector3.right * 2f);
		}
		Step(bedroom);
		ClickOn(item.gameObject, item.transform.position + Vector3.left);
		Engine.Run(2f);
		Assert.False(item.gameObject.activeSelf);
		KillAll();
		Step(bedroom);
		foreach (var door in doors.AsEnumerable().Reverse())
		{
			Step(door.transform.position + Vector3.right * 2f);
			Step(door.transform.position + Vector3.left * 1.2f);
		}
		Retreat();
		Click(Summary.continueButton);
		Engine.Run(5f);
		Assert.Contains(Player.journalItems, x => x.clueStats == idol);

		DriveTo(x => x.barLocationGo);
		var bar = Singleton<BarController>.instance;
		int gold = Player.gold;
		HandTheIdolToZoe(bar);
		Assert.True(Data.HasCompletedQuest(quest));
		Assert.Equal(gold + quest.questReward.gold, Player.gold);
	}

	// Zoe asks for the idol at the game's prompt; the player hands it over and reads on.
	static void HandTheIdolToZoe(BarController bar)
	{
		Talk(bar.hotspotResearcher, bar.questGiverDialogue);
		Assert.Contains("Strange Idol", PopupText());
		Reply("Yes", bar.questGiverDialogue);
		Engine.Run(5f);
		ReadOn(bar.questGiverDialogue);
	}

	// God mode, and the house's enemies gone, so none stands in the way.
	static void KillAll()
	{
		DevPanel();
		Program.Run("key C");
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		DevPanel();
	}

	// Walks to a spot closely enough to pass through a doorway from there.
	static void Step(Vector3 to)
	{
		WalkTo(to, 0.15f, 0.1f);
	}

	// Walks up to the spot, puts the mouse on the object once the following camera has caught up, and clicks.
	static void ClickOn(GameObject go, Vector3 from)
	{
		Step(from);
		MouseOver(go);
		Program.Run("key Mouse0");
		Engine.Run(1f);
	}

	[Fact]
	public void TheShopkeeperSellsHisUnlockForItsPriceOnly()
	{
		StartGame();
		NewGame();
		var store = Singleton<BlackMarketController>.instance;
		var unlock = BlackMarketStoreItemConfigs.so.fakeItems.First(x => ((FakeItemStats)x.itemStats).fakeItemType == FakeItemType.BlackmarketStoreUnlock1);
		Data.AddGoldToPlayer(unlock.cost - 1 - Player.gold);

		// He greets a first visit on his own, offers his quest, then the unlock; short of its price he refuses.
		DriveTo(x => x.blackMarketLocationGo);
		ReadOn(store.shopKeeperDialogue);
		Reply("Not now", store.shopKeeperDialogue);
		Reply("Buy it ($" + unlock.cost + ")", store.shopKeeperDialogue);
		Assert.False(Data.HasFakeItem(FakeItemType.BlackmarketStoreUnlock1));
		Assert.Equal(unlock.cost - 1, Player.gold);

		Data.AddGoldToPlayer(1);
		Talk(store.transform.Find("Screen/Hotspots/Shopkeeper"), store.shopKeeperDialogue);
		Reply("Not now", store.shopKeeperDialogue);
		Reply("Buy it ($" + unlock.cost + ")", store.shopKeeperDialogue);
		Assert.True(Data.HasFakeItem(FakeItemType.BlackmarketStoreUnlock1));
		Assert.Equal(0, Player.gold);
	}

	[Fact]
	public void BanjoAtTheVanTalksInTheFirstMissionAndHandsBackControlAndTheNextPage()
	{
		StartGame();
		NewGameIntoTheFirstMission();
		Walk(KeyCode.W, 0.5f);
		Engine.Run(3f);
		var checklist = Singleton<TutorialChecklistController>.instance;
		Assert.Equal("Meet Banjo", checklist.titleText.text);

		var banjo = GameObject.Find("Banjo").GetComponentInChildren<TutorialDialogueTrigger>().dialogue;
		var player = Singleton<PlayerController>.instance;
		WalkTo(GameObject.Find("Banjo").transform.position, 1f);
		Assert.True(banjo.isRunning);
		Assert.False(player.CanControl());
		ReadOn(banjo);
		Engine.Run(1f);
		Assert.True(player.CanControl() && player.CanToggleMenus() && !player.IsShowingUiWindow());
		Assert.Equal("Investigate the house", checklist.titleText.text);
	}
}
