using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Scene "Start": the main menu canvas with its controller and the screens it holds, named and nested as
// MainMenuController.Awake finds them, and the controllers the menu and the game reach through
// Singleton<T>.instance, one root object each, with their screens and parts. Leaving a game reloads this scene,
// so they all start afresh with the menu.
public static class StartScene
{
	static readonly Type[] Controllers =
	{
		typeof(GameDataController), typeof(GameSettings), typeof(LocalSettings), typeof(InputManager),
		typeof(AudioEventData), typeof(SoundController), typeof(LoadingScreenController),
		typeof(CutsceneController), typeof(DialogueController), typeof(QuestController), typeof(BarController),
		typeof(SafeHouseController), typeof(SafeHouseItemDragController), typeof(BlackMarketController),
		typeof(JobSelectionController), typeof(CharacterCreationController), typeof(TutorialPromptController),
		typeof(PlayerStats), typeof(OverworldInventoryController), typeof(OverworldJournalController), typeof(Prefabs),
		typeof(ConfigData), typeof(GameDataController).Assembly.GetType("SteamAchievements"),
	};

	public static void Build()
	{
		var menu = Kit.Root<MainMenuController>("MainMenuCanvas");
		var root = menu.transform;
		menu.gameObject.AddComponent<Canvas>();
		menu.gameObject.AddComponent<CanvasScaler>();
		menu.CanvasGroup = menu.gameObject.AddComponent<CanvasGroup>();

		menu.MainMenuGo = Kit.Path(root, "MainMenu");
		Kit.Text(root, "MainMenu/Version/Text");
		Kit.Button(root, "MainMenu/Buttons/NewGame", "New Game");
		Kit.Button(root, "MainMenu/Buttons/ContinueGame", "Continue");
		Kit.Button(root, "MainMenu/Buttons/Settings", "Settings");
		Kit.Button(root, "MainMenu/Buttons/Exit", "Exit");

		menu.SavedGamesMenuGo = Kit.Path(root, "SavedGamesMenu");
		var slot = Kit.Button(root, "SavedGamesMenu/Slots/Data").transform;
		Kit.Add<Image>(slot, "PlayerGraphics/Portrait");
		foreach (var field in new[] { "Nickname", "Level", "Rank", "Gold", "Playtime" })
			Kit.Text(slot, field);
		Kit.Path(slot, "Selected").SetActive(false);
		slot.gameObject.SetActive(false);
		Kit.Button(root, "SavedGamesMenu/BackButton", "Back");
		Kit.Button(root, "SavedGamesMenu/DeleteButton", "Delete");
		Kit.Button(root, "SavedGamesMenu/NewGameButton", "New Game");
		Kit.Button(root, "SavedGamesMenu/LoadGameButton", "Load Game");
		menu.SavedGamesMenuGo.SetActive(false);

		menu.MainMenuCamera = Kit.Add<Camera>(root, "MainMenuCamera");
		menu.eventSystemController = Kit.Add<EventSystem>(root, "EventSystem");
		menu.eventSystemController.gameObject.AddComponent<StandaloneInputModule>();

		// The popups sit beside the menu, not under it: ShowMenu(false) turns the menu off for a mission, and the quest
		// popups the game registers (GameDataController.RegisterAllDataCallbacks) keep running during it.
		menu.popupController = Kit.Root<PopupController>("PopupController");
		Kit.Fill(menu.popupController);
		Kit.HideScreens(menu.popupController, false);

		Kit.Fill(menu);
		Kit.HideScreens(menu, false);
		BuildControllers();
	}

	// The controllers but those named: a scene played on its own in the editor holds them too (its
	// GameController makes the GameDataController).
	public static void BuildControllers(params Type[] except)
	{
		foreach (var type in Controllers)
		{
			if (Array.IndexOf(except, type) >= 0)
				continue;
			var go = new GameObject(type.Name, typeof(RectTransform));
			var c = go.AddComponent(type);
			Kit.Fill(c);
			Kit.HideScreens(c, true);
			if (c is TutorialPromptController prompts)
				TutorialPrompts.Build(prompts);
			if (c is JobSelectionController overworld)
				OverworldTutorial.Build(overworld);
		}
	}
}
