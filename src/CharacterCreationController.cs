using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// New Game's screen: a class (from CharacterCreationConfigs.classes), a portrait (from
/// playerPortraits), sex, nickname and whether to skip the tutorials. Create makes the save in the
/// slot the main menu chose (its currentSaveSlotIndex) and starts the game: the intro cutscene,
/// which leads into the first tutorial mission, or the overworld when the tutorials are skipped.
/// The screen goes on the main menu's back stack, so Back returns to whichever menu opened it.
/// screenGo is a child, so the controller stays findable while the screen is hidden.
/// </summary>
public class CharacterCreationController : Singleton<CharacterCreationController>
{
	public GameObject screenGo;
	public CharacterCreationClassWindow classWindow;
	public InputField nicknameInputField;
	public Image portraitImage;
	public Button previousPortraitButton;
	public Button nextPortraitButton;
	public Button previousClassButton;
	public Button nextClassButton;
	public Button sexButton;
	public Text sexText;
	public Button skipTutorialsButton;
	public Text skipTutorialsText;
	public Button createButton;
	public Button backButton;

	private int currentClassIndex;
	private int currentPortraitIndex;
	private bool isMale = true;
	private bool skipTutorials;

	public bool IsShowing()
	{
		return screenGo.activeSelf;
	}

	/// <summary>
	/// Every Show starts from a blank form: first class, first portrait, male, no nickname and the
	/// tutorials on.
	/// </summary>
	public void Show()
	{
		currentClassIndex = 0;
		currentPortraitIndex = 0;
		isMale = true;
		skipTutorials = false;
		nicknameInputField.text = string.Empty;

		// The menus this screen covers are hidden here; Back shows the one beneath again.
		Singleton<MainMenuController>.instance.MainMenuGo.SetActive(false);
		Singleton<MainMenuController>.instance.SavedGamesMenuGo.SetActive(false);
		screenGo.SetActive(true);
		Singleton<MainMenuController>.instance.AddScreenToMenuList(screenGo);

		UpdateClass();
		UpdatePortrait();
		UpdateSex();
		UpdateSkipTutorials();
	}

	/// <summary>
	/// Pops this screen off the main menu's back stack, which hides it and shows the menu that
	/// opened it.
	/// </summary>
	public void OnBackClicked()
	{
		Singleton<MainMenuController>.instance.OnBackClicked();
	}

	private void OnPreviousClassClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		currentClassIndex = Wrap(currentClassIndex - 1, CharacterCreationConfigs.so.classes.Count);
		UpdateClass();
	}

	private void OnNextClassClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		currentClassIndex = Wrap(currentClassIndex + 1, CharacterCreationConfigs.so.classes.Count);
		UpdateClass();
	}

	private void OnPreviousPortraitClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		currentPortraitIndex = Wrap(currentPortraitIndex - 1, CharacterCreationConfigs.so.playerPortraits.Count);
		UpdatePortrait();
	}

	private void OnNextPortraitClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		currentPortraitIndex = Wrap(currentPortraitIndex + 1, CharacterCreationConfigs.so.playerPortraits.Count);
		UpdatePortrait();
	}

	private void OnSexClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		isMale = !isMale;
		UpdateSex();
	}

	private void OnSkipTutorialsClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
		skipTutorials = !skipTutorials;
		UpdateSkipTutorials();
	}

	/// <summary>
	/// A blank nickname is refused with a popup. Otherwise the save is created and the game
	/// starts the way Continue starts a save whose first tutorial is not done.
	/// </summary>
	private void OnCreateClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		string nickname = nicknameInputField.text != null ? nicknameInputField.text.Trim() : string.Empty;
		if (nickname.Length == 0)
		{
			List<PopupWindowAction> actions = new List<PopupWindowAction>();
			actions.Add(new PopupWindowAction("Okay"));
			Singleton<MainMenuController>.instance.popupController.Show("No nickname", "Enter a nickname for your character first.", actions, true);
			return;
		}

		CharacterCreationClassStats classStats = CharacterCreationConfigs.so.classes[currentClassIndex];
		string portraitName = CharacterCreationConfigs.so.playerPortraits[currentPortraitIndex].name;
		int slotIndex = Singleton<MainMenuController>.instance.currentSaveSlotIndex;

		Singleton<GameDataController>.instance.CreateGame(slotIndex, nickname, isMale, portraitName, classStats, skipTutorials);

		screenGo.SetActive(false);
		Singleton<MainMenuController>.instance.MainMenuGo.SetActive(false);
		Singleton<MainMenuController>.instance.SavedGamesMenuGo.SetActive(false);

		if (skipTutorials)
		{
			CompleteTutorialQuests();
			Singleton<GameDataController>.instance.ForceSaveGame();

			Singleton<JobSelectionController>.instance.Show(Singleton<MainMenuController>.instance.CrossfadeOverworldFromMainMenuExtraTime);
			Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests();
		}
		else
		{
			Singleton<CutsceneController>.instance.Show(CutsceneType.Intro);
		}
	}

	/// <summary>
	/// Skipping marks the whole tutorial chain as done without its popups, so the save opens on
	/// the overworld from then on. What the tutorials hand over stays with the player (the last
	/// one's unlock of scouting jobs, so the board's first jobs can be taken); their gold and
	/// experience are pay for work not done.
	/// </summary>
	private void CompleteTutorialQuests()
	{
		var tutorialQuests = new List<QuestStats>()
		{
			QuestConfigs.so.tutorial1Quest,
			QuestConfigs.so.tutorial2Quest,
			QuestConfigs.so.tutorial2aQuest,
			QuestConfigs.so.tutorial2bQuest,
			QuestConfigs.so.tutorial3Quest,
			QuestConfigs.so.tutorial3bQuest
		};

		QuestData questData = Singleton<GameDataController>.instance.gameData.questData;
		foreach (var questStats in tutorialQuests)
		{
			if (questStats != null)
			{
				questData.BeginQuest(questStats, false);
				questData.CompleteQuest(questStats, false);
				foreach (var itemStats in questStats.questReward.items)
				{
					Singleton<GameDataController>.instance.gameData.playerData.BoughtItem(new StoreItemData { itemStats = itemStats, quantity = 1, requiredLevel = 1, itemLocation = PlayerInventoryItemLocation.Storage }, false);
				}
			}
		}
	}

	private void UpdateClass()
	{
		if (CharacterCreationConfigs.so.classes.Count > 0)
		{
			classWindow.Show(CharacterCreationConfigs.so.classes[currentClassIndex]);
		}
	}

	private void UpdatePortrait()
	{
		if (CharacterCreationConfigs.so.playerPortraits.Count > 0)
		{
			portraitImage.sprite = CharacterCreationConfigs.so.playerPortraits[currentPortraitIndex];
		}
	}

	private void UpdateSex()
	{
		sexText.text = isMale ? "MALE" : "FEMALE";
	}

	private void UpdateSkipTutorials()
	{
		skipTutorialsText.text = skipTutorials ? "SKIP TUTORIALS: YES" : "SKIP TUTORIALS: NO";
	}

	private static int Wrap(int index, int count)
	{
		if (count <= 0)
		{
			return 0;
		}
		return (index % count + count) % count;
	}

	protected override void Awake()
	{
		base.Awake();

		previousClassButton.onClick.AddListener(OnPreviousClassClicked);
		nextClassButton.onClick.AddListener(OnNextClassClicked);
		previousPortraitButton.onClick.AddListener(OnPreviousPortraitClicked);
		nextPortraitButton.onClick.AddListener(OnNextPortraitClicked);
		sexButton.onClick.AddListener(OnSexClicked);
		skipTutorialsButton.onClick.AddListener(OnSkipTutorialsClicked);
		createButton.onClick.AddListener(OnCreateClicked);
		backButton.onClick.AddListener(OnBackClicked);
	}
}
