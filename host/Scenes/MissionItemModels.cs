// The models the player's items show in hand or holster, built once with the parts the item code finds in
// them (halos, barrel, ejector, torch attacher, the model properties components), registered under
// "Prefabs/Items/<kind>" for the item assets to name as their handModelPrefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class MissionItemModels
{
	// Model per item type: Resources path and what it holds.
	static readonly Dictionary<ItemType, (string path, Action<GameObject> build)> Models = new Dictionary<ItemType, (string, Action<GameObject>)>
	{
		{ ItemType.Torch, ("Prefabs/Items/Torch", go =>
			{
				go.AddComponent<TorchModelProperties>();
				Child(go, "FlashlightHalo");
				Child(go, "BlacklightHalo");
				Child(go, "blacklight_main").AddComponent<Light>();
				var controller = go.AddComponent<TorchItemController>();
				controller.blacklightPointLight = Child(go, "blacklight_point_light");
				controller.blacklightPointLight.AddComponent<Light>();
				controller.blacklightPointLightStartingPosition = Child(go, "blacklight_point_light (start)");
			}) },
		{ ItemType.Gun, ("Prefabs/Items/Gun", Gun) },
		{ ItemType.Sidearm, ("Prefabs/Items/Sidearm", Gun) },
		{ ItemType.Emf, ("Prefabs/Items/Emf", EmfLights) },
		{ ItemType.Thermal, ("Prefabs/Items/Thermal", go => { }) },
		{ ItemType.Parabolic, ("Prefabs/Items/Parabolic", go => { }) },
		{ ItemType.Medkit, ("Prefabs/Items/Medkit", go => { }) },
		{ ItemType.Stimpack, ("Prefabs/Items/Stimpack", go => { }) },
		{ ItemType.ExtraGear, ("Prefabs/Items/Grenade", go => { }) },
	};

	// The grenade once thrown: a small ball that falls and bounces, and explodes after its delay with a flash.
	static void ThrownGrenade(GameObject go)
	{
		go.AddComponent<SphereCollider>().radius = 0.1f;
		go.AddComponent<Rigidbody>();
		go.AddComponent<Grenade>().explosionPrefab = Engine.CreatePrefab("GrenadeExplosion", fx => fx.AddComponent<ParticleSystem>());
	}

	// The EMF reader's light bar: five lamps, lit from the first as the reading rises.
	static void EmfLights(GameObject go)
	{
		var bar = Child(go, "lights");
		var lamps = new GameObject[5];
		for (int i = 0; i < lamps.Length; i++)
		{
			lamps[i] = Child(bar, "light_" + i);
			lamps[i].AddComponent<Light>();
			lamps[i].SetActive(false);
		}
		bar.AddComponent<EmfScannerLights>().onLights = lamps;
	}

	// A gun: its barrel, shell ejector and torch attacher, and its model properties with the torch halo it lights.
	static void Gun(GameObject go)
	{
		Child(go, "Barrel");
		Child(go, "Ejector");
		Child(go, "TorchAttacher");
		var properties = go.AddComponent<GunModelProperties>();
		properties.gunTorchHaloPrefab = Engine.CreatePrefab("GunTorchHalo", halo => halo.AddComponent<Light>());
	}

	public static void Register()
	{
		foreach (var entry in Models)
		{
			var path = entry.Value.path;
			Engine.RegisterResource(path, Engine.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1), entry.Value.build));
		}
		Engine.RegisterResource("Prefabs/Items/GrenadeThrown", Engine.CreatePrefab("GrenadeThrown", ThrownGrenade));
		Engine.RegisterResource("Prefabs/Items/Charm", Engine.CreatePrefab("Charm", go => { }));
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
