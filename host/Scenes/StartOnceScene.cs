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
			HideScreen(c);
		}
	}

	// What a controller shows sits under its screen ("Screen", or its screenGo / windowGo), hidden until it is
	// shown; a controller without one keeps its parts hidden until it turns them on.
	static void HideScreen(Component c)
	{
		var root = c.transform;
		Transform holder = root.Find("Screen");
		foreach (var name in new[] { "screenGo", "windowGo" })
		{
			var field = c.GetType().GetField(name);
			if (holder == null && field != null && field.GetValue(c) is GameObject)
				holder = ((GameObject)field.GetValue(c)).transform;
		}
		var parts = new System.Collections.Generic.List<Transform>();
		foreach (Transform child in root)
			if (child != holder && !Kit.IsLookedUp(c, child.name))
				parts.Add(child);
		foreach (var part in parts)
		{
			if (holder != null)
				part.SetParent(holder, false);
			else
				part.gameObject.SetActive(false);
		}
		if (holder != null)
			holder.gameObject.SetActive(false);
	}
}
