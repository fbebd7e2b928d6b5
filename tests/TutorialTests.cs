using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The tutorials after the first mission: the second tutorial's checklist across the bar, the dealer, the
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
		// The combat job's house: the first layout as authored (not turned or flipped), its plain door reached from the
		// entrance, the creaking door behind it.
		Random.InitState(5);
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
		// player into the shadow room. The player walks in through the entrance's open side.
		var entrance = Object.FindObjectsOfType<ProceduralRoom>().Single(x => x.roomType == ProceduralRoomType.Entrance).transform;
		var doors = Object.FindObjectsOfType<DoorObject>().OrderBy(x => Vector3.Distance(x.transform.position, Middle(entrance))).ToList();
		var creaking = doors.Single(x => x.IsCreakingDoor());
		var plain = doors.First(x => x != creaking);
		WalkIn(entrance);
		Kick(plain, entrance);
		Engine.Run(3f);
		Assert.Equal("The house", Checklist.titleText.text);
		// It swung open away from the player.
		var player = Singleton<PlayerController>.instance.transform.position;
		Assert.True(Vector3.Dot(plain.doorTransform.GetComponent<Collider>().bounds.center - plain.transform.position, player - plain.transform.position) < 0f);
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

	// The first mission's second clue, in the house with a kitchen: the EMF reader taken from the van's trunk and in hand, the
	// player walks in and clicks the clue's box (the entrance's cabinet stood on it, and the click took the cabinet).
	[Fact]
	public void TheFirstMissionsSecondClueIsCollectedInTheHouseWithAKitchen()
	{
		Random.InitState(1);
		StartGame();
		NewGameIntoTheFirstMission();
		Assert.NotNull(GameObject.Find("Kitchen"));
		WalkTo(Singleton<TrunkInventoryController>.instance.transform.position + Vector3.right * 1.5f, 0.3f);
		Program.Run("key I");
		Engine.Run(1f);
		Program.Run("drag UI/Main/TrunkInventory/Sections/Misc/Slot0/InventorySlotItem(Clone) UI/Main/PlayerInventory/ItemSlots/Emf");
		Program.Run("key I");
		Program.Run("key Alpha3");
		WalkTo(new Vector3(2.5f, 0f, 4f), 0.3f);
		var box = GameObject.Find("TutorialClueBox2");
		MouseOver(box);
		Program.Run("key Mouse0");
		Engine.Run(3f);
		Assert.True(box.GetComponent<ClueMono>().collected);
	}

	// From the yard into the entrance through a doorway of its open side (its doorways without a door on the outside
	// of the house): round the house at a distance, along the sides of the box holding its rooms, to before it.
	static void WalkIn(Transform entrance)
	{
		var player = Singleton<PlayerController>.instance.transform;
		var box = Object.FindObjectsOfType<RoomInfo>().Select(x => x.GetComponent<Collider>().bounds).Aggregate((a, b) => { a.Encapsulate(b); return a; });
		var doorway = entrance.GetComponentsInChildren<ProceduralWall>().Where(x => x.wallType == WallSectionType.wall_doorway && x.GetComponentInChildren<DoorObject>() == null)
			.Select(x => x.transform.position).First(x => new[] { x.x - box.min.x, x.x - box.max.x, x.z - box.min.z, x.z - box.max.z }.Min(Mathf.Abs) < 0.1f);
		var outward = doorway - Middle(entrance);
		outward = Mathf.Abs(outward.x) > Mathf.Abs(outward.z) ? new Vector3(Mathf.Sign(outward.x), 0f, 0f) : new Vector3(0f, 0f, Mathf.Sign(outward.z));
		box.Expand(new Vector3(4f, 0f, 4f));
		var corners = new[] { new Vector3(box.min.x, 0f, box.min.z), new Vector3(box.min.x, 0f, box.max.z), new Vector3(box.max.x, 0f, box.max.z), new Vector3(box.max.x, 0f, box.min.z) };
		int at = System.Array.IndexOf(corners, corners.OrderBy(x => Vector3.Distance(x, player.position)).First());
		int to = System.Array.IndexOf(corners, corners.OrderBy(x => Vector3.Distance(x, doorway + outward * 2f)).First());
		WalkTo(corners[at], 0.5f);
		// The shorter way round.
		int way = (to - at + 4) % 4 <= 2 ? 1 : 3;
		for (; at != to; at = (at + way) % 4)
			WalkTo(corners[(at + way) % 4], 0.5f);
		WalkTo(doorway + outward * 2f, 0.3f);
		WalkTo(doorway - outward * 1.5f, 0.5f);
	}

	// The middle of the room's floor.
	static Vector3 Middle(Transform room)
	{
		var middle = room.GetComponentInChildren<RoomInfo>().GetComponent<Collider>().bounds.center;
		middle.y = 0f;
		return middle;
	}

	// With the gun drawn, a click on a door in reach kicks it: the player steps up to it, on the side toward the
	// entrance, and puts the mouse on its leaf.
	static void Kick(DoorObject door, Transform entrance)
	{
		var spot = new[] { 1.2f, -1.2f }.Select(x => door.transform.position + door.transform.forward * x).OrderBy(x => Vector3.Distance(x, Middle(entrance))).First();
		// Lined up with the doorway first (a doorway leaves little room at its sides), then straight up to it.
		var player = Singleton<PlayerController>.instance.transform;
		WalkTo(player.position + door.transform.right * Vector3.Dot(spot - player.position, door.transform.right), 0.2f, 0.1f);
		WalkTo(spot, 0.3f, 0.1f);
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
