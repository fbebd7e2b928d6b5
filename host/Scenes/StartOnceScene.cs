using UnityEngine;

// Scene "StartOnce": what is set up once per run, loaded additively by the first main menu (MainMenuController
// guards it with a static). That is the Steam connection, which keeps itself loaded across the menu's reloads
// of "Start"; everything the menu and the game reach through Singleton<T>.instance is in "Start".
public static class StartOnceScene
{
	public static void Build()
	{
		var steam = new GameObject("SteamManager");
		steam.AddComponent<SteamManager>();
		Object.DontDestroyOnLoad(steam);
	}
}
