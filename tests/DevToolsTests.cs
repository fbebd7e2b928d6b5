using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The developer tools as the editor runs them: the cheat panels without a cheat save, and the
// developer scenes played on their own.
public class DevToolsTests : PlayTest
{
	// The editor start: the menu's F9 panel, then in a mission the dev panel's loadout and dot crosshair.
	[Fact]
	public void InTheEditorF9OpensTheCheatPanelsAndALoadoutEquipsItsWeapons()
	{
		Engine.IsEditor = true;
		StartGame();
		// The quick menu's buttons show with its screen, not on the title screen.
		Assert.False(Menu.quickMenuController.journalMenuButton.gameObject.activeInHierarchy);
		NewGame();
		Assert.True(Menu.quickMenuController.journalMenuButton.gameObject.activeInHierarchy);
		Assert.False(Player.cheatModeEnabled);
		Program.Run("key F9");
		UIHost.PressGuiButton("Load Empty Job");
		Engine.Run(15f);
		Assert.True(MainMenuController.IsInMission());

		var dev = Singleton<UIController>.instance.GetPanel<DevUIPanel>();
		Assert.False(dev.IsShowingDevUI());
		DevPanel();
		Assert.True(dev.IsShowingDevUI());
		UIHost.PressGuiButton("Loadout: Smg and revolver");
		Engine.Run(0.5f);
		var items = Singleton<ItemDatabase>.instance.GetAllPlayerItems().Select(x => x.itemStats.id).ToList();
		Assert.Contains("gun_smg", items);
		Assert.Contains("gun_revolver", items);
		Program.Run("key Alpha1");
		Engine.Run(1f);
		Assert.Equal("gun_smg", Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.id);

		var dot = dev.transform.Find("DotIcon (debug)").gameObject;
		Assert.False(dot.activeSelf);
		UIHost.PressGuiButton("Replace Crosshair with dot");
		Engine.Run(0.2f);
		Assert.True(dot.activeSelf);
		UIHost.PressGuiButton("Put Crosshair back to normal");
		Engine.Run(0.2f);
		Assert.False(dot.activeSelf);
	}

	// "Prototype": the wheel cycles the guns; a middle click kills an enemy, which is back a second later.
	[Fact]
	public void ThePrototypeTestBedCyclesGunsAndRespawnsAKilledEnemy()
	{
		Engine.IsEditor = true;
		StartGame("Prototype");
		Engine.Run(2f);
		Program.Run("key Alpha1");
		Engine.Run(1f);
		Engine.Scroll(1f);
		Engine.Run(0.5f);
		Assert.Equal("Current gun: Gun_Smg", Singleton<UIController>.instance.GetPanel<GameUIPanel>().GetComponentsInChildren<UnityEngine.UI.Text>().First(x => x.name == "PlayerMessage").text);
		Assert.Equal("gun_smg", Singleton<PlayerController>.instance.GetInventory().GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.id);

		var spiderling = Object.FindObjectsOfType<Enemy>().First(x => x.name.StartsWith("Spiderling"));
		var at = Camera.main.WorldToScreenPoint(spiderling.transform.position + Vector3.up * 0.3f);
		Engine.SetMousePosition(at.x, at.y);
		Engine.PressMouseButton(2);
		Engine.Run(0.5f);
		Assert.True(spiderling == null || !spiderling.IsAlive());
		Engine.Run(1f);
		Assert.Contains(Object.FindObjectsOfType<Enemy>(), x => x.name.StartsWith("Spiderling") && x != spiderling && x.IsAlive());
	}

	// "RoomBuilder": the room under the test theme takes the theme's walls and floor, its south and east
	// walls hidden to look in, and its furniture may hold clues.
	[Fact]
	public void TheRoomBuilderPreviewsItsRoomWithTheTestTheme()
	{
		Engine.IsEditor = true;
		StartGame("RoomBuilder");
		var room = Object.FindObjectOfType<RoomBuilderTestTheme>().GetComponentInChildren<ProceduralRoom>();
		var walls = room.GetComponentsInChildren<ProceduralWall>(true).ToDictionary(x => x.direction);
		Assert.NotNull(walls[CardinalDirection.North].transform.Find("wall_wood(Clone)"));
		Assert.NotNull(walls[CardinalDirection.West].transform.Find("wall_wood_doorway(Clone)"));
		Assert.NotNull(walls[CardinalDirection.East].transform.Find("wall_brick(Clone)"));
		Assert.True(walls[CardinalDirection.North].transform.Find("wall_wood(Clone)").gameObject.activeSelf);
		Assert.False(walls[CardinalDirection.South].isShowing);
		Assert.False(walls[CardinalDirection.East].transform.Find("wall_brick(Clone)").gameObject.activeSelf);
		Assert.All(room.GetComponentsInChildren<ProceduralFloorPanel>(), x => Assert.Equal("floor_wood", x.GetComponentInChildren<Renderer>().material.name));
		Assert.NotNull(room.transform.Find("furniture/cabinet").GetComponent<ClueMono>());
	}

	// "ArtDirection": the art-direction keys act on the objects ArtDir names.
	[Fact]
	public void TheArtDirectionKeysActOnTheirObjects()
	{
		Engine.IsEditor = true;
		StartGame("ArtDirection");
		Engine.Run(1f);
		var art = Object.FindObjectOfType<ArtDir>();
		Program.Run("key F2");
		Assert.False(art.objSwitch[0].activeSelf);
		Assert.True(art.objSwitch[1].activeSelf);
		Program.Run("key P");
		Assert.StartsWith("4:5", art.jammerCountdown.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Program.Run("key F6");
		Assert.True(art.maggots.activeSelf);
		Assert.True(Camera.main.GetComponent<TOZ.ImageEffects.TOZ_ThermalVisionV3>().enabled);
		Program.Run("key RightBracket");
		Assert.Equal(art.teleporters[0].transform.position, art.player.transform.position);
		Assert.Equal(0, Engine.ErrorCount);
	}

	// "Prototype_chai": the toys' mouse triggers and keys act on their objects.
	[Fact]
	public void TheHackAndPrototypeToysActInPrototypeChai()
	{
		Engine.IsEditor = true;
		StartGame("Prototype_chai");
		Engine.Run(2f);
		var door = Object.FindObjectOfType<KsHighlightDoor>().gameObject;
		var at = Camera.main.WorldToScreenPoint(door.transform.position + Vector3.up);
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.1f);
		Assert.Equal(LayerMask.NameToLayer(Layers.Highlight), door.layer);
		var radar = Object.FindObjectOfType<KsRadarDetectorGhast>();
		at = Camera.main.WorldToScreenPoint(radar.cabinet.transform.position + Vector3.up);
		Engine.SetMousePosition(at.x, at.y);
		Program.Run("key Mouse0");
		Engine.Run(2f);
		Assert.True(radar.ghast.activeSelf);

		var battle = Object.FindObjectOfType<WraithBattle>();
		Program.Run("key V");
		Assert.False(battle.shatterObj.activeSelf);
		Assert.True(battle.wallWraith.activeSelf);
		Assert.Equal(0, Engine.ErrorCount);
	}
}
