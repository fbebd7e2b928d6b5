using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// What the tests do as a player would, on top of GameHarness: click what a screen shows, answer a popup,
// start a new game from the menu, quit and start the game again on the same data folder.
public abstract class PlayTest : GameHarness
{
	protected PlayTest()
	{
		ResetStatics();
	}

	// A new run of the game starts with the game's statics as the program starts them (a static flag a
	// run leaves set, e.g. "showing quest rewards" after an error, would hold later runs up). Each
	// settable static of a value, text, event or empty reference is put back to what it held when the
	// tests were loaded; Singleton<T>'s are cleared.
	static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = new List<KeyValuePair<FieldInfo, object>>();

	[ModuleInitializer]
	internal static void TakeInitialStatics()
	{
		foreach (var type in typeof(GameDataController).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
				continue;
			try
			{
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly)
						continue;
					object value = f.GetValue(null);
					if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(System.Delegate).IsAssignableFrom(f.FieldType) || value == null)
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, value));
					else if (value is System.Collections.IList || value is System.Collections.IDictionary)
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(value)));
				}
			}
			catch (System.Exception)
			{
				// A type whose static initializer needs the running game is left as it is.
			}
		}
	}

	// A new collection of the same kind holding the same entries.
	static object Copy(object collection)
	{
		var copy = System.Activator.CreateInstance(collection.GetType());
		if (collection is System.Collections.IDictionary)
			foreach (System.Collections.DictionaryEntry e in (System.Collections.IDictionary)collection)
				((System.Collections.IDictionary)copy).Add(e.Key, e.Value);
		else
			foreach (var e in (System.Collections.IList)collection)
				((System.Collections.IList)copy).Add(e);
		return copy;
	}

	static void ResetStatics()
	{
		foreach (var entry in initialStatics)
		{
			bool collection = entry.Value is System.Collections.IList || entry.Value is System.Collections.IDictionary;
			entry.Key.SetValue(null, collection ? Copy(entry.Value) : entry.Value);
		}
		ResetSingletons();
	}

	// Singleton<T> keeps its instance and its "application is quitting" flag in statics, which a new
	// run of the game starts without (a run that quit would leave every instance null).
	static void ResetSingletons()
	{
		foreach (var type in typeof(GameDataController).Assembly.GetTypes())
		{
			var b = type.BaseType;
			if (type.IsAbstract || b == null || !b.IsGenericType || b.GetGenericTypeDefinition() != typeof(Singleton<>))
				continue;
			foreach (var name in new[] { "_instance", "applicationIsQuitting", "initializedThroughGetter" })
			{
				var f = b.GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
				f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
			}
		}
	}

	protected static GameDataController Data { get { return Singleton<GameDataController>.instance; } }
	protected static PlayerData Player { get { return Data.gameData.playerData; } }
	protected static MainMenuController Menu { get { return Singleton<MainMenuController>.instance; } }

	// Clicks the object as the event system would, then lets the frames after a click run.
	protected static void Click(Component c)
	{
		Click(c.gameObject);
	}

	protected static void Click(GameObject go)
	{
		Assert.True(UIHost.Click(PathOf(go)), "nothing to click at " + PathOf(go));
		Engine.Run(0.2f);
	}

	// The object's path for UIHost; clones of one template share a path, so "PATH#N" names the Nth of them
	// in hierarchy order.
	protected static string PathOf(GameObject go)
	{
		string path = UIHost.PathOf(go);
		var same = new List<GameObject>();
		Walk(go.transform.root, path, same);
		return same.Count > 1 ? path + "#" + (same.IndexOf(go) + 1) : path;
	}

	static void Walk(Transform t, string path, List<GameObject> same)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		if (UIHost.PathOf(t.gameObject) == path)
			same.Add(t.gameObject);
		foreach (Transform child in t)
			Walk(child, path, same);
	}

	// The active button whose label reads text (the answers of a popup).
	protected static Button Labelled(string text)
	{
		var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable
			&& b.GetComponentsInChildren<Text>().Any(t => t.text == text && t.GetComponentInParent<Button>() == b));
		Assert.True(button != null, "no button labelled " + text);
		return button;
	}

	protected static void Answer(string label)
	{
		Click(Labelled(label));
	}

	// The popup the main menu shows, with its title and body.
	protected static string PopupText()
	{
		var popup = Menu.popupController;
		return popup.IsShowing() ? popup.titleText.text + ": " + popup.bodyText.text : "";
	}

	// New Game from the main menu: the first empty slot, a nickname, the tutorials skipped or not, Create.
	protected void NewGame(string nickname = "Tester", bool skipTutorials = true)
	{
		Program.Run("click MainMenu/Buttons/NewGame");
		if (Menu.SavedGamesMenuGo.activeSelf)
			Program.Run("click SavedGamesMenu/NewGameButton");
		var creation = Singleton<CharacterCreationController>.instance;
		Assert.True(creation.IsShowing());
		Click(creation.nicknameInputField);
		Assert.True(UIHost.Type(nickname));
		if (skipTutorials)
			Click(creation.skipTutorialsButton);
		Click(creation.createButton);
		Engine.Run(2f);
	}

	// From the overworld, clicks a location (the bar, the safehouse, the black market) and waits out the drive.
	// A new game that plays the tutorials: the intro cutscene skipped (Escape held), into the first tutorial mission.
	protected void NewGameIntoTheFirstMission()
	{
		NewGame("Rookie", false);
		Engine.HoldKey(KeyCode.Escape);
		Engine.Run(2f);
		Engine.ReleaseKey(KeyCode.Escape);
		Engine.Run(15f);
	}

	protected static void DriveTo(System.Func<JobSelectionLocationController, GameObject> location)
	{
		var overworld = Singleton<JobSelectionController>.instance;
		Assert.True(overworld.IsShowing());
		Click(location(overworld.jobSelectionLocationController));
		Engine.Run(overworld.delayBetweenLocations + 1f);
	}

	// Quits and starts the game again, as a new run on the same data folder.
	protected void Restart()
	{
		Engine.Reset();
		UIHost.Reset();
		ResetStatics();
		StartGame();
	}

	protected string SavePath(int slot)
	{
		return System.IO.Path.Combine(dataDir, "gameData" + slot + ".dat");
	}

	protected static MissionSummaryController Summary { get { return Menu.popupController.postGameStatsController.missionSummaryController; } }

	// New game, the scouting unlock bought (and what prepare adds), a scouting offer picked on the board and started.
	protected void StartScoutingJob(System.Action prepare = null)
	{
		StartJob(JobSelectionMissionType.Scouting, FakeItemType.ScoutingJobsUnlock, null, prepare);
	}

	// New game, the job kind's unlock and the black market items of those ids bought (and what prepare adds), the first
	// offer of that kind on the board (whose mission passes pick, if given) picked and started.
	protected void StartJob(JobSelectionMissionType kind, FakeItemType unlock, System.Func<MissionControllerConfig, bool> pick = null,
		System.Action prepare = null, params string[] items)
	{
		StartGame();
		NewGame();
		Player.cheatModeEnabled = true;
		prepare?.Invoke();
		Data.BoughtItem(BlackMarketStoreItemConfigs.so.fakeItems.First(x => ((FakeItemStats)x.itemStats).fakeItemType == unlock));
		foreach (var id in items)
			Data.BoughtItem(BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.id == id));
		var board = Singleton<JobSelectionController>.instance;
		Click(board.jobSelectionLocationController.missions.First(x => x.gameObject.activeInHierarchy && x.jobSelectionMissionType == kind
			&& (pick == null || pick(x.missionConfig))));
		Click(board.missionStartButton);
		Engine.Run(15f);
		Assert.True(MainMenuController.IsInMission());
	}

	// Drags the first onto the second (a slot's item onto another slot), as the mouse would.
	protected static void Drag(Component from, Component to)
	{
		Assert.True(UIHost.Drag(PathOf(from.gameObject), PathOf(to.gameObject)), "nothing to drag at " + PathOf(from.gameObject));
		Engine.Run(0.2f);
	}

	// The dev panel's P collects one of the level's clues, once for each of count.
	protected static void CollectClues(int count)
	{
		DevPanel();
		for (int i = 0; i < count; i++)
		{
			Program.Run("key P");
			Engine.Run(3f);
		}
	}

	protected static void Walk(KeyCode key, float seconds)
	{
		Engine.HoldKey(key);
		Engine.Run(seconds);
		Engine.ReleaseKey(key);
		Engine.Run(0.3f);
	}

	// F9 shows the dev panel (cheat mode is on), whose keys and buttons then work.
	protected static void DevPanel()
	{
		Program.Run("key F9");
	}

	// Steps toward a point, along the axis it is farther on, until within that distance of it.
	protected static void WalkTo(Vector3 to, float within, float step = 0.2f)
	{
		var player = Singleton<PlayerController>.instance.transform;
		for (int i = 0; i < 100 && Vector3.Distance(player.position, to) > within; i++)
		{
			var way = to - player.position;
			Walk(Mathf.Abs(way.x) > Mathf.Abs(way.z) ? (way.x > 0 ? KeyCode.D : KeyCode.A) : (way.z > 0 ? KeyCode.W : KeyCode.S), step);
		}
	}

	// The trap in slot 6 taken in hand and set down on a free spot of floor next to the player (the mouse tries the
	// spots around the player, nearest `near` first, until the silhouette shows it may go there), then left to settle.
	protected static TrapItemMono PlaceTrap(Vector3 near)
	{
		var player = Singleton<PlayerController>.instance.transform;
		Program.Run("key Alpha6");
		Engine.Run(1f);
		var placer = Object.FindObjectOfType<ItemPlacerStats>();
		foreach (var spot in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right }.Select(d => player.position + d)
			.OrderBy(p => Vector3.Distance(p, near)))
		{
			var at = Camera.main.WorldToScreenPoint(spot);
			Engine.SetMousePosition(at.x, at.y);
			Engine.Run(0.3f);
			if (placer.CanPlace() == ItemPlacerStatsPlacingStatusType.CanPlace)
				break;
		}
		Engine.PressKey(KeyCode.Mouse0);
		Engine.Run(2.5f);
		return TrapItem.AllTraps.Last();
	}

	// The camera follows the player: the mouse goes where the object shows once the view has caught up.
	protected static void MouseOver(GameObject go)
	{
		Engine.Run(1f);
		var at = Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
		Engine.SetMousePosition(at.x, at.y);
		Engine.Run(0.2f);
	}

	// Back at the van: the trunk opens with the inventory key and its Retreat button ends the mission.
	protected static void Retreat()
	{
		WalkTo(Singleton<TrunkInventoryController>.instance.transform.position, 2.5f);
		Program.Run("key I");
		Engine.Run(0.5f);
		Assert.True(UIHost.Click("UI/Main/TrunkInventory/RetreatButton"));
		Engine.Run(20f);
	}

	protected static string Row(MissionSummarySectionController section, string title)
	{
		var row = section.GetComponentsInChildren<MissionSummarySectionStatController>().FirstOrDefault(x => x.titleText.text == title);
		return row == null ? null : row.valueText.text;
	}
}
