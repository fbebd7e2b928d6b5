/*
 * Runs the front-end menu and the overworld's keyboard handling for the game. On the first Awake
 * it additively loads the StartOnce scene, then initialises cursors, analytics and save callbacks,
 * and either shows splash screens or goes straight to Setup for music and cursor. Its buttons lead
 * to character creation, a save-slot list or a loaded game, and LoadGame swaps the main menu for
 * the overworld or the intro cutscene. LoadMission loads a mission scene additively and hides the
 * menu, and ExitCurrentGameSlot resets the shared GameController statics and reloads the Start
 * scene. The static isInMission flag and the menuList screen stack tie these paths together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MainMenuController : Singleton<MainMenuController>
{
	/// <summary>
	/// Static, so it keeps its value across scene loads. LoadMissionCo sets it true after the fade,
	/// ExitCurrentGameSlot clears it, and Update skips all overworld input while it is true.
	/// </summary>
	public static bool isInMission = false;
	public static void SetIsInMission(bool state) { isInMission = state; }
	public static bool IsInMission() { return isInMission; }

	public static Vector2 ReferenceScreenResolution = new Vector2(1920, 1080);

	public Texture2D genericMouseIcon;

	public Sprite buttonBgOn;
	public Sprite buttonBgOff;

	/// <summary>
	/// Passed as the crossfade and idle durations to SoundController.CrossFadeMusic whenever the
	/// menu music is started, both in Setup and in ExitCurrentGameSlot.
	/// </summary>
	public float CrossfadeMusicTimeBetweenLocations;
	public float CrossfadeMusicIdleTimeBetweenLocations;
	public float CrossfadeOverworldFromMainMenuExtraTime;

	/// <summary>
	/// Flipped by F9 in Update, and only while inside a game in the editor or with cheat mode on.
	/// OnGUI draws nothing while this is false.
	/// </summary>
	public bool isShowingCheats { get; private set; }
	/// <summary>
	/// Used as a stack of screens. Awake pushes MainMenuGo, the slot menus push SavedGamesMenuGo,
	/// OnBackClicked pops it, and LoadGame clears it so that only the overworld remains.
	/// </summary>
	private List<GameObject> menuList = new List<GameObject>();
	public CanvasGroup CanvasGroup;
	public Camera MainMenuCamera;
	/// <summary>
	/// Static, so it outlives scene reloads. Only the first Awake of the process loads StartOnce
	/// and runs MyAwake and MyStart; any later Awake only re-registers the data callbacks.
	/// </summary>
	static bool hasLoadedStartOnce = false;

	public GameObject MainMenuGo;
	public GameObject SavedGamesMenuGo;

	/// <summary>
	/// True while in the New Game flow. RefreshSaveSlots reads it to keep the Load button hidden,
	/// so picking a filled slot there offers only Delete.
	/// </summary>
	private bool isViewingNewGameSlots;
	/// <summary>
	/// The slot highlighted in the slot list. It is only written to PlayerPrefs, through
	/// currentSaveSlotIndex, when New Game or Load Game is pressed on that list.
	/// </summary>
	private int currentSelectedSaveSlot;
	/// <summary>
	/// The template row that slot entries are cloned from. Clones are placed under the same parent
	/// and tracked in slotDataGos so they can be destroyed on the next rebuild.
	/// </summary>
	private GameObject slotDataGo;
	private List<GameObject> slotDataGos = new List<GameObject>();

    /// <summary>
    /// Backed by PlayerPrefs under "SavedSlotIndex", so the chosen slot persists between sessions.
    /// It reads 0 when the key has never been set.
    /// </summary>
    public int currentSaveSlotIndex
    {
        get
        {
            return PlayerPrefs.GetInt("SavedSlotIndex", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("SavedSlotIndex", value);
        }
    }

	public QuickMenuController quickMenuController;
	public SkillUpgradeTable skillUpgradeTable;
	public PopupController popupController;
	public ItemDataInfoPopup itemDataInfoPopup;
	public EventSystem eventSystemController;

	public MainMenuLocationType currentMainMenuLocation;

	/// <summary>
	/// Picks the CanvasScaler axis from the aspect ratio. For example, 1920x1080 gives 1.78, which
	/// is at least 1.75, so it matches height (1). A 1280x1024 screen gives 1.25, so it matches
	/// width (0).
	/// </summary>
	public void OnResolutionChanged(int width, int height)
	{
		var ratio = (float)width / (float)height;

		if (ratio < 1.75f)
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
		}
		else
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
		}
	}

	/// <summary>
	/// Turns the menu object, the loading screen's audio listener, the menu camera and the UI event
	/// system on or off together. When showing, it creates a new EventSystem with a
	/// StandaloneInputModule if none is referenced, so the menu buttons can still receive input.
	/// </summary>
	public void ShowMenu(bool state)
	{
		gameObject.SetActive(state);
		Singleton<LoadingScreenController>.instance.audioListener.enabled = state;
		MainMenuCamera.gameObject.SetActive(state);

		if (state)
		{
			if (eventSystemController != null)
			{
				eventSystemController.gameObject.SetActive(true);
			}
			else
			{
				GameObject eventSystemGo = new GameObject("EventSystem");
				eventSystemController = eventSystemGo.AddComponent<EventSystem>();
				eventSystemGo.AddComponent<StandaloneInputModule>();
			}
		}
		else
		{
			if (eventSystemController != null)
			{
				eventSystemController.gameObject.SetActive(false);
			}
		}
	}

	public MyAudioEventData deleteSaveFileAudio;

	bool canHoverHotspots = true;

	/// <summary>
	/// Two overloads share one name: the one without arguments reads the hover flag and the one
	/// taking a bool sets it.
	/// </summary>
	public bool CanHoverHotspots() { return canHoverHotspots; }
	public void CanHoverHotspots(bool state) { canHoverHotspots = state; }

	/// <summary>
	/// Treats menuList as a stack. It hides the top screen, removes it, and then shows the screen
	/// that is now on top.
	/// </summary>
	public void OnBackClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		if (menuList.Count > 0)
		{
			menuList.Last().SetActive(false);
			menuList.RemoveAt(menuList.Count - 1);
			menuList.Last().SetActive(true);
		}
	}

	public void AddScreenToMenuList(GameObject go)
	{
		menuList.Add(go);
	}

	/// <summary>
	/// Waits frame by frame until the additive StartOnce load reports done. Only then does it run
	/// MyAwake and MyStart, because their calls reach singletons such as GameDataController and
	/// LoadingScreenController.
	/// </summary>
	IEnumerator LoadStartOnceCo()
	{
		AsyncOperation ao = SceneManager.LoadSceneAsync("StartOnce", LoadSceneMode.Additive);

		while (!ao.isDone)
			yield return null;

		MyAwake();
		MyStart();
	}

	/// <summary>
	/// Resets every GameController static tied to the current run before leaving. It then fades out
	/// the bar chatter, crossfades back to the menu music and lets GameDataController close the
	/// slot.
	/// </summary>
	public void ExitCurrentGameSlot(bool quittingFromMission = false)
	{
		isInMission = false;
		GameController.HasEndedMission = false;
		GameController.DidLoadFromMenu = false;
		GameController.Config = null;
		GameController.LoadedSceneName = SceneName.None;
		GameController.EngineDrivingAudioSource = null;

		Singleton<BarController>.instance.FadeOutBarChatterAudio();

		Singleton<SoundController>.instance.CrossFadeMusic(AudioEventData.instance.MenuMusic,
														   Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations,
                                                           Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
		
		Singleton<GameDataController>.instance.ExitCurrentGameSlot(quittingFromMission);
		// Turned back on here because ShowMenu(false) switches this listener off when a mission
		// loads.
		Singleton<LoadingScreenController>.instance.audioListener.enabled = true;
		// LoadScene without a mode uses Single, so every loaded scene, mission scenes included, is
		// replaced by Start.
		SceneManager.LoadScene(SceneName.Start.ToString());
	}

	/// <summary>
	/// Wires the UI by fixed child paths under this object, so renaming a child in the hierarchy
	/// makes the matching Find return null. The two data-setup branches depend on the static
	/// hasLoadedStartOnce.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (!hasLoadedStartOnce)
		{
			hasLoadedStartOnce = true;
			// The coroutine finishes after Awake returns, so MyAwake and MyStart run some frames
			// after the button listeners below are already attached.
			StartCoroutine(LoadStartOnceCo());
		}
		else
		{
			Singleton<GameDataController>.instance.RegisterAllDataCallbacks();
		}

		// hook up UI events
		transform.Find("MainMenu/Version/Text").GetComponent<Text>().text = string.Format("version {0}", GameSettingsConfig.so.versionNumber);
		transform.Find("MainMenu/Buttons/NewGame").GetComponent<Button>().onClick.AddListener(OnNewGameClicked);
		transform.Find("MainMenu/Buttons/ContinueGame").GetComponent<Button>().onClick.AddListener(OnContinueGameClicked);
		transform.Find("MainMenu/Buttons/Settings").GetComponent<Button>().onClick.AddListener(OnSettingsClicked);
		transform.Find("MainMenu/Buttons/Exit").GetComponent<Button>().onClick.AddListener(OnExitClicked);

		slotDataGo = transform.Find("SavedGamesMenu/Slots/Data").gameObject;
		transform.Find("SavedGamesMenu/BackButton").GetComponent<Button>().onClick.AddListener(OnBackClicked);
		transform.Find("SavedGamesMenu/DeleteButton").GetComponent<Button>().onClick.AddListener(OnDeleteSlotClicked);
		transform.Find("SavedGamesMenu/NewGameButton").GetComponent<Button>().onClick.AddListener(OnNewGameSlotClicked);
		transform.Find("SavedGamesMenu/LoadGameButton").GetComponent<Button>().onClick.AddListener(OnLoadGameSlotClicked);

		// Seeds the screen stack so that OnBackClicked from the slot list returns here.
		AddScreenToMenuList(MainMenuGo);
	}

	void MyAwake()
	{
		MouseCursors.Init();
		AnalyticsController.Init();

		Singleton<GameDataController>.instance.RegisterAllDataCallbacks();
	}

	/// <summary>
	/// Enables or greys out Continue depending on whether any save exists, with slot 0 as the
	/// default when none does. It then either hands control to the splash screens or calls Setup
	/// directly.
	/// </summary>
	void MyStart()
	{
		if (Singleton<GameDataController>.instance.HasSavedGame())
		{
			PopulateMenusWithGameData();
		}
		else
		{
			currentSaveSlotIndex = 0;
			transform.Find("MainMenu/Buttons/ContinueGame").gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0.5f;
			transform.Find("MainMenu/Buttons/ContinueGame").GetComponent<Button>().interactable = false;
		}

		if (GameSettingsConfig.so.showBallisticSplashScreen)
		{
			Cursor.visible = false;
			// Setup runs from OnSplashComplete once the splash controller raises OnComplete, and
			// the cursor stays hidden until then.
			Singleton<LoadingScreenController>.instance.splashScreenController.OnComplete += OnSplashComplete;
			Singleton<LoadingScreenController>.instance.ShowSplashScreens();
		}
		else
		{
			Setup();
		}
	}

	void OnSplashComplete()
	{
		Setup();
	}

	void Setup()
	{
		// Uses the monitor's current resolution to pick the canvas match axis on first show.
		OnResolutionChanged(Screen.currentResolution.width, Screen.currentResolution.height);
		Cursor.visible = true;
		MouseCursors.UpdateMouseIcon(CursorType.Generic);

		// start the menu music
		Singleton<SoundController>.instance.CrossFadeMusic(AudioEventData.instance.MenuMusic,
														   Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations,
                                                           Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
	}

	/// <summary>
	/// When saves exist, it opens the full slot list with the first empty slot preselected, so the
	/// New button is the one shown. With no saves it goes straight to character creation, using the
	/// slot index that MyStart set to 0.
	/// </summary>
	void OnNewGameClicked()
	{
		isViewingNewGameSlots = true;
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		MainMenuGo.SetActive(false);

		// go to saved slots and press new game loading at the first empty slot
		if (Singleton<GameDataController>.instance.HasSavedGame())
		{
			currentSelectedSaveSlot = Singleton<GameDataController>.instance.GetNextEmptySaveSlot();
			SavedGamesMenuGo.SetActive(true);
			AddScreenToMenuList(SavedGamesMenuGo);
			RefreshSaveSlots();
		}
		else
		{
			// go straight to character creation
			Singleton<CharacterCreationController>.instance.Show();
		}
	}

	/// <summary>
	/// With more than one save, it lists only the filled slots and preselects the first. With a
	/// single save, it finds that slot, stores it as current and loads it after the travel delay
	/// behind the loading screen.
	/// </summary>
	void OnContinueGameClicked()
	{
		isViewingNewGameSlots = false;
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		if (Singleton<GameDataController>.instance.HasMutlipleSavedGames())
		{
			// show save slots
			SavedGamesMenuGo.SetActive(true);
			AddScreenToMenuList(SavedGamesMenuGo);

			foreach (var go in slotDataGos)
			{
				Destroy(go);
			}
			slotDataGos.Clear();
			// New Game is hidden in this list because only filled slots appear here.
			transform.Find("SavedGamesMenu/NewGameButton").gameObject.SetActive(false);

			for (int i = 0; i < GameDataController.SAVE_SLOT_COUNT; i++)
			{
				// A copy of the loop variable is made so that each click lambda keeps its own slot
				// index; a C# for-loop variable is shared across iterations.
				var localI = i;
				var _gameData = Singleton<GameDataController>.instance.GetGameData(localI);
				if (_gameData != null)
				{
					GameObject slot = Instantiate(slotDataGo, slotDataGo.transform.parent);
					// The slot index is kept in the object's name so that int.Parse at the end can
					// recover which save the first listed row belongs to.
					slot.name = localI.ToString();
					slot.SetActive(true);
					slotDataGos.Add(slot);

					slot.transform.GetComponent<Button>().onClick.RemoveAllListeners();

					slot.transform.FindChild("PlayerGraphics/Portrait").GetComponent<Image>().sprite = _gameData.playerData.GetPortrait();
					slot.transform.FindChild("Nickname").GetComponent<Text>().text = string.Format("{0}", _gameData.playerData.nickname);
					slot.transform.FindChild("Rank").GetComponent<Text>().text = string.Format("RANK: {0}", Singleton<GameDataController>.instance.GetPlayerReputation().ToPrettyRank());
					slot.transform.FindChild("Level").GetComponent<Text>().text = string.Format("LEVEL {0} {1}", _gameData.playerData.level, _gameData.playerData.className);
					slot.transform.FindChild("Gold").GetComponent<Text>().text = string.Format("CASH {0}", _gameData.playerData.gold);

					var secondsPlayed = _gameData.playerData.totalPlayTime;
					// Splits seconds into hours, minutes and seconds through fractional hours. For
					// example, 3725 seconds gives 1.0347 hours, so hour is 1. The fraction times
					// 60 is 2.083, so min2 is 2, and 0.083 times 60 gives 5 seconds. The "00"
					// format rounds the float seconds to a whole number.
					var min = secondsPlayed / 3600f;
					var hour = Mathf.FloorToInt(min);
					var sec = (min % 1) * 60;
					var min2 = Mathf.FloorToInt(sec);
					var sec2 = (sec % 1) * 60;

					slot.transform.FindChild("Playtime").GetComponent<Text>().text = string.Format("Total Playtime: {0:00}h:{1:00}m:{2:00}s", hour, min2, sec2);

					slot.transform.GetComponent<Button>().onClick.AddListener(() =>
					{
						MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);
						currentSelectedSaveSlot = localI;
						foreach (var go in slotDataGos)
						{
							go.transform.FindChild("Selected").gameObject.SetActive(false);
						}
						slot.transform.FindChild("Selected").gameObject.SetActive(true);

						transform.Find("SavedGamesMenu/DeleteButton").gameObject.SetActive(true);
						transform.Find("SavedGamesMenu/LoadGameButton").gameObject.SetActive(true);
					});
				}
			}

			// Preselects the first filled slot, with its Delete and Load buttons visible, so Load
			// works without a click on a row.
			currentSelectedSaveSlot = int.Parse(slotDataGos[0].name);
			foreach (var go in slotDataGos)
			{
				go.transform.FindChild("Selected").gameObject.SetActive(false);
			}
			slotDataGos[0].transform.FindChild("Selected").gameObject.SetActive(true);

			transform.Find("SavedGamesMenu/DeleteButton").gameObject.SetActive(true);
			transform.Find("SavedGamesMenu/LoadGameButton").gameObject.SetActive(true);
		}
		else
		{
			// just one save file - find it and load it
			Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);

			if (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio != null)
			{
				MyEventController.PlayAudioEvent(Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio);
			}

			// Stays 0 if the search finds no filled slot; otherwise it is the lowest filled slot
			// index.
			var index = 0;
			for (int i = 0; i < GameDataController.SAVE_SLOT_COUNT; i++)
			{
				var localI = i;
				var _gameData = Singleton<GameDataController>.instance.GetGameData(localI);
				if (_gameData != null)
				{
					index = i;
					break;
				}
			}
			currentSaveSlotIndex = index;

			// The load is delayed by the same delayBetweenLocations the travel audio uses, so it
			// happens while the loading screen covers the menu.
			this.ExecuteAfter(Singleton<JobSelectionController>.instance.delayBetweenLocations, () =>
			{
				LoadGame(currentSaveSlotIndex);
				Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
			});
		}
	}

	/// <summary>
	/// Loads the slot's data, re-enables Continue and hides the slot list. A completed first
	/// tutorial quest leads to the overworld; otherwise the intro cutscene plays.
	/// </summary>
	void LoadGame(int slotIndex)
	{
		Singleton<GameDataController>.instance.LoadGame(slotIndex);

		PopulateMenusWithGameData();
		SavedGamesMenuGo.SetActive(false);

		// show overworld if they have done the tutorial or the cutscene otherwise
		if (Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.tutorial1Quest))
		{
			var overworld = Singleton<JobSelectionController>.instance.Show(CrossfadeOverworldFromMainMenuExtraTime);
			Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests();
			MainMenuGo.SetActive(false);

			// The stack is reset so that back navigation cannot return to the main menu or the
			// slot list from the overworld.
			menuList.Clear();
			AddScreenToMenuList(overworld);
		}
		else
		{
			Singleton<CutsceneController>.instance.Show(CutsceneType.Intro);
		}
	}

	void OnSettingsClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		popupController.settingsController.Show();
	}

	void OnExitClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		Application.Quit();
	}

	/// <summary>
	/// Asks for confirmation first, and deletion happens only inside the Yes action. After
	/// deleting, it rebuilds the slot list and then re-enables or greys out Continue depending on
	/// whether any save remains.
	/// </summary>
	void OnDeleteSlotClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		var actions = new List<PopupWindowAction>();

		PopupWindowAction action = new PopupWindowAction("Yes");
		action.action = () =>
		{
			MyEventController.PlayAudioEvent(deleteSaveFileAudio);
			Singleton<GameDataController>.instance.DeleteSaveFile(currentSelectedSaveSlot);
			// Rebuilds the rows so the deleted slot now appears as "[empty slot]". The current
			// selection is kept, which now shows New instead of Delete and Load.
			RefreshSaveSlots();

			if (Singleton<GameDataController>.instance.HasSavedGame())
			{
				PopulateMenusWithGameData();
			}
			else
			{
				currentSaveSlotIndex = 0;
				// grey out continue game button
				transform.Find("MainMenu/Buttons/ContinueGame").gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0.5f;
				transform.Find("MainMenu/Buttons/ContinueGame").GetComponent<Button>().interactable = false;
			}
		};
		actions.Add(action);

		// The slot's data is read before the popup opens so the player's nickname can appear in
		// the warning text.
		var gameData = Singleton<GameDataController>.instance.GetGameData(currentSelectedSaveSlot);
		popupController.Show("Are you sure?", "Do you really want to delete [" + gameData.playerData.nickname + "'s] save slot? (This can't be undone, you will lose everything)", actions, false);
	}

	void OnNewGameSlotClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		// The selected empty slot becomes the persisted current slot before character creation
		// opens, so it is the value any later read of currentSaveSlotIndex sees.
		currentSaveSlotIndex = currentSelectedSaveSlot;
		Singleton<CharacterCreationController>.instance.Show();
	}

	/// <summary>
	/// Stores the highlighted slot as current, fades in the loading screen and plays the travel
	/// audio. The load then runs after the travel delay.
	/// </summary>
	void OnLoadGameSlotClicked()
	{
		MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

		currentSaveSlotIndex = currentSelectedSaveSlot;

		Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);

		if (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio != null)
		{
			MyEventController.PlayAudioEvent(Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio);
		}

		this.ExecuteAfter(Singleton<JobSelectionController>.instance.delayBetweenLocations, () =>
		{
			LoadGame(currentSaveSlotIndex);
			Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
		});
	}

	/// <summary>
	/// Destroys the old rows and builds one row for every slot index, empty ones included. Each
	/// selection runs the same button rules: Delete if the slot is filled, New if it is empty, and
	/// Load only if it is filled and not in the New Game flow. For example, in the New Game flow
	/// with empty slot 2 selected, only New shows.
	/// </summary>
	void RefreshSaveSlots()
	{
		foreach (var go in slotDataGos)
		{
			Destroy(go);
		}
		slotDataGos.Clear();

		for (int i = 0; i < GameDataController.SAVE_SLOT_COUNT; i++)
		{
			var localI = i;
			var gameData = Singleton<GameDataController>.instance.GetGameData(i);
			GameObject slot = Instantiate(slotDataGo, slotDataGo.transform.parent);
			slot.SetActive(true);
			slotDataGos.Add(slot);

			// The Delete, New and Load buttons only change on the preselected row, so they match
			// currentSelectedSaveSlot without a click.
			if (currentSelectedSaveSlot == i)
			{
				slot.transform.FindChild("Selected").gameObject.SetActive(true);
				transform.Find("SavedGamesMenu/DeleteButton").gameObject.SetActive(gameData != null ? true : false);
				transform.Find("SavedGamesMenu/NewGameButton").gameObject.SetActive(gameData == null ? true : false);
				transform.Find("SavedGamesMenu/LoadGameButton").gameObject.SetActive(!isViewingNewGameSlots && gameData != null ? true : false);
			}

			// Clones copy the template's persistent listeners, so clearing first keeps only the
			// lambda below.
			slot.transform.GetComponent<Button>().onClick.RemoveAllListeners();
			slot.transform.GetComponent<Button>().onClick.AddListener(() =>
			{
				MyEventController.PlayAudioEvent(AudioEventData.instance.MenuUIItemClicked);

				currentSelectedSaveSlot = localI;
				slotDataGos.ForEach(x => x.transform.FindChild("Selected").gameObject.SetActive(false));

				slot.transform.FindChild("Selected").gameObject.SetActive(true);

				transform.Find("SavedGamesMenu/DeleteButton").gameObject.SetActive(gameData != null ? true : false);
				transform.Find("SavedGamesMenu/NewGameButton").gameObject.SetActive(gameData == null ? true : false);
				transform.Find("SavedGamesMenu/LoadGameButton").gameObject.SetActive(!isViewingNewGameSlots && gameData != null ? true : false);
			});

			if (gameData != null)
			{
				slot.transform.FindChild("PlayerGraphics/Portrait").GetComponent<Image>().sprite = gameData.playerData.GetPortrait();
				slot.transform.FindChild("Nickname").GetComponent<Text>().text = string.Format("{0}", gameData.playerData.nickname);
				slot.transform.FindChild("Rank").GetComponent<Text>().text = string.Format("RANK: {0}", Singleton<GameDataController>.instance.GetPlayerReputation().ToPrettyRank());
				slot.transform.FindChild("Level").GetComponent<Text>().text = string.Format("LEVEL {0} {1}", gameData.playerData.level, gameData.playerData.className);
				slot.transform.FindChild("Gold").GetComponent<Text>().text = string.Format("CASH {0}", gameData.playerData.gold);

				// Same hour, minute and second split as in OnContinueGameClicked: 3725 seconds
				// shows as 01h:02m:05s.
				var secondsPlayed = gameData.playerData.totalPlayTime;
				var min = secondsPlayed / 3600f;
				var hour = Mathf.FloorToInt(min);
				var sec = (min % 1) * 60;
				var min2 = Mathf.FloorToInt(sec);
				var sec2 = (sec % 1) * 60;

				slot.transform.FindChild("Playtime").GetComponent<Text>().text = string.Format("Total Playtime: {0:00}h:{1:00}m:{2:00}s", hour, min2, sec2);
			}
			else
			{
				// Empty slots hide every detail field and show only the placeholder nickname.
				slot.transform.FindChild("PlayerGraphics/Portrait").gameObject.SetActive(false);
				slot.transform.FindChild("Nickname").GetComponent<Text>().text = "[empty slot]";
				slot.transform.FindChild("Rank").gameObject.SetActive(false);
				slot.transform.FindChild("Level").gameObject.SetActive(false);
				slot.transform.FindChild("Playtime").gameObject.SetActive(false);
				slot.transform.FindChild("Gold").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Used after any save exists or is loaded; its only effect is to make Continue fully opaque
	/// and clickable again.
	/// </summary>
	void PopulateMenusWithGameData()
	{
		// make sure continue button isn't grey anymore
		transform.Find("MainMenu/Buttons/ContinueGame").gameObject.GetOrAddComponent<CanvasGroup>().alpha = 1f;
		transform.Find("MainMenu/Buttons/ContinueGame").GetComponent<Button>().interactable = true;
	}
	
	/// <summary>
	/// Reports the mission to analytics, clears GameController statics, then sets the config and
	/// scene to load before starting the async load. The first tutorial mission config is matched
	/// by reference and always loads the Tutorial1 scene; every other config uses its own
	/// sceneToLoad.
	/// </summary>
	public void LoadMission(MissionControllerConfig config)
    {
        var analyticsId = "loadMission";
        var data = new Dictionary<string, object>();
        data.Add("missionType", config.missionType);
        data.Add("title", config.title);
        data.Add("location", config.location);

        AnalyticsController.TrackEvent(analyticsId, data);

		GameController.ClearAllStaticVariables();

		GameController.Config = config;
		GameController.DidLoadFromMenu = true;

		if (GameController.Config == QuestConfigs.so.tutorial1MissionConfig)
		{
			GameController.LoadedSceneName = SceneName.Tutorial1;
		}
		else
		{
			GameController.LoadedSceneName = GameController.Config.sceneToLoad;
		}

		Singleton<GameDataController>.instance.CleanUpPlayersInventoryFromEmptyItems();

		StartCoroutine(LoadMissionCo());
	}

	/// <summary>
	/// Turns off menu input, removes any tutorial checklist singleton and hides the main menu. It
	/// then fades in the loading screen for 0.25 seconds before starting the scene load.
	/// </summary>
	IEnumerator LoadMissionCo()
	{
		// hide the menu
		eventSystemController.gameObject.SetActive(false);

		if (Singleton<TutorialChecklistController>.HasInstance())
		{
			Singleton<TutorialChecklistController>.DestroyInstance();
		}

		MainMenuGo.SetActive(false);

		Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.25f, false);
		yield return new WaitForSeconds(0.25f);

		// Set before the load starts, so Update ignores overworld keys while the mission scene is
		// loading.
		isInMission = true;
        
        AsyncOperation ao = SceneManager.LoadSceneAsync(GameController.LoadedSceneName.ToString(), LoadSceneMode.Additive);
		yield return ao;
		// Makes the mission scene the active one, so objects created from here on go into it
		// rather than into the menu's scene.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(GameController.LoadedSceneName.ToString()));

		// This comes last because deactivating this object in ShowMenu stops any coroutine running
		// on it.
		ShowMenu(false);
	}

	/// <summary>
	/// Each frame it handles the cheat toggle, then Escape and hotkeys, with different rules inside
	/// and outside a loaded game. Inside a game, keys only act when nothing is loading and no
	/// cutscene, dialogue, quest reward, popup or mission is active.
	/// </summary>
	private void Update()
	{
		if (Singleton<GameDataController>.HasInstance() && Singleton<GameDataController>.instance.IsWithinGame())
		{
			if (Application.isEditor || Singleton<GameDataController>.instance.gameData.playerData.cheatModeEnabled)
			{
				if (Input.GetKeyDown(KeyCode.F9))
				{
					isShowingCheats = !isShowingCheats;
				}
			}
		}

		if (Singleton<GameDataController>.instance.IsWithinGame())
		{
			if (!Singleton<LoadingScreenController>.instance.IsLoading() &&
				!Singleton<CutsceneController>.instance.IsShowingCutscene() &&
				!Singleton<DialogueController>.instance.IsShowingDialogue() &&
				!DialogueController.IsShowingQuestRewards() &&
				!popupController.IsShowing() &&
				!IsInMission())
			{
				// Escape closes the innermost open layer first. The order is the pause menu with
				// any settings or key rebinding, then the journal, inventory and skill table, then
				// the current location's own windows. At the job selection map with no job info
				// open, Escape opens the pause menu instead.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (popupController.pauseMenuController.IsShowing())
					{
						if (SettingsMenuController.IsShowing())
						{
							if (popupController.settingsController.IsChangingKeyBinding())
							{
								popupController.settingsController.CancelChangingKeyBinding();
							}
							else
							{
								popupController.settingsController.OnBackClicked();
							}
						}
						else
						{
							popupController.pauseMenuController.Show(false);
						}
					}
					else if (Singleton<OverworldJournalController>.instance.IsShowing())
					{
						Singleton<OverworldJournalController>.instance.Show(false);
					}
					else if (Singleton<OverworldInventoryController>.instance.IsShowing())
					{
						Singleton<OverworldInventoryController>.instance.Show(false);
					}
					else if (skillUpgradeTable.IsShowing())
					{
						skillUpgradeTable.Show(false, currentMainMenuLocation == MainMenuLocationType.Safehouse, false);
					}
					else if (currentMainMenuLocation == MainMenuLocationType.Safehouse)
					{
						if (Singleton<SafeHouseController>.instance.IsShowingInventory() ||
						    Singleton<SafeHouseController>.instance.IsShowingCraftingTable())
						{
							Singleton<SafeHouseController>.instance.ForceHideAllWindows();
						}
						else
						{
							Singleton<SafeHouseController>.instance.OnBackClicked();
						}
					}
					else if (currentMainMenuLocation == MainMenuLocationType.Bar)
					{
						if (Singleton<BarController>.instance.blueprintShopController.IsShowing())
						{
							Singleton<BarController>.instance.blueprintShopController.Show(false);
						}
						else if (Singleton<BarController>.instance.blackjackController.IsShowing())
						{
							Singleton<BarController>.instance.blackjackController.OnLeaveClicked();
						}
						else
						{
							Singleton<BarController>.instance.OnBackClicked();
						}
					}
					else if (currentMainMenuLocation == MainMenuLocationType.BlackMarket)
					{
						if (Singleton<BlackMarketController>.instance.IsShowingTabs())
						{
							Singleton<BlackMarketController>.instance.HideTabs();
						}
						else
						{
							Singleton<BlackMarketController>.instance.OnBackClicked();
						}
					}
					else if (currentMainMenuLocation == MainMenuLocationType.JobSelection)
					{
						if (Singleton<JobSelectionController>.instance.jobInfo.IsShowing())
						{
							Singleton<JobSelectionController>.instance.jobInfo.Hide();
						}
						else
						{
							popupController.pauseMenuController.Show(true);
						}
					}
				}

				// Hotkeys are ignored while paused. The else-if chain lets at most one of journal,
				// inventory or skills toggle per frame, in that order.
				if (!popupController.pauseMenuController.IsShowing())
				{
					if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Journal)))
					{
						Singleton<OverworldJournalController>.instance.Toggle();
					}
					else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Inventory)))
					{
						Singleton<OverworldInventoryController>.instance.Toggle();
					}
					else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Skills)))
					{
						skillUpgradeTable.Toggle(currentMainMenuLocation == MainMenuLocationType.Safehouse, false);
					}
				}
			}
		}
		else
		{
			// Outside a game, Escape backs out of settings or key rebinding, then character
			// creation, then the slot list. If none of these is open, it hides the pause menu.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (!Singleton<LoadingScreenController>.instance.IsLoading())
				{
					if (SettingsMenuController.IsShowing())
					{
						if (popupController.settingsController.IsChangingKeyBinding())
						{
							popupController.settingsController.CancelChangingKeyBinding();
						}
						else
						{
							popupController.settingsController.OnBackClicked();
						}
					}
					else if (Singleton<CharacterCreationController>.instance.IsShowing())
					{
						Singleton<CharacterCreationController>.instance.OnBackClicked();
					}
					else if (SavedGamesMenuGo.activeSelf)
					{
						OnBackClicked();
					}
					else
					{
						popupController.pauseMenuController.Show(false);
					}
				}
			}
		}
	}

	bool isGuiButtonsToggledOff = false;
	/// <summary>
	/// An immediate-mode cheat panel drawn only while isShowingCheats is on. GUILayout.Button
	/// returns true in the event where it was clicked, and each else-if chain acts on one button
	/// per event.
	/// </summary>
	private void OnGUI()
	{
		if (!isShowingCheats) return;

		// The label shows the action the next click will take, hiding or showing the cheat buttons
		// below.
		if (GUILayout.Button(!isGuiButtonsToggledOff ? "Hide cheat buttons" : "Show cheat buttons"))
		{
			isGuiButtonsToggledOff = !isGuiButtonsToggledOff;
		}

		if (!isGuiButtonsToggledOff)
		{
			GUILayout.Label("Misc options");

			if (GUILayout.Button("Show All Jobs"))
			{
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Scouting);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Infested);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Scouting2);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Hunting);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.ClearHouseQuest6);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.FindAllCluesQuest7);
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Tutorial3);

				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowBlackMarketLocation();
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowSafehouseLocation();
				Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowBarLocation();
			}
			else if (GUILayout.Button("Load Empty Job"))
			{
				// Loads a mission config from Resources by path and sends it through the normal
				// LoadMission path, so analytics and the static reset apply as usual.
				Singleton<MainMenuController>.instance.LoadMission(Resources.Load<MissionControllerConfig>("Config/Game/Missions/Hack_Mission_NoEnemiesOrClues"));
			}
			else if (GUILayout.Button("Load Empty With Tentacles"))
			{
				Singleton<MainMenuController>.instance.LoadMission(Resources.Load<MissionControllerConfig>("Config/Game/Missions/Hack_Mission_WithTentacles"));
			}
			else if (GUILayout.Button("Load Scouting Job"))
			{
				Singleton<MainMenuController>.instance.LoadMission(Resources.Load<MissionControllerConfig>("Config/Game/Missions/MainMissions/Mission_Scouting1"));
			}
			else if (GUILayout.Button("Load Infestation Job"))
			{
				Singleton<MainMenuController>.instance.LoadMission(Resources.Load<MissionControllerConfig>("Config/Game/Missions/MainMissions/Mission_Infestation1"));
			}
			else if (GUILayout.Button("Load Hunting Job"))
			{
				Singleton<MainMenuController>.instance.LoadMission(Resources.Load<MissionControllerConfig>("Config/Game/Missions/MainMissions/Mission_Hunting1"));
			}

			GUILayout.Label("Player options");

			if (GUILayout.Button("Give player 10 xp"))
			{
				Singleton<GameDataController>.instance.AddExperienceToPlayer(10);
			}
			else if (GUILayout.Button("Give player 100 xp"))
			{
				Singleton<GameDataController>.instance.AddExperienceToPlayer(100);
			}
			else if (GUILayout.Button("Give player 1000 xp"))
			{
				Singleton<GameDataController>.instance.AddExperienceToPlayer(1000);
			}
			else if (GUILayout.Button("Give player random item"))
			{
				Singleton<GameDataController>.instance.GivePlayerRandomItem();
			}
			else if (GUILayout.Button("Give player random sign"))
			{
				Singleton<GameDataController>.instance.GivePlayerRandomClue();
			}
			else if (GUILayout.Button("Give player 1000 gold"))
			{
				Singleton<GameDataController>.instance.AddGoldToPlayer(1000);
			}
			else if (GUILayout.Button("Give player 10000 gold"))
			{
				Singleton<GameDataController>.instance.AddGoldToPlayer(10000);
			}
			else if (GUILayout.Button("Give Scouting Mission Unlock"))
			{
				// Builds a free store item from the first FakeItem stats with the matching unlock
				// type, and passes it to BoughtItem the way a purchase would. First throws if no
				// matching stats exist.
				var item = new StoreItemData()
				{
					cost = 0,
					itemStats = ItemConfigs.so.allItemStats.First(x=>x.itemType == ItemType.FakeItem && ((FakeItemStats)x).fakeItemType == FakeItemType.ScoutingJobsUnlock)
				};

				Singleton<GameDataController>.instance.BoughtItem(item);
			}
			else if (GUILayout.Button("Give Infestation Mission Unlock"))
			{
				var item = new StoreItemData()
				{
					cost = 0,
					itemStats = ItemConfigs.so.allItemStats.First(x=>x.itemType == ItemType.FakeItem && ((FakeItemStats)x).fakeItemType == FakeItemType.InfestationJobsUnlock)
				};

				Singleton<GameDataController>.instance.BoughtItem(item);
			}
			else if (GUILayout.Button("Give Hunting Mission Unlock"))
			{
				var item = new StoreItemData()
				{
					cost = 0,
					itemStats = ItemConfigs.so.allItemStats.First(x=>x.itemType == ItemType.FakeItem && ((FakeItemStats)x).fakeItemType == FakeItemType.HuntingJobsUnlock)
				};

				Singleton<GameDataController>.instance.BoughtItem(item);
			}
			else if (GUILayout.Button("Give Noah Store Unlock"))
			{
				var item = new StoreItemData()
				{
					cost = 0,
					itemStats = ItemConfigs.so.allItemStats.First(x=>x.itemType == ItemType.FakeItem && ((FakeItemStats)x).fakeItemType == FakeItemType.BlackmarketStoreUnlock1)
				};

				Singleton<GameDataController>.instance.BoughtItem(item);
			}
			else if (GUILayout.Button("Give Redback Store Unlock"))
			{
				var item = new StoreItemData()
				{
					cost = 0,
					itemStats = ItemConfigs.so.allItemStats.First(x=>x.itemType == ItemType.FakeItem && ((FakeItemStats)x).fakeItemType == FakeItemType.ShadyMerchantStoreUnlock1)
				};

				Singleton<GameDataController>.instance.BoughtItem(item);
			}
			else if (GUILayout.Button("Give player random quest item"))
			{
				Singleton<GameDataController>.instance.GivePlayerRandomClueItem();
			}
			else if (GUILayout.Button("Complete current quest"))
			{
				// Completes the active quest and then runs the quest-status check, so whatever
				// that check updates sees the completion at once.
				Singleton<GameDataController>.instance.CompleteCurrentQuest();
				Singleton<GameDataController>.instance.CheckQuestStatus();
			}
		}
	}
}
