// The prefabs a mission instantiates, built once with the components the code gets from them and
// registered under the Resources paths Prefabs.Awake loads them from.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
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
		// The flash quad a gun parents to its barrel, hidden between shots.
		{ "Prefabs/FX/MuzzleFlash", go => { go.AddComponent<MeshRenderer>(); go.SetActive(false); } },
		// Weather and the boss's acid rain outside, lightning, the burning mark over a burnt body.
		{ "Prefabs/FX/AcidRain", go => go.AddComponent<ParticleSystem>() },
		{ "Prefabs/FX/LightRain", go => go.AddComponent<ParticleSystem>() },
		{ "Prefabs/FX/HeavyRain", go => go.AddComponent<ParticleSystem>() },
		{ "Prefabs/FX/LightningFlash", go => go.AddComponent<Light>() },
		{ "Prefabs/FX/BurntStatusIcon", go => go.AddComponent<ParticleSystem>() },
		// The words that float up where a clue is searched: a spawner (shown once placed) and its word templates.
		{ "Prefabs/UI/CluesTextSpawner", go =>
			{
				Ui(go);
				var spawner = go.AddComponent<UiClueTextSpawner>();
				spawner.textPool = new string[0];
				spawner.textPrefab = Engine.CreatePrefab("ClueTextLinear", t => { Ui(t).AddComponent<Text>(); t.AddComponent<UiClueTextMove>(); });
				spawner.textPrefab2 = Engine.CreatePrefab("ClueTextRadial", t => { Ui(t).AddComponent<Text>(); t.AddComponent<UiClueTextRadial>(); });
				spawner.textFinalPrefab = Engine.CreatePrefab("ClueTextFinal", t => { Ui(t).AddComponent<Text>(); t.AddComponent<UiClueTextMove>(); });
				go.SetActive(false);
			} },
		// An item shown in an inventory slot: its icon and quantity.
		{ "Prefabs/UI/InventorySlotItem", go =>
			{
				Ui(go);
				Kit.Add<Image>(go.transform, "Icon");
				Kit.Text(go.transform, "Quantity");
				var item = go.AddComponent<InventorySlotItem>();
				Kit.Fill(item);
				// Its drag events, wired to the item as the prefab's EventTrigger held them.
				go.AddComponent<SceneEventTrigger>()
					.On(EventTriggerType.BeginDrag, o => o.GetComponent<InventorySlotItem>().OnBeginDrag())
					.On(EventTriggerType.Drag, o => o.GetComponent<InventorySlotItem>().OnDrag())
					.On(EventTriggerType.EndDrag, o => o.GetComponent<InventorySlotItem>().OnEndDrag());
			} },
		// What a ghoul drops for a quest that asks for its parts: the item the dropping code makes a level item of.
		{ "Prefabs/Inventory/GhoulPartsItemDrop", go => go.AddComponent<MeshRenderer>() },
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
