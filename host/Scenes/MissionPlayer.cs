// The player object of the mission scene: the character controller, animator (with its clips) and animation controller,
// status, inventory, lights (with the muzzle light), tracer lines and the bones the code finds by name, with the tuning values the scene held.
using System.Collections.Generic;
using UnityEngine;

public static class MissionPlayer
{
	// Where the player stands when the mission starts: outside, beside the van in front of the house's front door.
	public static readonly Vector3 Start = new Vector3(-4.5f, 0f, 3.75f);

	// Bones under Root/COG the code finds by name (FindByName searches the whole tree), at a standing
	// body's heights above the hips.
	static readonly (string name, Vector3 position)[] Bones =
	{
		("Spine_3", new Vector3(0f, 0.45f, 0f)), ("Head", new Vector3(0f, 0.7f, 0f)), ("Headgear_Attacher", new Vector3(0f, 0.8f, 0f)),
		("R_Hand_AnimObject", new Vector3(0.25f, 0.3f, 0.35f)), ("L_Hand_AnimObject", new Vector3(-0.25f, 0.3f, 0.35f)),
		("Rifle_Attacher", new Vector3(0.2f, 0.35f, -0.15f)), ("Handgun_Attacher", new Vector3(0.25f, -0.05f, 0f)),
	};

	// The skeleton's joints (blood from a hit lands on the closest one).
	static readonly string[] Joints = { "Spine_3", "Head" };

	// The player's animation clips the code times its actions by (PlayerAnimationConfig names them): name and
	// length in seconds.
	static readonly (string name, float length)[] Clips =
	{
		("dodgeAction", 0.6f), ("revolverReload", 2f), ("pistolReload", 1.5f), ("carbineReload", 2f), ("carbineReloadSlow", 3f),
		("shotgunClipReload", 2f), ("shotgunClipReloadSlow", 3f), ("shotgunSingleReload", 0.6f), ("shotgunSingleReloadSlow", 0.9f),
		("shotgunBoltAction", 0.5f), ("shotgunFire", 0.3f),
	};

	static MyEvent Roll;

	// The events the roll clip raises on the player: the roll's event as it starts, the dodge's end as it ends.
	static AnimationEvent[] RollEvents(float length)
	{
		return new[]
		{
			new AnimationEvent { time = 0f, functionName = "PlayEvent", objectReferenceParameter = Roll },
			new AnimationEvent { time = length, functionName = "EndDodgeFromAnimationEvent" },
		};
	}

	// An event asset, named as the event controllers match it.
	static MyEvent Event(MyEventType type)
	{
		var e = ScriptableObject.CreateInstance<MyEvent>();
		e.name = type.ToString();
		return e;
	}

	// The clips, registered as assets under "Animations/Player/<name>" for the animation config to name; a reload
	// clip raises the gun's reload event, the gun's fire clip its fire event, the roll its own.
	public static void RegisterClips()
	{
		Roll = Event(MyEventType.Roll);
		foreach (var clip in Clips)
		{
			var asset = new AnimationClip { name = clip.name, length = clip.length };
			if (clip.name == "dodgeAction")
				asset.events = RollEvents(clip.length);
			else
				asset.events = new[] { new AnimationEvent { time = clip.length / 2f, functionName = "PlayEvent",
					objectReferenceParameter = Event(clip.name.EndsWith("Fire") ? MyEventType.Fire : MyEventType.Reload) } };
			UnityStandIn.Engine.RegisterResource("Animations/Player/" + clip.name, asset);
		}
	}

	public static void Build()
	{
		var player = new GameObject("Player");
		player.tag = Tags.Player;
		player.layer = LayerMask.NameToLayer(Layers.Player);
		player.transform.position = Start;
		var body = player.AddComponent<CharacterController>();
		body.center = new Vector3(0f, 1f, 0f);
		body.height = 2f;
		body.radius = 0.4f;
		// Its animator controller holds the clips.
		var animator = player.AddComponent<Animator>();
		var clips = new List<AnimationClip>();
		foreach (var clip in Clips)
			clips.Add(Resources.Load<AnimationClip>("Animations/Player/" + clip.name));
		// The door kick, the state the defensive loop's State value leads to: its clip calls the animation controller
		// back as it starts, as the foot meets the door and as it ends.
		clips.Add(new AnimationClip { name = "kickDoor", length = 0.5f, events = new[] {
			new AnimationEvent { time = 0f, functionName = "BeganKickDoor" }, new AnimationEvent { time = 0.2f, functionName = "DidKickDoor" },
			new AnimationEvent { time = 0.5f, functionName = "EndKickDoor" } } });
		animator.runtimeAnimatorController.integerStates["State=" + (int)PlayerAnimationControllerStates.DefensiveInteractionLoop] = "kickDoor";
		// The locomotion the move values pick (their length is up to 1 walking, up to 2 running): looping walk and run
		// clips, a footstep as each foot comes down.
		var footstep = Event(MyEventType.Footstep);
		foreach (var (state, length, above) in new[] { ("walk", 0.8f, "0.1"), ("run", 0.6f, "1.5") })
		{
			clips.Add(new AnimationClip { name = state, length = length, isLooping = true, events = new[] {
				new AnimationEvent { time = length / 4f, functionName = "PlayEvent", objectReferenceParameter = footstep },
				new AnimationEvent { time = length * 3f / 4f, functionName = "PlayEvent", objectReferenceParameter = footstep } } });
			animator.runtimeAnimatorController.blendStates["Speed,SpeedX>" + above] = state;
		}
		animator.runtimeAnimatorController.animationClips = clips.ToArray();
		// The roll state plays the dodge clip at the speed the animation controller sets.
		animator.runtimeAnimatorController.stateClips["Roll"] = "dodgeAction";
		animator.runtimeAnimatorController.stateSpeedParameters["Roll"] = "AnimSpeed";
		// The clips' events go to the event controller; the roll's entry plays nothing itself (the armour picks its sound).
		player.AddComponent<PlayerEventController>().genericEvents = new[] { new MyEventData { name = "Roll", myEvent = Roll,
			audioEvents = new List<MyAudioEventData>(), spawnEvents = new List<MySpawnEventData>() } };
		var root = player.transform;
		var cog = Kit.Path(root, "Root/COG").transform;
		cog.localPosition = new Vector3(0f, 1f, 0f);
		foreach (var bone in Bones)
			Kit.Path(cog, bone.name).transform.localPosition = bone.position;
		foreach (var joint in Joints)
			cog.Find(joint).tag = Tags.PlayerJointBone;
		Kit.Path(root, "body").AddComponent<SkinnedMeshRenderer>();
		Lights(root);
		// The bullet tracer lines a gun draws.
		for (int i = 0; i < 3; i++)
			Kit.Path(root, "TracerEffects/tracer_" + i).AddComponent<LineRenderer>().enabled = false;

		Kit.Fill(player.AddComponent<PlayerAnimationController>());
		var status = player.AddComponent<PlayerStatusController>();
		// The roll: 4 units in 0.6 s, then a short push on (a step's move, at walking speed) and a moment before the next.
		status.dodgeDuration = 0.6f;
		status.dodgeDistance = 4f;
		status.dodgeSpeedAfterRoll = status.dodgeSpeedAfterRollPlus = status.dodgeSpeedAfterRollMinus = 4f;
		status.dodgeMoveDirectionAfterRoll = status.dodgeMoveDirectionAfterRollPlus = status.dodgeMoveDirectionAfterRollMinus = 0.08f;
		status.dodgeExtraCooldown = 0.1f;
		Kit.Fill(status);
		var inventory = player.AddComponent<InventoryController>();
		Kit.Set(inventory, "flashLight", root.Find("player lights/Flashlight"));
		Kit.Set(inventory, "blackLight", root.Find("player lights/Blacklight"));
		Kit.Set(inventory, "thermalLight", root.Find("player lights/Thermal"));
		Kit.Fill(inventory);

		var pc = player.AddComponent<PlayerController>();
		Kit.Set(pc, "walkMovespeed", 4f);
		Kit.Set(pc, "runMovespeed", 6f);
		Kit.Set(pc, "combatMovespeed", 3f);
		Kit.Set(pc, "gadgetMovespeed", 2.5f);
		Kit.Set(pc, "blacklightMovespeed", 2.5f);
		Kit.Set(pc, "rotationSpeed", 10f);
		pc.alertMovespeed = 2f;
		pc.gunVerticalAngle = new FloatRange(-30f, 30f);
		pc.flashlightVerticalAngle = new FloatRange(-30f, 30f);
		pc.cursorAngleToPlayer = new FloatRange(0f, 90f);
		pc.gunAimLerpSpeed = 90f;
		pc.gunAimWeightLerpSpeed = 5f;
		pc.referencePlaneVerticalOffset = 1f;
		pc.effectTextAboveHeadOffset = new Vector2(0f, 40f);
		Kit.Fill(pc);
	}

	// "player lights": the flashlight (with its main light), the blacklight, the thermal light and night vision.
	static void Lights(Transform root)
	{
		var lights = Kit.Path(root, "player lights").transform;
		var flashlight = Kit.Path(lights, "Flashlight");
		var main = Kit.Add<Light>(flashlight.transform, "flashlight main (1)");
		var bounce = Kit.Add<Light>(flashlight.transform, "flashlight bounce");
		main.intensity = 2f;
		main.range = 12f;
		// Its flicker, off until a hazard starts it, takes the lights' intensities as it wakes.
		flashlight.SetActive(false);
		var torchFlicker = flashlight.AddComponent<TorchFlicker>();
		torchFlicker.lights = new List<Light> { main, bounce };
		torchFlicker.enabled = false;
		flashlight.SetActive(true);
		var fader = flashlight.AddComponent<FlashlightFader>();
		fader.lights = new List<Light> { main, bounce };

		var blacklight = Kit.Path(lights, "Blacklight");
		blacklight.SetActive(false);
		Kit.Add<Light>(blacklight.transform, "point_light");
		var blacklightController = blacklight.AddComponent<BlacklightController>();
		blacklightController.pointLight = blacklight.transform.Find("point_light").gameObject;
		var flicker = blacklight.AddComponent<TorchFlicker>();
		flicker.lights = new List<Light> { Kit.Add<Light>(blacklight.transform, "torch_face"), Kit.Add<Light>(blacklight.transform, "torch_point_light") };
		// The torch model in hand holds the blacklight's main light, found by this name.
		flicker.blacklightExtraLight = "blacklight_main";
		Kit.Fill(flicker);
		Kit.Fill(blacklightController);
		Kit.Path(lights, "Thermal").SetActive(false);
		// The gun's muzzle light, lit for a moment per shot.
		var muzzle = Kit.Add<Light>(lights, "MuzzleFlash");
		muzzle.gameObject.SetActive(false);
		var nightVision = Kit.Path(lights, "night vision");
		nightVision.SetActive(false);
		var controller = lights.gameObject.AddComponent<PlayerLightsController>();
		controller.flashlightGo = flashlight;
		controller.blacklightGo = blacklight;
		controller.nightVisionGo = nightVision;
		controller.flashlightMainLight = main;
		controller.torchFader = fader;
		controller.torchFlicker = torchFlicker;
		Kit.Fill(controller);
	}
}
