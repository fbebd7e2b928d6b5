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
		{ ItemType.Emf, ("Prefabs/Items/Emf", go => Child(go, "lights").AddComponent<EmfScannerLights>().onLights = new GameObject[0]) },
		{ ItemType.Thermal, ("Prefabs/Items/Thermal", go => { }) },
		{ ItemType.Parabolic, ("Prefabs/Items/Parabolic", go => { }) },
		{ ItemType.Medkit, ("Prefabs/Items/Medkit", go => { }) },
		{ ItemType.Stimpack, ("Prefabs/Items/Stimpack", go => { }) },
	};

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
	}

	// Until the item assets name their model, items of these types take the model registered for their type.
	public static void LinkUnsetModels()
	{
		foreach (var stats in ItemConfigs.so.allItemStats)
		{
			(string path, Action<GameObject> build) model;
			if (stats.handModelPrefab == null && Models.TryGetValue(stats.itemType, out model))
				stats.handModelPrefab = Resources.Load<GameObject>(model.path);
		}
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
