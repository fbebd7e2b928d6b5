// The player object of the mission scene: the character controller, animator and animation controller,
// status, inventory, lights and the bones the code finds by name, with the tuning values the scene held.
using System.Collections.Generic;
using UnityEngine;

public static class MissionPlayer
{
	// Where the player stands when the mission starts: in the Entrance room of the house, in line with its
	// front door and the van outside.
	public static readonly Vector3 Start = new Vector3(1.75f, 0f, 0f);

	// Bones under Root/COG the code finds by name (FindByName searches the whole tree).
	static readonly string[] Bones =
	{
		"Head", "Headgear_Attacher", "R_Hand_AnimObject", "L_Hand_AnimObject", "Rifle_Attacher", "Handgun_Attacher"
	};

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
		player.AddComponent<Animator>();
		var root = player.transform;
		var cog = Kit.Path(root, "Root/COG").transform;
		foreach (var bone in Bones)
			Kit.Path(cog, bone);
		Kit.Path(root, "body").AddComponent<SkinnedMeshRenderer>();
		Lights(root);

		Kit.Fill(player.AddComponent<PlayerAnimationController>());
		Kit.Fill(player.AddComponent<PlayerStatusController>());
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
		var nightVision = Kit.Path(lights, "night vision");
		nightVision.SetActive(false);
		var controller = lights.gameObject.AddComponent<PlayerLightsController>();
		controller.flashlightGo = flashlight;
		controller.blacklightGo = blacklight;
		controller.nightVisionGo = nightVision;
		controller.flashlightMainLight = main;
		controller.torchFader = fader;
		Kit.Fill(controller);
	}
}
