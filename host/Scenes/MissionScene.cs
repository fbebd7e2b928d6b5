// Scene "ProceduralLevel" (the tutorials' scenes load the same way): the mission's controllers, the player,
// the hazard controller's spawn lists, the camera rig, the in-game UI with its panels, the van and the level
// root with the procedural generator (the house layouts it chooses from are prefabs), named and nested as the mission code looks them up.
using System;
using UnityEngine;

public static class MissionScene
{
	// One root object each, found through Singleton<T>.instance (GameController too, set up in Build). Prefabs
	// and ConfigData live in the Start scene.
	static readonly Type[] Controllers =
	{
		typeof(RoomController), typeof(ClueController), typeof(HazardController),
		typeof(EnemySpawner), typeof(ItemDatabase), typeof(Materials), typeof(Textures), typeof(Sounds),
		typeof(JournalWeaknessExploitationPopup), typeof(ElectricalBoxController), typeof(GasBoxController),
		typeof(StorageBoxController),
	};

	// The prefabs a mission instantiates, registered for their Resources paths before any scene loads them.
	public static void RegisterPrefabs()
	{
		MissionPrefabs.Register();
		MissionItemModels.Register();
		MissionEnemies.Register();
		MissionShadowRoom.Register();
		MissionHouse.Register();
		MissionTraps.Register();
		MissionPlayer.RegisterClips();
	}

	public static void Build()
	{
		MissionSettings.Apply(Singleton<GameSettings>.instance);
		DevScenes.Loadouts(Singleton<GameSettings>.instance);
		// The mission starts with the van driving up to the house.
		var game = new GameObject("GameController").AddComponent<GameController>();
		game.DisableDrivingIntoMission = false;
		// Its own ghast spawner, for the scene played on its own (a mission from the menu takes its config's).
		game.GhastSpawnerPrefab = Resources.Load<GameObject>("Prefabs/Enemies/GhastSpawner");
		foreach (var type in Controllers)
		{
			var c = new GameObject(type.Name).AddComponent(type);
			Kit.Fill(c);
			// What a controller shows (the trap boxes' screens) stays hidden until shown.
			Kit.HideScreens(c, true);
		}
		Hazards(Singleton<HazardController>.instance);
		MissionTrapBoxes.Set();
		// The object holding the values the shaders share.
		new GameObject("_GAME").AddComponent<ShaderGlobals>();
		MissionPlayer.Build();
		Camera();
		MissionUI.Build();
		Van();
		MissionHouse.Build();
		MissionTraps.Build();
		// Loaded from the menu, or played on its own in the editor.
		if (GameController.IsCurrentScene(SceneName.Tutorial1))
			MissionTutorial.Build();
		if (GameController.LoadedSceneName == SceneName.Tutorial3)
			MissionTutorial3.Build();
	}

	// The hazard controller's own spawn lists, kept when a mission config leaves its lists empty: spiderlings
	// inside, a ghoul outside.
	static void Hazards(HazardController c)
	{
		c.enemyMinionSpawnCounts.Add(new EnemyMinionSpawnCount { minionType = EnemyMinionType.Spiderling, count = new IntRange(1, 3), packSize = new IntRange(1, 2) });
		c.outsideEnemyMinionSpawnCounts.Add(new EnemyMinionSpawnCount { minionType = EnemyMinionType.Ghoul, count = new IntRange(1, 1), packSize = new IntRange(1, 1) });
	}

	// The camera rig: the controller moves the rig, its final camera under pitch/zoom holds the camera and its shake,
	// the blur camera, the insanity effect and the effect cameras it switches.
	static void Camera()
	{
		var rig = new GameObject("CameraController");
		var zoom = Kit.Path(rig.transform, "pitch/zoom").transform;
		zoom.localPosition = new Vector3(0f, 12f, -8f);
		zoom.localEulerAngles = new Vector3(55f, 0f, 0f);
		var properties = Kit.Add<CameraControllerProperties>(zoom, "FinalCamera");
		// The shake moves the camera's parent (it overwrites that object's local x and y, so not the rig that follows).
		properties.gameObject.AddComponent<CameraShake>();
		var camera = Kit.Add<UnityEngine.Camera>(properties.transform, "camera");
		camera.tag = "MainCamera";
		Kit.Add<UnityEngine.Camera>(properties.transform, "Camera Blur").enabled = false;
		var insanity = Kit.Path(properties.transform, "Insanity");
		insanity.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
		insanity.AddComponent<UnityStandardAssets.ImageEffects.Vortex>();
		insanity.AddComponent<InsanityEffect>();
		// The effect cameras, hidden until an effect turns them on, with the effects the code gets from them.
		properties.thermalCamera = Effect(properties.transform, "thermalCamera", typeof(ThermalCamera), typeof(UnityStandardAssets.ImageEffects.CameraBlendShape));
		properties.glitchCamera = Effect(properties.transform, "glitchCamera", typeof(VideoGlitches.VideoGlitchShift), typeof(VideoGlitches.VideoGlitchNoiseDigital), typeof(CameraGlitch));
		properties.nightmareCamera = Effect(properties.transform, "nightmareCamera", typeof(NightmareModeFade));
		foreach (CameraFXEnum fx in Enum.GetValues(typeof(CameraFXEnum)))
		{
			var type = fx == CameraFXEnum.Concussion ? typeof(CameraFXTypeConcussion) : typeof(CameraFXType);
			((CameraFXType)Effect(properties.transform, "fx_" + fx, type).GetComponent(type)).fxType = fx;
		}
		Kit.Fill(properties);
		var controller = rig.AddComponent<CameraController>();
		Kit.Set(controller, "offset", Vector3.zero);
		Kit.Set(controller, "followSpeed", 5f);
	}

	static GameObject Effect(Transform rig, string name, params Type[] components)
	{
		var go = Kit.Path(rig, name);
		go.SetActive(false);
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	// The van the player drives in with: the trunk inventory, tagged for the code that finds it.
	static void Van()
	{
		var van = new GameObject("Van");
		van.tag = Tags.CarInventory;
		van.transform.position = new Vector3(-6f, 0f, 3.5f);
		var body = van.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(2f, 2f, 4.5f);
		// Its drive up to the house, the clip the code plays by the layout's name.
		var drive = new AnimationClip { name = "house_layout_single_1_normal_1", length = 2f };
		van.AddComponent<Animation>().AddClip(drive, drive.name);
		van.AddComponent<HighlightableObject>();
		Kit.Fill(van.AddComponent<TrunkInventoryController>());
	}
}
