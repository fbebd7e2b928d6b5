using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

// What the engine did before the first scene: register the scenes, preload the configs, load "Start".
public static class Boot
{
	// openScene: the scene the editor start (`--editor SCENE`) plays on its own, else "Start".
	public static void Start(string openScene = null)
	{
		Engine.RegisterScene("Start", StartScene.Build);
		Engine.RegisterScene("StartOnce", StartOnceScene.Build);
		Engine.RegisterScene("ProceduralLevel", MissionScene.Build);
		Engine.RegisterScene("Tutorial1", MissionScene.Build);
		Engine.RegisterScene("Tutorial3", MissionScene.Build);
		DevScenes.Register(openScene);
		MissionScene.RegisterPrefabs();
		InitConfigs();
		SceneParts.RegisterPrefabs();
		SceneManager.LoadScene(openScene ?? "Start");
		// The menu loads StartOnce, then sets itself up (an open scene starts meanwhile).
		Engine.Run(1f);
		// The configs built in code: missions set them up again, but the overworld journal reads them before any mission.
		Singleton<ConfigData>.instance.Setup();
	}

	// Each config sets its static `so` in Init, as the engine's preloading of these assets did.
	public static void InitConfigs()
	{
		Init<GameSettingsConfig>("Config/Game/GameSettingsConfig", c => c.Init());
		Init<RpgDataConfigs>("Config/Rpg/RpgDataConfig", c => c.Init());
		Init<ItemConfigs>("Config/Items/ItemConfig", c => c.Init());
		Init<ClueConfigs>("Config/Clues/ClueConfig", c => c.Init());
		Init<SkillUpgradeConfigs>("Config/Shops/SkillUpgradeConfig", c => c.Init());
		Init<CharacterCreationConfigs>("Config/CharacterCreation/CharacterCreationConfig", c => c.Init());
		Init<QuestConfigs>("Config/Shops/QuestConfig", c => c.Init());
		Init<BlackMarketStoreItemConfigs>("Config/Shops/BlackMarketConfig", c => c.Init());
		Init<CraftingTableConfigs>("Config/Crafting/CraftingTableConfig", c => c.Init());
	}

	static void Init<T>(string path, Action<T> init) where T : ScriptableObject
	{
		var config = Resources.Load<T>(path);
		if (config == null)
			Debug.LogWarning("No " + typeof(T).Name + " at Resources/" + path);
		else
			init(config);
	}
}
