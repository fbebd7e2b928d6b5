// What the scenes held beyond what Kit.Fill and ScenePaths give, per class: children the code finds relative
// to other found objects or inside templates it clones, and serialized values (list entries, tuning numbers)
// that no data file holds. Numbers are few and taken from the code's own comments where it gives them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class SceneParts
{
	// Child paths ("path" or "path:Component") under an object of that class.
	public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
	{
		{ "SettingsMenuController", new[] { "saveChangesButton:CanvasGroup", "keyBindingItemPrefab/Name:Text",
			"keyBindingItemPrefab/ChangeButtonKey:Text", "keyBindingItemPrefab/ChangeButton:Button" } },
		{ "JournalUIPanel", new[] { "EnemyDescription/WeaknessesLevel1:Text", "EnemyClasses/Poltergeists", "CantSummonGo:Text",
			"CritterDescriptions:JournalCritterDescriptionsController", "CluePages:JournalCluePagesController",
			"AllClueBonusStatsPopup:JournalAllClueBonusStatsPopup" } },
		{ "JobSelectionLocationController", new[] { "barLocationGo:Button", "safehouseLocationGo:Button", "blackMarketLocationGo:Button" } },
	};

	// Serialized values, set once the fields are filled.
	static readonly Dictionary<string, Action<Component>> Values = new Dictionary<string, Action<Component>>
	{
		{ "SoundController", On<SoundController>(MixerGroups) },
		{ "SettingsMenuController", On<SettingsMenuController>(Settings) },
		{ "JobSelectionLocationController", On<JobSelectionLocationController>(JobBoard) },
	};

	public static void SetValues(Component c)
	{
		Action<Component> set;
		for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			if (Values.TryGetValue(type.Name, out set))
				set(c);
	}

	static Action<Component> On<T>(Action<T> set) where T : Component
	{
		return c => set((T)c);
	}

	// One mixer, a group per AudioMixerType; each exposes "<type>Volume".
	static void MixerGroups(SoundController c)
	{
		var mixer = Kit.Asset<AudioMixer>("Mixer");
		var groups = new List<AudioMixerGroupType>();
		foreach (AudioMixerType type in Enum.GetValues(typeof(AudioMixerType)))
		{
			var group = Kit.Asset<AudioMixerGroup>(type.ToString());
			group.audioMixer = mixer;
			groups.Add(new AudioMixerGroupType { audioMixerType = type, audioMixerGroup = group });
		}
		Kit.Set(c, "audioMixerGroupTypes", groups);
		Kit.Set(c, "maxDistance", 30f);
	}

	// A tab per SettingsTabTypes; the quality presets the dropdown lists, "Custom" at index 3 as the code expects.
	static void Settings(SettingsMenuController c)
	{
		var root = c.transform;
		foreach (SettingsTabTypes type in Enum.GetValues(typeof(SettingsTabTypes)))
		{
			var tab = new SettingsTabContainer { tabType = type };
			tab.tabButton = Kit.Button(root, "Tabs/" + type, type.ToString());
			tab.tabButtonSelectedGo = Kit.Path(tab.tabButton.transform, "Selected");
			tab.tabGo = Kit.Path(root, type + "Tab");
			c.tabs.Add(tab);
		}
		c.graphicsQualityPresets = new List<SettingsMenuController.GraphicsQualityPreset>
		{
			Preset(0, "Low", 0, 0, 0, 0, 0, 1),
			Preset(1, "Medium", 1, 1, 1, 1, 1, 2),
			Preset(2, "High", 1, 3, 2, 1, 3, 2),
			Preset(3, "Custom", 1, 3, 2, 1, 3, 2),
		};
	}

	static SettingsMenuController.GraphicsQualityPreset Preset(int index, string name, int texture, int aa, int shadow, int aniso, int postAA, int postRes)
	{
		return new SettingsMenuController.GraphicsQualityPreset
		{
			dropdownIndex = index, name = name,
			textureResolutionQualityType = (SettingsMenuController.TextureResolutionQualityType)texture,
			antiAliasingQualityType = (SettingsMenuController.AntiAliasingQualityType)aa,
			shadowResolutionQualityType = (SettingsMenuController.ShadowResolutionQualityType)shadow,
			anisotropicFilteringQualityType = (SettingsMenuController.AnisotropicFilteringQualityType)aniso,
			postEffectAAQualityType = (SettingsMenuController.PostEffectAAQualityType)postAA,
			postEffectResolutionQualityType = (SettingsMenuController.PostEffectResolutionQualityType)postRes,
		};
	}

	// The job board: the three quest offers and two offers of each random kind, all hidden until the
	// board shows them. Quest offers hold their mission as the scene did.
	static void JobBoard(JobSelectionLocationController c)
	{
		Offer(c, c.tutorial3Mission, JobSelectionMissionType.Tutorial3, "Config/Game/Missions/Mission_Tutorial3");
		Offer(c, c.clearHouseQuest6Mission, JobSelectionMissionType.ClearHouseQuest6, "Config/Game/Missions/MainMissions/Mission_Scouting1");
		Offer(c, c.findAllSignsQuest7Mission, JobSelectionMissionType.FindAllCluesQuest7, "Config/Game/Missions/MainMissions/Mission_Scouting1");
		foreach (var type in new[] { JobSelectionMissionType.Scouting, JobSelectionMissionType.Infested, JobSelectionMissionType.Scouting2, JobSelectionMissionType.Hunting })
			for (int i = 1; i <= 2; i++)
				Offer(c, Kit.Add<JobSelectionMission>(c.transform, "Missions/" + type + i), type, null);
		c.jobFadeInterval = new FloatRange(20f, 40f);
		c.jobReappearInterval = new FloatRange(2f, 5f);
		c.minDurationForJobToStay = 30f;
		// The comment on PositionRandomlyAmoungstMissions gives (200, 100).
		c.missionUiDimensions = new Vector2(200f, 100f);
	}

	static void Offer(JobSelectionLocationController c, JobSelectionMission mission, JobSelectionMissionType type, string config)
	{
		mission.jobSelectionMissionType = type;
		if (config != null)
			mission.missionConfig = Resources.Load<MissionControllerConfig>(config);
		mission.gameObject.SetActive(false);
		c.missions.Add(mission);
	}
}
