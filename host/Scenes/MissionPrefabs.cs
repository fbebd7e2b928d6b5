// The prefabs a mission instantiates, built once with the components the code gets from them and
// registered under the Resources paths Prefabs.Awake loads them from.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

public static class MissionPrefabs
{
	// Resources path and what the prefab holds.
	static readonly Dictionary<string, Action<GameObject>> All = new Dictionary<string, Action<GameObject>>
	{
		// Breath vapour: its particle system sits one level down, the code moves the parent under the head.
		{ "Prefabs/FX/ThermalBreathVapor", go => Child(go, "vapour").AddComponent<ParticleSystem>() },
		{ "Prefabs/FX/PlayerLevelUp", go => go.AddComponent<ParticleSystem>() },
		{ "Prefabs/FX/PlayerHitBlood", go => go.AddComponent<ParticleSystem>() },
		// An item shown in an inventory slot: its icon and quantity.
		{ "Prefabs/UI/InventorySlotItem", go =>
			{
				Ui(go);
				Kit.Add<Image>(go.transform, "Icon");
				Kit.Text(go.transform, "Quantity");
				Kit.Fill(go.AddComponent<InventorySlotItem>());
			} },
		{ "Prefabs/UI/InventorySlotGlow", go => Ui(go).AddComponent<Image>() },
		{ "Prefabs/UI/ItemSkillRequirementImage", go => Ui(go).AddComponent<Image>() },
	};

	public static void Register()
	{
		foreach (var entry in All)
		{
			var name = entry.Key.Substring(entry.Key.LastIndexOf('/') + 1);
			Engine.RegisterResource(entry.Key, Engine.CreatePrefab(name, entry.Value));
		}
	}

	static GameObject Ui(GameObject go)
	{
		go.AddComponent<RectTransform>();
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
