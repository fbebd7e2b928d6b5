// The developer scenes the code names, and the scene the editor start plays on its own:
// "Prototype" (the mission scene with the enemy and gun test bed: TestBedEnemySpawner with a live spiderling and
// ghoul under it, TestBedGunSwitcher, RpgBalanceTester), "RoomBuilder" (a room under a RoomBuilderTestTheme
// and its theme) and "Prototype_chai" (DevArtScene: the art-direction testers and the hack and prototype
// scripts). The weapon loadouts of the dev panel are GameSettings values a mission reads.
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class DevScenes
{
	public static void Register(string openScene)
	{
		Engine.RegisterScene("Prototype", Prototype);
		Engine.RegisterScene("RoomBuilder", RoomBuilder);
		Engine.RegisterScene("Prototype_chai", DevArtScene.Build);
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

	// The mission scene as a test bed: no drive-in, difficulty window, ghast, clues or spawned enemies; the
	// player starts with a gun and a sidearm, the trunk holds the other two; the enemies stand by the player.
	static void Prototype()
	{
		MissionScene.Build();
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

		// The level's rooms as the scene laid them out (it is not generated): one around the test bed.
		var room = Kit.Add<RoomInfo>(new GameObject("Rooms").AddComponent<RoomControllerHelper>().transform, "TestRoom");
		room.CanSpawnEnemies = true;
		room.gameObject.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
		var area = room.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.center = MissionPlayer.Start + new Vector3(2f, 1f, 0f);
		area.size = new Vector3(12f, 2f, 12f);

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

	static void RoomBuilder()
	{
	}
}
