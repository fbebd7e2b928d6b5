using System.Linq;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using UnityStandIn;
using Xunit;

// Quests as the NPCs' dialogue runs them (begin, can complete, complete, give rewards), the check
// after a purchase, and what each objective type asks of the player.
public class QuestTests : PlayTest
{
	static void Run(ActionTask action)
	{
		action.ExecuteAction(Singleton<QuestController>.instance, null);
		Engine.Run(4f);
	}

	static bool CanComplete(QuestStats quest)
	{
		return new DialogueCanCompleteQuest { questStats = quest }.CheckCondition(Singleton<QuestController>.instance);
	}

	static void Buy(string itemName)
	{
		var storeItem = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.name == itemName);
		Data.BoughtItem(storeItem);
	}

	[Fact]
	public void AQuestIsBegunMetCompletedAndRewarded()
	{
		StartGame();
		NewGame();
		var quest = QuestConfigs.so.parabolicQuest5;

		Run(new DialogueBeginQuest { questStats = quest });
		Assert.True(Data.IsQuestInProgress(quest));
		Assert.False(CanComplete(quest));

		Data.AddGoldToPlayer(1000);
		Buy("Gadget_Parabolic");
		Assert.True(CanComplete(quest));
		int gold = Player.gold;
		int experience = Player.totalExperienceEarnt;

		Run(new DialogueCompleteQuest { questStats = quest });
		Run(new DialogueGiveItemRewardFromQuest { questStats = quest });

		Assert.True(Data.HasCompletedQuest(quest));
		Assert.False(Data.IsQuestInProgress(quest));
		Assert.Equal(gold + quest.questReward.gold, Player.gold);
		Assert.Equal(experience + quest.questReward.experience, Player.totalExperienceEarnt);
	}

	// A ghoul that dies while Noah wants its fangs may drop one (the quest's chance), which goes into the journal.
	[Fact]
	public void AGhoulKilledWhileNoahWantsFangsDropsOneIntoTheJournal()
	{
		// A seed whose ghoul drops its fang (the quest gives it an even chance).
		UnityEngine.Random.InitState(1);
		StartJob(JobSelectionMissionType.Infested, FakeItemType.InfestationJobsUnlock, null,
			() => Run(new DialogueBeginQuest { questStats = QuestConfigs.so.ghoulPartsQuest4 }));
		var fang = QuestConfigs.so.ghoulPartsQuest4.objectives[0].requiredCluesFromEnemy[0].clueStats;
		Assert.Contains(Enemy.allEnemies, x => x.enemyStats is MinionEnemyStats m && m.minionType == EnemyMinionType.Ghoul);

		DevPanel();
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);

		var journal = Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController;
		Assert.Contains(journal.GetJournalItems(), x => x.clueMono.ClueStats == fang);
	}

	// Rewards are given once only, and an item reward goes to the player through the store's path.
	[Fact]
	public void RewardsAreGivenOnce()
	{
		StartGame();
		NewGame();
		var quest = QuestConfigs.so.fetchQuest2;
		Run(new DialogueBeginQuest { questStats = quest });
		Run(new DialogueCompleteQuest { questStats = quest });

		Assert.True(Data.GivePlayerQuestRewards(quest));
		int gold = Player.gold;
		Assert.False(Data.GivePlayerQuestRewards(quest));

		Assert.Equal(gold, Player.gold);
		var unlock = (FakeItemStats)quest.questReward.items[0];
		Assert.True(Data.HasFakeItem(unlock.fakeItemType));
		Assert.Equal(1, Player.fakeItemTypes.Count(x => x == unlock.fakeItemType));
	}

	// Each objective type the code checks, met by what a player would bring.
	[Theory]
	[InlineData("fetch_2")]
	[InlineData("shadow_page_3")]
	[InlineData("ghoul_parts_4")]
	[InlineData("clear_house_6")]
	public void AnObjectiveIsMetOnlyByWhatItAsksFor(string questId)
	{
		StartGame();
		NewGame();
		var quest = QuestConfigs.so.quests.First(x => x.id == questId);
		var objective = quest.objectives[0];
		Run(new DialogueBeginQuest { questStats = quest });
		Assert.False(CanComplete(quest));

		switch (objective.questObjectiveType)
		{
			case QuestObjectiveType.ListOfClues:
				Player.journalItems.Add(new JournalItemData { clueStats = objective.requiredClues[0], quantity = 1 });
				break;
			case QuestObjectiveType.ListOfItems:
				Data.BoughtItem(new StoreItemData { itemStats = objective.requiredItems[0], quantity = 1 });
				break;
			case QuestObjectiveType.CluesFromEnemy:
				var needed = objective.requiredCluesFromEnemy[0];
				for (int i = 1; i <= needed.requiredAmount; i++)
				{
					Assert.False(CanComplete(quest));
					Player.journalItems.Add(new JournalItemData { clueStats = needed.clueStats, quantity = 1 });
				}
				break;
			case QuestObjectiveType.ClearHuntingHouse:
				Data.DidClearHuntingHouseOfMinorThreats();
				break;
		}

		Assert.True(CanComplete(quest));
	}

	// Completing a quest takes from the player what it asked for.
	[Fact]
	public void CompletingAQuestTakesTheCluesItAskedFor()
	{
		StartGame();
		NewGame();
		var quest = QuestConfigs.so.ghoulPartsQuest4;
		var fang = quest.objectives[0].requiredCluesFromEnemy[0];
		for (int i = 0; i <= fang.requiredAmount; i++)
			Player.journalItems.Add(new JournalItemData { clueStats = fang.clueStats, quantity = 1 });
		Run(new DialogueBeginQuest { questStats = quest });

		Run(new DialogueCompleteQuest { questStats = quest });

		Assert.Equal(1, Player.journalItems.Count(x => x.clueStats == fang.clueStats));
	}
}
