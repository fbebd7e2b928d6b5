// The developer scenes of the art-direction testers and the hack and prototype toys, on the developer test
// mission (DevScenes.TestMission) with its player dressed as the art scenes held it (body mesh, flashlight parts,
// footstep events): "ArtDirection" (ArtDir with the objects its fields name, ArtDirAnimTest, ArtDirAnimMoveTest,
// ArtDirCharTester, ArtDirEnabler, ArtDirHider, ArtDirDisableComponents, ArtDirEnableTorchBeam, ArtFaderToggle)
// and "Prototype_chai", the second prototype scene (the Hack*, Ks*, LineRendererTest, ParticleSystemRateTest and
// Wraith* toys), each script on an object of its own with the objects it switches. Objects a script turns on
// start hidden.
using System;
using System.Collections.Generic;
using NodeCanvas.BehaviourTrees;
using UnityEngine;
using UnityEngine.UI;

public static class DevArtScene
{
	static Transform root;

	// An object at that path under the scene's root (or under parent), shown or hidden, with those components.
	static GameObject Obj(string path, bool active = true, Transform parent = null, params Type[] components)
	{
		var go = Kit.Path(parent ?? root, path);
		foreach (var type in components)
			if (go.GetComponent(type) == null)
				Kit.Fill(go.AddComponent(type));
		go.SetActive(active);
		return go;
	}

	// The component T on a new object at that path, its fields set by set before it wakes, the rest filled.
	static T On<T>(string path, Action<T> set = null, Transform parent = null) where T : Component
	{
		var go = Kit.Path(parent ?? root, path);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		Kit.Fill(c);
		go.SetActive(true);
		return c;
	}

	// Scene "ArtDirection": ArtDir with its objects and the art-direction testers.
	public static void ArtDirection()
	{
		var player = Dressed("ArtDirection");
		ArtDir(player, GameObject.FindGameObjectWithTag(Tags.Canvas).transform);
		ArtDirTesters(player);
	}

	// Scene "Prototype_chai": the hack and prototype toys.
	public static void Prototypes()
	{
		var player = Dressed("Prototypes");
		var canvas = GameObject.FindGameObjectWithTag(Tags.Canvas).transform;
		Hacks(canvas);
		Ks(player, canvas);
		Wraiths(player);
	}

	// The test mission, its camera's effects and the dressed player; the root the scene's objects go under.
	static GameObject Dressed(string rootName)
	{
		DevScenes.TestMission();
		root = new GameObject(rootName).transform;
		var player = UnityEngine.Object.FindObjectOfType<PlayerController>().gameObject;
		var camera = Camera.main;
		// The camera sits back along its view for ArtDir's wheel to zoom it in.
		camera.transform.parent.localPosition = new Vector3(0f, 0f, -4f);
		camera.gameObject.AddComponent<TOZ.ImageEffects.TOZ_ThermalVisionV3>().enabled = false;
		camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.CameraBlendShape>().enabled = false;
		GameObject.Find("Camera Blur").AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
		PlayerDressing(player.transform);
		return player;
	}

	// The player's body mesh and lights as the art scene's player held them: the flashlight's parts and the
	// thermal bounce lights the thermal switch finds by name, and the torch light.
	static void PlayerDressing(Transform player)
	{
		Obj("lp", true, player, typeof(MeshRenderer));
		var lights = Obj("player lights", true, player).transform;
		foreach (var name in new[] { "FlashlightHalo", "flashlight player only highlight (1)", "flashlight main (1)", "flashlight bounce (point) (6)" })
			Obj(name, true, lights, typeof(Light));
		foreach (var name in new[] { "flashlight bounce (thermal)", "PlayerThermalBounce" })
			Obj(name, true, lights, typeof(Light)).GetComponent<Light>().enabled = false;
		Obj("TorchLight", true, lights, typeof(Light));
		// Its animation events: the third is the footstep; the player's own (the roll) follow.
		var events = player.GetComponent<PlayerEventController>();
		var own = events.genericEvents;
		events.genericEvents = new MyEventData[3 + own.Length];
		own.CopyTo(events.genericEvents, 3);
		for (int i = 0; i < 3; i++)
			events.genericEvents[i] = new MyEventData { name = "event" + i, myEvent = Kit.Asset<MyEvent>("event" + i),
				audioEvents = new List<MyAudioEventData> { Kit.Sound("footstep" + i) }, spawnEvents = new List<MySpawnEventData>() };
		var edge = Obj("PlayerEdgeDarkness", true, null, typeof(BillboardAim), typeof(TranslateFollow));
		edge.GetComponent<TranslateFollow>().target = player.gameObject;
	}

	// ArtDir: F1 player control on/off, F2 switches two objects, F3 shatters a wall with the wall wraith, F4 debug
	// light and camera, F5 torch to the left hand, F6 thermal switch, F7 player pose, F8 nightmare effect, [ the
	// van's jammer, ] teleports the player, ' replays the trunk's fade, P the jammer countdown, O the anim-bug
	// pose, the wheel zooms.
	static void ArtDir(GameObject player, Transform canvas)
	{
		var van = UnityEngine.Object.FindObjectOfType<TrunkInventoryController>();
		var jammer = (GameObject)Kit.Get(van, "jammer");
		if (jammer.GetComponent<Animator>() == null)
			jammer.AddComponent<Animator>();
		On<ArtDir>("ArtDir", a =>
		{
			a.player = player;
			a.cameraGoal = UnityEngine.Object.FindObjectOfType<CameraController>().gameObject;
			a.edgeDarkness = GameObject.Find("PlayerEdgeDarkness").transform;
			a.teleporters = new List<GameObject> { Obj("Teleporters/Hallway"), Obj("Teleporters/Yard") };
			a.teleporters[0].transform.position = new Vector3(7f, 0f, 1.75f);
			a.teleporters[1].transform.position = new Vector3(-4f, 0f, -6f);
			a.debugLight = Obj("DebugLight", false, null, typeof(Light));
			a.debugCam = Obj("DebugCamRig/DebugCam", false, null, typeof(Camera), typeof(TOZ.ImageEffects.TOZ_ThermalVisionV3));
			a.debugCam.tag = "MainCamera";
			a.playerLight = player.transform.Find("player lights/TorchLight").gameObject;
			a.playerCam = UnityEngine.Object.FindObjectOfType<CameraControllerProperties>().gameObject;
			a.wraith = Obj("Wraith", true, null, typeof(Animator));
			a.ghast2 = Obj("Ghast2", false);
			a.nightmareEffect = Obj("NightmareEffect", false);
			a.van = van.gameObject;
			a.footprints = Obj("Footprints", false);
			a.jammerCountdown = JammerCountdown(canvas);
			a.objSwitch = new[] { Obj("Switch/A"), Obj("Switch/B", false) };
			a.objDisable = new[] { Obj("PaintoverOnly") };
			a.leftAttacher = player.transform.FindByName("L_Hand_AnimObject").gameObject;
			a.torchLight = player.transform.Find("player lights/TorchLight").gameObject;
			a.maggots = Obj("Maggots", false);
			for (int i = 0; i < 3; i++)
				On<KsMaggot>("Maggot" + i, m => { m.FollowPlayer = true; m.MoveSpeed = 1f; m.LookSpeed = 90f; }, a.maggots.transform);
			a.trunk = Obj("Trunk", true, null, typeof(TransformFade));
			a.wall1toggle = On<HackWallToggle>("Wall1", w => w.walls = new[] { Obj("Wall1/wall", false) });
			a.wallWraith = Obj("WallWraith", false, null, typeof(MeshRenderer), typeof(MatFade));
			a.wallWraithPrefab = WallWraith();
			a.wallWraithDisp = Obj("WallWraithDisplacement", false, null, typeof(TranslateFollow));
			a.shatterObj = Shatter("ShatterWall");
			a.interactionTimer = Obj("InteractionTimer", false);
			a.blacklightPlayer = Obj("BlacklightPlayer", false);
			a.blacklightClues = Obj("BlacklightClues");
			a.blacklightHints = Obj("BlacklightHints");
			a.animObj = Obj("AnimObj", true, null, typeof(Animator));
			a.animbugobjs = new[] { a.animObj };
			a.playerBanks = new[] { new ArtDir.Bank { playerPos = player.transform.position, cameraPos = Vector3.zero } };
		});
	}

	// The wraith that comes through a shattered wall, fading in.
	static GameObject WallWraith()
	{
		return UnityStandIn.Engine.CreatePrefab("WallWraith", go => { go.AddComponent<MeshRenderer>(); Kit.Fill(go.AddComponent<MatFade>()); });
	}

	// A wall that shatters: its copy runs the sequence that turns its pieces on.
	static GameObject Shatter(string path)
	{
		var wall = Obj(path, true, null, typeof(MeshRenderer));
		var sequence = wall.AddComponent<SequenceActivator>();
		sequence.sequenceEvents = new[] { new SequenceActivator.sequenceEvent { delay = 0.2f, enableObj = Obj(path + "/pieces", false) } };
		sequence.enabled = false;
		return wall;
	}

	// The jammer countdown on the HUD: fades in and counts down from 4:59.
	static GameObject JammerCountdown(Transform canvas)
	{
		var go = Obj("JammerCountdown", false, canvas, typeof(CanvasGroup), typeof(UiFade));
		var text = Kit.Text(go.transform, "Text");
		var countdown = go.AddComponent<KsJammerCountdown>();
		countdown.textObj = text.gameObject;
		return go;
	}

	static void ArtDirTesters(GameObject player)
	{
		// F3 plays a one-shot pose on the player; F4 pauses the editor.
		On<ArtDirAnimTest>("AnimTest", t => { t.player = true; t.state = 2; t.stateType = 1; });
		// Walks on the spot's animation and moves along its facing.
		var walker = Obj("AnimMoveTest", true, null, typeof(Animator));
		walker.transform.position = new Vector3(-10f, 0f, -10f);
		On<ArtDirAnimMoveTest>("AnimMoveTest", m => m.speed = 1f);
		// Right mouse walks the test character to the floor point under the mouse.
		Obj("CharTester", true, null, typeof(Pathfinding.Seeker)).transform.position = new Vector3(-6f, 0f, 0f);
		On<ArtDirCharTester>("CharTester");
		// Turns one object on and another off when it shows.
		On<ArtDirEnabler>("Enabler", e => { e.enableObj = Obj("Enabler/shown", false); e.disableObj = Obj("Enabler/hidden"); });
		// Hides itself.
		On<ArtDirHider>("Hider");
		// Switches off the components it names when it wakes (here the trunk's fade).
		On<ArtDirDisableComponents>("DisableComponents", d => d.disableComponents = new List<MonoBehaviour> { Obj("Faded", true, null, typeof(TransformFade)).GetComponent<TransformFade>() });
		// Turns on the torch beam's floor snapping once the beam is there.
		Obj("TorchLightbeam", true, null, typeof(TorchSetFloorHeight)).GetComponent<TorchSetFloorHeight>().enabled = false;
		On<ArtDirEnableTorchBeam>("EnableTorchBeam");
		// A behaviour tree whose task fades its agent's fader in.
		var fader = Obj("FaderToggle", true, null, typeof(TransformFade));
		fader.AddComponent<BehaviourTreeOwner>().behaviour.Add(new ArtFaderToggle { toggleType = ArtFaderToggle.ToggleType.FadeIn });
	}

	static void Hacks(Transform canvas)
	{
		On<HackAudioPlay>("AudioPlay");
		On<HackBossTestIsolation>("BossTestIsolation", b =>
		{
			b.bossEnemyStats = Resources.Load<BossEnemyStats>("Config/Enemies/Bosses/Boss_Kelpie");
			b.weaknessLevel1Stats = Resources.Load<BossWeaknessStats>("Config/Enemies/Weaknesses/Kelpie_Level1");
			b.weaknessLevel2Stats = Resources.Load<BossWeaknessStats>("Config/Enemies/Weaknesses/Kelpie_Level2");
		});
		// Logs whether a tentacle could spawn where it stands, until the startup deactivator switches it off.
		var tentacleTest = On<Hack_TestTentacleSpawnAreas>("TentacleSpawnAreaTest");
		tentacleTest.transform.position = new Vector3(-8f, 0f, -8f);
		var spawnArea = Obj("TentacleSpawnAreaTest/area", true, null, typeof(BoxCollider));
		spawnArea.tag = Tags.TentacleSpawnArea;
		spawnArea.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
		spawnArea.GetComponent<BoxCollider>().isTrigger = true;
		On<HackDeactivateOnStartup>("DeactivateOnStartup", d => { d.obj = tentacleTest.gameObject; d.delay = 0.1f; });
		On<HackMuzzleflashTest>("MuzzleflashTest").GetComponent<Light>().enabled = false;
		On<HackShadowOnly>("ShadowOnly", s => s.gameObject.AddComponent<MeshRenderer>());
		// F2 records (the REC mark, then the flash), F3 steps the HUD's thermal overlay's opacity.
		On<HackThermalRecord>("ThermalRecord", r =>
		{
			r.uiRec = Obj("ThermalRecord/Rec", false);
			r.uiFlash = Obj("ThermalRecord/Flash", false);
			r.uiThermal = canvas.Find("Game/ThermalOverlay").gameObject;
		});
		// F2 switches the flashlight group for the thermal one and the camera's thermal vision.
		On<HackThermalToggle>("ThermalToggle", t =>
		{
			t.flashlightGrp = Obj("ThermalToggle/Flashlight");
			t.thermallightGrp = Obj("ThermalToggle/Thermal", false);
			t.thermalLight = Obj("ThermalToggle/Thermal/light", true, null, typeof(Light));
			t.thermalLightSpot = Obj("ThermalToggle/Thermal/spot", true, null, typeof(Light));
			t.thermalLightStatic = Obj("ThermalToggle/Thermal/static", true, null, typeof(Light));
			t.rangeMin = 2f;
			t.rangeMax = 8f;
		});
		On<HackThermalToggle2>("ThermalToggle2", t =>
		{
			t.flashlightGrp = Obj("ThermalToggle2/Flashlight");
			t.thermalLightGrp = Obj("ThermalToggle2/Thermal", false);
			t.uiOverlay = Obj("ThermalToggle2/Overlay", false);
		});
		// Hovering the button shows its tip.
		var hover = Kit.Button(canvas, "HoverTest", "Hover me");
		hover.gameObject.AddComponent<HackUiHover>().objects = new List<GameObject> { Kit.Text(canvas, "HoverTip", "Hover tip").gameObject };
		hover.transform.parent.Find("HoverTip").gameObject.SetActive(false);
	}

	static void Ks(GameObject player, Transform canvas)
	{
		// Footprints showing one after another.
		On<KsFootprints>("KsFootprints", f => f.footprints = new[] { Obj("KsFootprints/left", false), Obj("KsFootprints/right", false), Obj("KsFootprints/left2", false) });
		// Walking into its area swaps the player's footstep sound (the player's third generic event).
		var steps = On<KsFootstepSoundSwitcher>("KsFootstepSoundSwitcher", f => { f.AudioEventEnter = Kit.Sound("footstep_wood"); f.AudioEventExit = Kit.Sound("footstep_grass"); });
		steps.transform.position = new Vector3(1.75f, 0f, 1.75f);
		var area = steps.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(3f, 2f, 3f);
		// The clues of a group it turns into clues, and the objects it hides.
		On<KsForceRightClue>("KsForceRightClue", f =>
		{
			f.potentialCluesGrp = Obj("KsForceRightClue/clues");
			Obj("KsForceRightClue/clues/book", true, null, typeof(BoxCollider));
			f.disableObjs = new[] { Obj("KsForceRightClue/decoy") };
		});
		// F6: the dodge boots: the chair thrown at the player, time slowed, and the player's ghost taking over.
		var boots = Obj("KsGhostDodgeBoots", true, null, typeof(SequenceActivator), typeof(KsFurnitureShake));
		boots.GetComponent<SequenceActivator>().enabled = false;
		boots.GetComponent<KsFurnitureShake>().enabled = false;
		On<KsGhostDodgeBoots>("KsGhostDodgeBoots", b =>
		{
			b.playerLp = player.transform.Find("lp").gameObject;
			b.playerMat = Kit.Asset<Material>("player");
			b.ghostMat = Kit.Asset<Material>("ghost");
			b.flashlight = Obj("KsGhostDodgeBoots/flashlight", true, null, typeof(Light), typeof(TorchFlicker));
			b.flashlight.GetComponent<TorchFlicker>().enabled = false;
			b.chairToThrow = Obj("KsGhostDodgeBoots/chair", true, null, typeof(BoxCollider), typeof(Rigidbody), typeof(ThrowableObject), typeof(TransformFade), typeof(SequenceActivator));
			b.chairToThrow.GetComponent<TransformFade>().enabled = false;
			b.chairToThrow.GetComponent<SequenceActivator>().enabled = false;
			b.chairToThrow.transform.position = player.transform.position + new Vector3(3f, 0f, 0f);
		});
		// A door lit while the mouse is over it.
		var door = Obj("KsHighlightDoor", true, null, typeof(BoxCollider), typeof(KsHighlightDoor));
		door.layer = LayerMask.NameToLayer(Layers.Doors);
		door.transform.position = player.transform.position + new Vector3(-1f, 0f, -5f);
		door.GetComponent<BoxCollider>().size = new Vector3(1.2f, 2f, 0.3f);
		door.GetComponent<BoxCollider>().center = Vector3.up;
		// Shows and hides objects when it shows.
		On<KsJournalHack>("KsJournalHack", j => { j.enableObjs = new[] { Obj("KsJournalHack/page", false) }; j.disableObjs = new[] { Obj("KsJournalHack/cover") }; });
		// A left click on the cabinet: the player hides in it and the ghast walks past; a second click resets.
		var cabinet = Obj("KsRadarDetectorGhast/cabinet", true, null, typeof(BoxCollider));
		cabinet.transform.position = player.transform.position + new Vector3(0f, 0f, -3f);
		cabinet.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 0.6f);
		cabinet.GetComponent<BoxCollider>().center = Vector3.up;
		cabinet.layer = LayerMask.NameToLayer(Layers.Furniture);
		On<KsRadarDetectorGhast>("KsRadarDetectorGhast", r =>
		{
			r.raycastLayerMask = LayerMask.GetMask(Layers.Furniture);
			r.cabinet = cabinet;
			r.cabinet_door1 = Obj("KsRadarDetectorGhast/cabinet/door1", true, null, typeof(TransformFade));
			r.cabinet_door2 = Obj("KsRadarDetectorGhast/cabinet/door2", true, null, typeof(TransformFade));
			r.cabinet_door1.GetComponent<TransformFade>().enabled = false;
			r.cabinet_door2.GetComponent<TransformFade>().enabled = false;
			r.ghast = Obj("KsRadarDetectorGhast/ghast", false);
			var timer = Kit.Add<Image>(canvas, "RadarTimer/fill");
			timer.transform.parent.gameObject.AddComponent<Image>();
			r.interactionTimer = timer.gameObject;
			r.stealthLight = Obj("KsRadarDetectorGhast/stealthLight", false, null, typeof(Light));
		});
		// F6: tentacles rise, one clenches the player, who is held ("Immobilized").
		On<KsTentaclesGround>("KsTentaclesGround", t =>
		{
			t.tentaclesGrp = Obj("KsTentaclesGround/tentacles", false);
			t.tentacleClench = Obj("KsTentaclesGround/clench", false);
			t.uiImmobilized = Kit.Text(canvas, "Immobilized", "Immobilized").gameObject;
			t.uiImmobilized.SetActive(false);
			var sequence = t.gameObject.AddComponent<SequenceActivator>();
			sequence.sequenceEvents = new[] { new SequenceActivator.sequenceEvent { delay = 0.1f, enableObj = t.tentaclesGrp } };
			sequence.enabled = false;
		});
		// While the player is in a pose (not State 0, as ArtDir's F7 sets), its faders and objects show.
		On<KsTrapSetup>("KsTrapSetup", t =>
		{
			t.faders = new ArtFader[] { Obj("KsTrapSetup/glow", true, null, typeof(TransformFade)).GetComponent<TransformFade>() };
			t.objs = new[] { Obj("KsTrapSetup/trap", false) };
		});
		// The menu blur behind a faded-in canvas group, on the camera named "Camera Blur".
		var blurred = Obj("KsUiBlurBG", true, canvas, typeof(CanvasGroup), typeof(KsUiBlurBG));
		blurred.GetComponent<CanvasGroup>().alpha = 0f;
		On<KsUiPointer>("KsUiPointer", p => p.GenericPointer = Kit.Asset<Texture2D>("pointer"));
		// Tabs: a click shows that tab's page and marks the button.
		var select = On<KsUiSelect>("KsUiSelect", k =>
		{
			k.items = new[] { Obj("KsUiSelect/page1", true, canvas), Obj("KsUiSelect/page2", false, canvas) };
			k.resetFades = new GameObject[0];
		}, canvas);
		for (int i = 0; i < 2; i++)
		{
			int page = i;
			var tab = Kit.Button(select.transform, "Tab" + (i + 1), "Tab " + (i + 1));
			tab.onClick.AddListener(() => { select.ToggleUI(page); select.ToggleButton(tab.gameObject); });
		}
		Kit.Text(select.transform, "page1/Text", "Page 1");
		Kit.Text(select.transform, "page2/Text", "Page 2");
	}

	// V: a wraith bursts through a wall (the player thrown), moves to its attack spot, attacks and calls its
	// minions; E slides the player; C: a wraith follows the player or stops.
	static void Wraiths(GameObject player)
	{
		On<WraithBattle>("WraithBattle", w => { w.wallWraith = Obj("WraithBattle/wallWraith", false, null, typeof(MeshRenderer), typeof(MatFade));
			w.wallWraithDisp = Obj("WraithBattle/wallWraithDisp", false, null, typeof(TranslateFollow)); w.shatterObj = Shatter("WraithBattle/wall"); w.wallWraithPrefab = WallWraith();
			w.attackPositionWraith = Obj("WraithBattle/attack", false, null, typeof(Animator)).transform; w.minionGhost = Obj("WraithBattle/minion", false);
			w.movespeedToAttackPosition = 4f; w.timeBetweenMinionSpawn = 0.2f; w.state1WaitTime = 0.5f; w.state2WaitTime = 0.5f; w.state3WaitTime = 0.5f; });
		On<WraithBattleGif>("WraithBattleGif", w => { w.wallWraith = Obj("WraithBattleGif/wallWraith", false, null, typeof(MeshRenderer), typeof(MatFade));
			w.wallWraithDisp = Obj("WraithBattleGif/wallWraithDisp", false, null, typeof(TranslateFollow)); w.shatterObj = Shatter("WraithBattleGif/wall"); w.wallWraithPrefab = WallWraith();
			w.attackPositionWraith = Obj("WraithBattleGif/attack", false, null, typeof(Animator)).transform; w.minionGhost = Obj("WraithBattleGif/minion", false);
			w.walltoggle1 = Obj("WraithBattleGif/walltoggle1");
			w.movespeedToAttackPosition = 4f; w.timeBetweenMinionSpawn = 0.2f; w.state1WaitTime = 0.5f; w.state2WaitTime = 0.5f; w.state3WaitTime = 0.5f; });
		var follower = On<WraithFollowPlayer>("WraithFollowPlayer");
		Kit.Set(follower, "player", player.transform);
		Kit.Set(follower, "followSpeed", 2f);
		follower.transform.position = player.transform.position + new Vector3(-5f, 0f, -5f);
		// A line drawn as a moving sine, and a particle system at a set rate.
		Obj("LineRendererTest", true, null, typeof(LineRendererTest));
		On<ParticleSystemRateTest>("ParticleSystemRateTest", p => p.rate = 25f);
	}

}
