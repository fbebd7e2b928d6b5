using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The house a mission is played in, chosen, oriented and built by the generator from the layouts in
// the resources, a flipped one spawning its enemies on its floors; the UV clue a corpse lays; a door and a trap box
// at the house's utility spot opened; a bedroom warded against the ghast's wave, and not its next.
public class HouseTests : PlayTest
{
	[Fact]
	public void TheGeneratorBuildsALayoutFromTheResourcesAndRegistersItsRooms()
	{
		StartScoutingJob();
		var layout = Singleton<ProceduralRoomGenerator>.instance.houseLayout;
		var names = Resources.LoadAll<GameObject>("Procedural/House/Layouts/Final").Select(x => x.name + "(Clone)");
		Assert.Contains(layout.name, names);
		Assert.Same(Singleton<ProceduralRoomGenerator>.instance.transform, layout.transform.parent);
		var rooms = layout.GetComponentsInChildren<ProceduralRoom>();
		Assert.Equal(rooms.Length, Singleton<RoomController>.instance.GetRooms().Count);
		Assert.All(rooms, x => Assert.Contains(Singleton<RoomController>.instance.GetRooms(), r => r.proceduralRoom == x));
	}

	// A flipped house spawns its enemies in its rooms, not out in the yard by the van where they would meet the
	// player before the mission has begun.
	[Fact]
	public void AFlippedHouseSpawnsItsEnemiesOnItsFloors()
	{
		Random.InitState(14);
		StartScoutingJob();
		Assert.True(Singleton<ProceduralRoomGenerator>.instance.houseLayout.flipHorizontally);
		var floors = Object.FindObjectsOfType<ProceduralFloorPanel>().Select(x => x.GetComponent<Collider>().bounds).ToList();
		Assert.NotEmpty(Enemy.allEnemies);
		Assert.All(Enemy.allEnemies, e => Assert.Contains(floors, f => f.Contains(new Vector3(e.transform.position.x, f.center.y, e.transform.position.z))));
	}

	// The corpse in the house lays a blacklight trail to a clue; the dev panel's L collects that clue.
	[Fact]
	public void ACorpseLaysAUvClueThatCanBeCollected()
	{
		StartScoutingJob();
		var clues = Singleton<ClueController>.instance;
		var corpse = Object.FindObjectsOfType<Corpse>().Single();
		Assert.True(corpse.IsBlacklightClue);
		Assert.Contains(clues.GetAllBlacklightClues(), x => x.gameObject == corpse.corpseBloodUv);
		var uv = Assert.Single(clues.GetAllImportantClues(), x => x.InvestigationClueType == InvestigationClueType.UV);

		DevPanel();
		Program.Run("key L");
		Engine.Run(3f);

		Assert.Contains(uv, clues.GetCollectedClues());
	}

	// The storage box at the hallway's utility spot, reached through the entrance's inner door: a click opens the
	// door, then the box; a shelf switch loads its upgrade into the trap the player carries.
	[Fact]
	public void ATrapBoxInTheHouseIsOpenedSetAndLoadsTheTrap()
	{
		// The first layout, as authored (the generator turns the house at random; this seed keeps it).
		Random.InitState(1);
		var trap = Resources.Load<TrapStats>("Config/Items/Traps/Trap_SpectralProjector");
		var box = OpenStorageBox(trap, () => Data.UnlockSkill(SkillUpgradeConfigs.so.ghostUtilities1));
		Assert.True(box.PlayerHasCompatibleTrap());
		Assert.False(box.cantOperateGo.activeSelf);
		var upgrade = box.storageShelf1Switches.switches.First();
		Click(upgrade);
		Assert.Equal(upgrade.itemStats.myName, box.option1Text.text);
		Assert.Contains(upgrade.itemStats, box.GetSelectedItemStats());
		Assert.Same(trap, Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap).itemStats);

		// The electrical box beside it: a switch loads its upgrade too.
		Program.Run("key Escape");
		Assert.False(box.IsShowing());
		MouseOver(Object.FindObjectOfType<ElectricalBox>().gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		var electrical = Singleton<ElectricalBoxController>.instance;
		Assert.True(electrical.IsShowing());
		Assert.True(electrical.PlayerHasCompatibleTrap());
		Click(electrical.electricalBoxSwitches.switches[1]);
		Assert.Contains(electrical.electricalBoxSwitches.switchItemStats[1], electrical.GetSelectedItemStats());
	}

	// Without the Utilities1 skill the storage box shows that it cannot be operated, and a shelf switch loads nothing.
	[Fact]
	public void WithoutTheSkillTheStorageBoxLoadsNothing()
	{
		// The first layout, as authored; a trap and a toolbox carried, the skill not learned.
		Random.InitState(18);
		var box = OpenStorageBox(Resources.Load<TrapStats>("Config/Items/Traps/Trap_SpectralProjector"), null);
		Assert.True(box.cantOperateGo.activeInHierarchy);
		Click(box.storageShelf1Switches.switches.First());
		Assert.Empty(box.GetSelectedItemStats());
	}

	// A scouting job with the trap and a toolbox bought (and what prepare adds), god mode on and the house's spiderlings gone
	// so none stands in the way; the player is set down before the entrance's door, opens it, then opens the storage box.
	StorageBoxController OpenStorageBox(TrapStats trap, System.Action prepare)
	{
		StartScoutingJob(() =>
		{
			Data.BoughtItem(new StoreItemData { itemStats = trap, quantity = 1 });
			Data.BoughtItem(new StoreItemData { itemStats = ItemConfigs.so.toolboxFakeItem, quantity = 1 });
			prepare?.Invoke();
		});
		DevPanel();
		Program.Run("key C");
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);
		var door = Object.FindObjectsOfType<DoorObject>().OrderBy(x => x.transform.position.x).First();
		Singleton<PlayerController>.instance.transform.position = door.transform.position + Vector3.left * 1.2f;
		Engine.Run(0.5f);
		MouseOver(door.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		Assert.True(door.IsOpen());

		var shelf = Object.FindObjectOfType<StorageBox>();
		Singleton<PlayerController>.instance.transform.position = shelf.transform.position + Vector3.left * 1f;
		Engine.Run(0.5f);
		MouseOver(shelf.gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		var box = Singleton<StorageBoxController>.instance;
		Assert.True(box.IsShowing());
		return box;
	}

	// A warding charm taken in hand (7) and set with a click on the bedroom's closed door, the player inside: the
	// ghast comes and waits, then its wave rattles the warded door, takes the ward off it and goes passive, and the
	// player lives; once its countdown (3 minutes) has run out it charges again and kills him, the door unwarded.
	[Fact]
	public void AWardedBedroomOutlastsTheGhastsWaveButNotTheNext()
	{
		// The second layout as authored: the entrance, the hallway and the bedroom in a row to the east.
		Random.InitState(18);
		StartScoutingJob(() => Data.BoughtItem(new StoreItemData { itemStats = Resources.Load<ItemStats>("Config/Items/Artifacts/Artifact_WardingCharm"), quantity = 1 }));
		DevPanel();
		UIHost.PressGuiButton("Kill all Enemies and hazards");
		Engine.Run(1f);
		DevPanel();
		var rooms = Singleton<RoomController>.instance.GetRooms();
		var door = Assert.Single(rooms.Single(x => x.proceduralRoom.roomType == ProceduralRoomType.Bedroom).GetDoors());
		var front = rooms.Single(x => x.proceduralRoom.roomType == ProceduralRoomType.Hallway).GetDoors().Single(x => x != door);
		// Through the hallway's doors (each opened with a click) into the bedroom; its door shut behind.
		WalkTo(front.transform.position + new Vector3(-1.2f, 0f, 0.3f), 0.3f);
		MouseOver(front.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Walk(KeyCode.D, 1f);
		MouseOver(door.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Walk(KeyCode.D, 0.25f);
		MouseOver(door.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Engine.Run(1f);
		Assert.False(door.IsOpen());

		Program.Run("key Alpha7");
		Engine.Run(1f);
		MouseOver(door.doorTransform.gameObject);
		Program.Run("key Mouse0");
		Engine.Run(11f);
		Assert.True(door.IsProtectedFromAttacks());

		Engine.Run(240f);
		var ghast = Object.FindObjectOfType<GhastEnemy>();
		Assert.NotNull(ghast);
		Assert.True(ghast.IsInPassiveMove);
		Assert.False(door.IsProtectedFromAttacks());
		var player = Singleton<PlayerController>.instance;
		Assert.True(player.IsAlive());

		Engine.Run(190f);
		Assert.False(ghast.IsInPassiveMove);
		Assert.False(player.IsAlive());
	}
}
