using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Scene "Start": the main menu canvas with its controller and the screens it holds, named and nested as
// MainMenuController.Awake finds them.
public static class StartScene
{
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

		Kit.Fill(menu);
		Kit.HideScreens(menu, false);
	}
}
