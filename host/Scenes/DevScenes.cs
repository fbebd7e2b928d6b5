// The developer scenes the code names, and the scene the editor start plays on its own:
// "Prototype" (the mission scene with the enemy and gun test bed: TestBedEnemySpawner with a live spiderling and
// ghoul under it, TestBedGunSwitcher, RpgBalanceTester), "RoomBuilder" (a room under a RoomBuilderTestTheme
// and its theme), "ArtDirection" and "Prototype_chai" (DevArtScene: the art-direction testers; the hack and
// prototype scripts). The weapon loadouts of the dev panel are GameSettings values a mission reads.
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class DevScenes
{
	public static void Register(string openScene)
	{
		Engine.RegisterScene("Prototype", Prototype);
		Engine.RegisterScene("RoomBuilder", RoomBuilder);
		Engine.RegisterScene("Prototype_chai", DevArtScene.Prototypes);
		Engine.RegisterScene("ArtDirection", DevArtScene.ArtDirection);
		// A mission scene started on its own makes its GameDataController from this prefab.
		Engine.RegisterResource("Prefabs/Singletons/GameDataController",
			Engine.CreatePrefab("GameDataController", go => go.AddComponent<GameDataController>()));
		// Played on its own, the open scene holds the controllers the Start scene holds for the others.
		var build = openScene == null || openScene == "Start" ? null : Engine.SceneBuilder(openScene);
		if (build != null)
			Engine.RegisterScene(openScene, () =>
			{
				StartScene.BuildControllers(typeof(GameDataController));
				build();
			});
	}

	static InventoryItemConfig Item(string path, int quantity = 1)
	{
		return new InventoryItemConfig { ItemStats = Resources.Load<ItemStats>("Config/Items/" + path), Quantity = quantity };
	}

	// The dev panel's weapon loadouts: the player's items, then the trunk's.
	public static void Loadouts(GameSettings s)
	{
		if (s.Hack_WeaponsLoadouts != null && s.Hack_WeaponsLoadouts.Count > 0)
			return;
		s.Hack_WeaponsLoadouts = new List<Hack_WeaponsLoadout>
		{
			new Hack_WeaponsLoadout { loadoutName = "Shotgun and pistol",
				playerItems = new List<InventoryItemConfig> { Item("Guns/Gun_Shotgun"), Item("Guns/Bullets/Bullet_ShotgunCopper", 24),
					Item("Guns/Gun_Pistol"), Item("Guns/Bullets/Bullet_PistolCopper", 36), Item("Medical/Medkit_Basic", 2) },
				trunkItems = new List<InventoryItemConfig> { Item("Gadgets/Gadget_Emf") } },
			new Hack_WeaponsLoadout { loadoutName = "Smg and revolver",
				playerItems = new List<InventoryItemConfig> { Item("Guns/Gun_Smg"), Item("Guns/Bullets/Bullet_SmgCopper", 60),
					Item("Guns/Gun_Revolver"), Item("Guns/Bullets/Bullet_RevolverCopper", 18), Item("ExtraGear/ExtraGear_Grenade", 3) },
				trunkItems = new List<InventoryItemConfig> { Item("Gadgets/Gadget_Thermal") } },
		};
	}

	// The mission scene as the developer scenes hold it: no drive-in, difficulty window, ghast, clues or
	// spawned enemies; the player starts with a gun and a sidearm, the trunk holds the other two and ammo; the
	// level's rooms are laid out in the scene (not generated): the first house layout under the level, and a room
	// area around the player.
	public static void TestMission()
	{
		MissionScene.Build();
		Object.Instantiate(Resources.Load<GameObject>("Procedural/House/Layouts/Final/house_layout_single_1"),
			GameObject.FindGameObjectWithTag(Tags.Level).transform);
		var game = Object.FindObjectOfType<GameController>();
		game.DisableDrivingIntoMission = true;
		game.DisableDifficultySelection = true;
		game.DisableGhast = true;
		game.DisableClues = true;
		game.DisableEnemies = true;
		var items = Object.FindObjectOfType<ItemDatabase>();
		Kit.Set(items, "playerStartItems", new List<InventoryItemConfig> { Item("Guns/Gun_Shotgun"), Item("Guns/Gun_Pistol") });
		Kit.Set(items, "trunkStartItems", new List<InventoryItemConfig> { Item("Guns/Gun_Smg"), Item("Guns/Gun_Revolver"),
			Item("Guns/Bullets/Bullet_ShotgunCopper", 60), Item("Guns/Bullets/Bullet_SmgCopper", 60) });

		var room = Kit.Add<RoomInfo>(new GameObject("Rooms").AddComponent<RoomControllerHelper>().transform, "TestRoom");
		room.CanSpawnEnemies = true;
		room.gameObject.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
		var area = room.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.center = MissionPlayer.Start + new Vector3(2f, 1f, 0f);
		area.size = new Vector3(12f, 2f, 12f);
	}

	// The enemy and gun test bed: the enemies stand by the player.
	static void Prototype()
	{
		TestMission();
		var testBed = new GameObject("TestBed");
		testBed.AddComponent<TestBedGunSwitcher>();
		var balance = testBed.AddComponent<RpgBalanceTester>();
		balance.playerHealth = 100f;
		balance.playerStability = 100f;
		balance.missionType = MissionType.Scouting;

		var player = Object.FindObjectOfType<PlayerController>().transform.position;
		var enemies = new GameObject("Enemies");
		enemies.SetActive(false);
		Enemy(enemies.transform, "Spiderling", player + new Vector3(3f, 0f, 2f));
		Enemy(enemies.transform, "Ghoul", player + new Vector3(3f, 0f, -2f));
		enemies.AddComponent<TestBedEnemySpawner>();
		enemies.SetActive(true);
	}

	static void Enemy(Transform parent, string name, Vector3 position)
	{
		var go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/" + name), position, Quaternion.identity, parent);
		go.name = name;
	}

	// A bedroom (floor panels, a wall to the north, a doorway to the west, the outer walls south and east,
	// a cabinet that may hold a clue, its roominfo area) under a RoomBuilderTestTheme holding a theme: a
	// structure theme (walls, doorway, pillar, a door and a wooden floor) and an exterior one, south of the
	// test mission's house.
	static void RoomBuilder()
	{
		TestMission();
		var builder = new GameObject("RoomBuilder").AddComponent<RoomBuilderTestTheme>();
		builder.transform.position = new Vector3(0f, 0f, -14f);
		builder.testTheme = Theme();
		var go = Kit.Path(builder.transform, "Bedroom");
		var room = go.AddComponent<ProceduralRoom>();
		room.roomType = ProceduralRoomType.Bedroom;
		room.canMoveOneUnitUpDirections = new List<CardinalDirection>();
		for (int i = 0; i < 2; i++)
			for (int j = 0; j < 2; j++)
			{
				var panel = Kit.Path(go.transform, "floor_panels/floor_" + i + "_" + j);
				panel.layer = LayerMask.NameToLayer(Layers.Floor);
				panel.transform.localPosition = new Vector3(i * MissionHouse.Panel, 0f, j * MissionHouse.Panel);
				panel.AddComponent<ProceduralFloorPanel>();
				panel.AddComponent<BoxCollider>().size = new Vector3(MissionHouse.Panel, 0.2f, MissionHouse.Panel);
				Kit.Path(panel.transform, "floor5_lrg").AddComponent<MeshRenderer>();
			}
		Wall(go.transform, CardinalDirection.North, new Vector3(1.75f, 0f, 5.25f), WallSectionType.wall);
		Wall(go.transform, CardinalDirection.West, new Vector3(-1.75f, 0f, 1.75f), WallSectionType.wall_doorway);
		Wall(go.transform, CardinalDirection.South, new Vector3(1.75f, 0f, -1.75f), WallSectionType.wall_exterior);
		Wall(go.transform, CardinalDirection.East, new Vector3(5.25f, 0f, 1.75f), WallSectionType.wall_exterior);
		var cabinet = Kit.Path(go.transform, "furniture/cabinet");
		cabinet.transform.localPosition = new Vector3(0f, 0f, 4.7f);
		cabinet.AddComponent<BoxCollider>().size = new Vector3(1f, 1.2f, 0.5f);
		cabinet.AddComponent<PotentialClue>();
		var info = Kit.Path(go.transform, "roominfo");
		info.AddComponent<BoxCollider>().size = new Vector3(7f, 3f, 7f);
		info.transform.localPosition = new Vector3(1.75f, 1.5f, 1.75f);
	}

	static void Wall(Transform room, CardinalDirection direction, Vector3 position, WallSectionType type)
	{
		var go = Kit.Path(room, direction.ToString().ToLower() + "_walls/wall_0");
		go.transform.localPosition = position;
		var wall = go.AddComponent<ProceduralWall>();
		wall.direction = direction;
		wall.wallType = type;
		wall.RemoveWallConditions = new List<ProceduralRemoveWallCondition>();
		wall.windowLinkedFurniture = new List<ProceduralFurniture>();
		// The greybox the theme's wall replaces.
		Kit.Path(go.transform, "greybox").AddComponent<ProceduralDestroyMarker>();
	}

	static ProceduralLevelStats Theme()
	{
		var structure = Kit.Asset<ProceduralStructureStats>("structure_wood");
		structure.wall = Part("wall_wood");
		structure.wallDoorway = Part("wall_wood_doorway");
		structure.pillar = Part("pillar_wood");
		structure.doors = new List<GameObject> { Part("door_wood") };
		structure.windows = new List<GameObject>();
		var floor = Kit.Asset<ProceduralFloorStats>("floor_wood");
		floor.material = Kit.Asset<Material>("floor_wood");
		floor.surfaceInfo = Kit.Asset<SurfaceInfoStats>("surface_wood");
		structure.floorStats = new List<ProceduralFloorStats> { floor };
		var exterior = Kit.Asset<ProceduralExteriorStats>("exterior_brick");
		exterior.wall = Part("wall_brick");
		exterior.pillar = Part("pillar_brick");
		exterior.doors = new List<GameObject> { Part("door_wood") };
		exterior.windows = new List<GameObject>();
		var theme = Kit.Asset<ProceduralLevelStats>("theme_test");
		theme.structureThemes = new List<ProceduralStructureStats> { structure };
		theme.exteriorThemes = new List<ProceduralExteriorStats> { exterior };
		var kitchen = Kit.Asset<ProceduralKitchenStats>("kitchen_wood");
		kitchen.floorStats = structure.floorStats;
		kitchen.proceduralKitchenPresetsStats = Kit.Asset<ProceduralKitchenPresetsStats>("kitchen_presets");
		kitchen.proceduralKitchenPresetsStats.source = new ProceduralKitchenPresetsStats.KitchenPresetSource
		{
			cabinetsMat = Kit.Asset<Material>("cabinets"), doorsMats = Kit.Asset<Material>("doors"),
			drawersMats = Kit.Asset<Material>("drawers"), counterMat = Kit.Asset<Material>("counter"),
		};
		kitchen.proceduralKitchenPresetsStats.presets = new List<ProceduralKitchenPresetsStats.KitchenPreset>
		{
			new ProceduralKitchenPresetsStats.KitchenPreset
			{
				cabinetsMat = Kit.Asset<Material>("cabinets_oak"),
				doorsDrawersMats = new List<ProceduralKitchenPresetsStats.DoorsDrawersMats>
				{
					new ProceduralKitchenPresetsStats.DoorsDrawersMats { doorsMat = Kit.Asset<Material>("doors_oak"), drawersMat = Kit.Asset<Material>("drawers_oak") },
				},
				counterMats = new List<Material> { Kit.Asset<Material>("counter_marble") },
			},
		};
		theme.kitchenThemes = new List<ProceduralKitchenStats> { kitchen };
		theme.bathroomThemes = new List<ProceduralBathroomStats>();
		return theme;
	}

	// A blank themed part, hidden with the wall it is on.
	static GameObject Part(string name)
	{
		return Engine.CreatePrefab(name, go =>
		{
			go.AddComponent<MeshRenderer>();
			go.AddComponent<ProceduralHideRendererOnWallToggled>();
		});
	}
}
