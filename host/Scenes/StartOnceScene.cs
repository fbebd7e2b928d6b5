using System;
using UnityEngine;

// Scene "StartOnce": the controllers the menu and the game reach through Singleton<T>.instance, one root
// object each, with the screens and parts they hold filled in as a scene file would.
public static class StartOnceScene
{
	static readonly Type[] Controllers =
	{
		typeof(GameDataController), typeof(GameSettings), typeof(LocalSettings), typeof(InputManager),
		typeof(AudioEventData), typeof(SoundController), typeof(LoadingScreenController),
		typeof(CutsceneController), typeof(DialogueController), typeof(QuestController), typeof(BarController),
		typeof(SafeHouseController), typeof(SafeHouseItemDragController), typeof(BlackMarketController),
		typeof(JobSelectionController), typeof(CharacterCreationController), typeof(TutorialPromptController),
		typeof(PlayerStats), typeof(OverworldInventoryController), typeof(OverworldJournalController),
		typeof(GameDataController).Assembly.GetType("SteamAchievements"),
	};

	public static void Build()
	{
		foreach (var type in Controllers)
		{
			var go = new GameObject(type.Name, typeof(RectTransform));
			var c = go.AddComponent(type);
			Kit.Fill(c);
			Kit.HideScreens(c, true);
		}
	}
}
