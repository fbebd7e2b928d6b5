/*
 * Runs the in-game journal panel, with bookmark tabs, enemy description and weakness pages,
 * critter descriptions and a summon button. Initialize (or InitializeForOverworld, which sets
 * isOverworldJournal first) caches child objects by hierarchy path and wires the page buttons, so
 * it has to run before the panel is shown. Each OnShow rebuilds the bookmark tabs from unlock data
 * in GameDataController and then raises OnShowed. Tab clicks switch between the family list, the
 * critter descriptions and a three-page enemy view. The next and previous handlers share
 * enemyPageNumber to track the current page. The summon button either starts summon-circle
 * placement or fades in a refusal message from a coroutine hosted on GameController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides UIPanel's Initialize and show/hide hooks and exposes delegates that other code
/// subscribes to for enemy selection, weakness page changes and panel display.
/// </summary>
public class JournalUIPanel : UIPanel
{
	public delegate void OnEnemySelectedEvent(EnemyType enemyType);

	public delegate void OnShowEnemyWeaknessPageEvent(EnemyType enemyType, int level);

	public delegate void OnShowedEvent();

	[SerializeField]
	private List<string> enemyFamilyTypeNames;

	[SerializeField]
	[Multiline]
	private List<string> enemyFamilyTypeDescriptions;

	private JournalCluePagesController journalCluePagesController;

	private Text enemyNameText;

	private Text enemySubnameText;

	private Text enemyDescriptionText;

	private Image enemyImage;

	private Text enemyBehaviourValueText;

	private Text enemyIngestionValueText;

	private GameObject enemyDescriptionGo;

	private GameObject enemyClassesGo;

	private JournalEnemyPageWeaknesses enemyPageWeaknesses;

	private JournalCritterDescriptionsController critterDescriptionsController;

	/// <summary>
	/// Enemy view page, from 1 to 3: 1 is the description and image, 2 is the first weakness page
	/// and 3 is the following weakness page. ClickedEnemy resets it to 1, and the next and previous
	/// handlers step it by one.
	/// </summary>
	private int enemyPageNumber;

	private FamilyTraitAttribute currentFamilyTraitAttribute;

	private GameObject markerGo;

	/// <summary>
	/// Gates the one-time setup in UpdateJournalPages, so the clue pages controller is found and
	/// initialized only on the first show.
	/// </summary>
	private bool hasOpenedJournalBefore;

	/// <summary>
	/// Handle to the message fade coroutine. The coroutine runs on the GameController instance
	/// rather than on this panel, so it is stored here to allow stopping it from
	/// ClickedSummonEnemyButton and UpdateJournalPages.
	/// </summary>
	private Coroutine cantSummonMessageCoroutine;

	private EnemyType currentEnemyType;

	/// <summary>
	/// Set only by InitializeForOverworld. In that mode Initialize skips the tree, marker, notes
	/// and summon setup, so journalTreeController and markerGo are never assigned, and OnHide and
	/// the summon handler check this flag first.
	/// </summary>
	private bool isOverworldJournal;

	/// <summary>
	/// Each delegate starts as an empty anonymous method, so it can be invoked, as in ClickedEnemy
	/// and the page handlers, without a null check even when nothing has subscribed.
	/// </summary>
	public OnEnemySelectedEvent OnEnemySelected = delegate
	{
	};

	public OnShowEnemyWeaknessPageEvent OnShowEnemyWeaknessPage = delegate
	{
	};

	public OnShowedEvent OnShowed = delegate
	{
	};

	public JournalAllClueBonusStatsPopup journalAllClueBonusStatsPopup { get; private set; }

	public JournalTreeController journalTreeController { get; private set; }

	/// <summary>
	/// Refreshes the tabs before raising OnShowed, so subscribers see the updated bookmark state.
	/// </summary>
	protected override void OnShow()
	{
		UpdateJournalPages();
		OnShowed();
		base.OnShow();
	}

	protected override void OnHide()
	{
		// Skipped in overworld mode because the tree controller and summon button popup were never
		// set up there.
		if (!isOverworldJournal)
		{
			base.transform.FindChild("TreeController/SummonEnemyButton").GetComponent<GenericHoverPopup>().Hide();
			journalTreeController.HideMinionDeductionPopups();
			journalTreeController.HideAllJournalItemHighlights();
		}
		base.OnHide();
	}

	public void ShowMarker(bool state)
	{
		// markerGo is assigned only in the non-overworld branch of Initialize.
		markerGo.GetComponent<UiFollowMouse>().Execute();
		markerGo.SetActive(state);
	}

	public void ShowMarkerRemove(bool state)
	{
		// Swaps the marker sprite between the remove and normal textures from the Textures
		// singleton.
		markerGo.GetComponent<Image>().sprite = (state ? Singleton<Textures>.instance.MarkerRemove : Singleton<Textures>.instance.Marker);
	}

	public void AddClueItemToJournal(ClueMono clue)
	{
		// Sets the rarity before it is read. The rare-clue achievement check below depends on
		// clueRarity already holding the mission-config value.
		clue.SetClueRarityAndMissionTypeFromMissionConfig();
		clue.PlayRarityCollectAudio();
		journalTreeController.AddJournalItem(clue);
		if (clue.clueRarity == ClueRarity.Rare)
		{
			SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.FOUND_RARE_CLUE);
		}
		AnalyticsController.FoundClue(clue);
	}

	public void InitializeForOverworld()
	{
		// Must be set before Initialize, which branches on this flag.
		isOverworldJournal = true;
		Initialize(true);
		// After the shared setup, shows the overworld page background and hides the clue, tree,
		// item, clue bookmark and notes groups.
		base.transform.FindChild("OverworldLeftPageBg").gameObject.SetActive(true);
		base.transform.FindChild("AllClueBonusStatsPopup").gameObject.SetActive(false);
		base.transform.FindChild("TreeController").gameObject.SetActive(false);
		base.transform.FindChild("Items").gameObject.SetActive(false);
		base.transform.FindChild("BookmarksCluePages").gameObject.SetActive(false);
		base.transform.FindChild("notes").gameObject.SetActive(false);
	}

	public override void Initialize(bool useRealPlayerConfigs)
	{
		// FindChild returns null for a missing path, so a renamed child in the prefab makes these
		// lookups throw when GetComponent or gameObject is accessed.
		enemyNameText = base.transform.FindChild("EnemyDescription/EnemyDescriptionName").GetComponent<Text>();
		enemySubnameText = base.transform.FindChild("EnemyDescription/EnemyDescriptionName/EnemyDescriptionSubName").GetComponent<Text>();
		enemyImage = base.transform.FindChild("EnemyDescription/EnemyImage").GetComponent<Image>();
		enemyImage.gameObject.SetActive(false);
		enemyBehaviourValueText = base.transform.FindChild("EnemyDescription/specs/EnemyBehaviourInfoButton/EnemyBehaviourInfo").GetComponent<Text>();
		enemyIngestionValueText = base.transform.FindChild("EnemyDescription/specs/EnemyIngestionInfoButton/EnemyIngestionInfo").GetComponent<Text>();
		enemyDescriptionGo = base.transform.FindChild("EnemyDescription").gameObject;
		enemyDescriptionText = enemyDescriptionGo.transform.FindChild("WeaknessesLevel1").GetComponent<Text>();
		enemyClassesGo = base.transform.FindChild("EnemyClasses").gameObject;
		enemyPageWeaknesses = base.transform.FindChild("EnemyWeaknesses").GetComponent<JournalEnemyPageWeaknesses>();
		critterDescriptionsController = base.transform.GetComponentInChildren<JournalCritterDescriptionsController>(true);
		// These first listeners are replaced later, because ClickedEnemy clears every listener on
		// both buttons and re-adds the same handlers.
		base.transform.FindChild("NextPageButton").GetComponent<Button>().onClick.AddListener(EnemyPageNextPageButtonClicked);
		base.transform.FindChild("PreviousPageButton").GetComponent<Button>().onClick.AddListener(EnemyPagePreviousPageButtonClicked);
		if (!isOverworldJournal)
		{
			// In hunting missions the hover shows the summon text, and in any other mission type
			// it shows the can't-summon text.
			string text = ((GameController.Config.missionType != MissionType.Hunting) ? Singleton<GameSettings>.instance.JournalCantSummonButtonHoverText : Singleton<GameSettings>.instance.JournalSummonButtonHoverText);
			GenericHoverPopup genericHoverPopup = base.transform.FindChild("TreeController/SummonEnemyButton").gameObject.AddComponent<GenericHoverPopup>();
			genericHoverPopup.body = text;
			genericHoverPopup.offset = new Vector3(0f, 20f, 0f);
			if (GameController.Config.missionType == MissionType.Hunting)
			{
				base.transform.FindChild("TreeController/SummonEnemyButton").GetComponent<Button>().onClick.AddListener(ClickedSummonEnemyButton);
			}
			else
			{
				// Outside hunting missions no click listener is added, and a CanvasGroup dims the
				// button to half alpha and makes it non-interactable.
				CanvasGroup canvasGroup = base.transform.FindChild("TreeController/SummonEnemyButton").gameObject.AddComponent<CanvasGroup>();
				canvasGroup.alpha = 0.5f;
				canvasGroup.interactable = false;
			}
			journalTreeController = base.transform.FindChild("TreeController").GetComponent<JournalTreeController>();
			markerGo = base.transform.FindChild("Marker").gameObject;
			base.transform.GetComponentInChildren<JournalNotesController>().Initialize();
			journalTreeController.Initialize();
		}
	}

	/// <summary>
	/// Makes three passes: critter tabs and family tabs, both under BookmarksEnemyFamilies and told
	/// apart by component type, then enemy page tabs under BookmarksEnemyPages. A locked tab shows
	/// "???".
	/// </summary>
	private void UpdateJournalPages()
	{
		// The true argument includes inactive children, so tabs hidden by a family filter are
		// still updated.
		EnemyJournalCritterInfo[] componentsInChildren = base.transform.FindChild("BookmarksEnemyFamilies").GetComponentsInChildren<EnemyJournalCritterInfo>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			EnemyJournalCritterInfo enemyJournalCritterInfo = componentsInChildren[i];
			bool isUnlocked = Singleton<GameDataController>.instance.HasCritterFamilyPage(enemyJournalCritterInfo.familyType);
			enemyJournalCritterInfo.transform.FindChild("Text").GetComponent<Text>().text = (isUnlocked ? enemyJournalCritterInfo.familyType.ToString().ToUpper() : "???");
			if (isUnlocked)
			{
				// An unlocked Poltergeists critter tab is labelled "CRITTERS", and any other
				// family shows its enum name in upper case.
				enemyJournalCritterInfo.transform.FindChild("Text").GetComponent<Text>().text = ((enemyJournalCritterInfo.familyType == FamilyTraitAttribute.Poltergeists) ? "CRITTERS" : enemyJournalCritterInfo.familyType.ToString().ToUpper());
			}
			Button button = enemyJournalCritterInfo.GetComponent<Button>();
			if (isUnlocked)
			{
				// Clearing the listeners first keeps repeated shows from stacking duplicate
				// handlers on the same button.
				button.onClick.RemoveAllListeners();
				// The lambda captures a variable declared inside the loop body, so each button
				// keeps its own element rather than the last one.
				button.onClick.AddListener(delegate
				{
					OnCritterTabClicked(enemyJournalCritterInfo.familyType);
				});
				button.interactable = true;
			}
			else
			{
				// A locked tab is disabled here; the unlocked branch above re-enables it once it
				// unlocks.
				button.interactable = false;
			}
		}
		EnemyJournalFamilyInfo[] componentsInChildren2 = base.transform.FindChild("BookmarksEnemyFamilies").GetComponentsInChildren<EnemyJournalFamilyInfo>(true);
		for (int i = 0; i < componentsInChildren2.Length; i++)
		{
			EnemyJournalFamilyInfo enemyJournalFamilyInfo = componentsInChildren2[i];
			bool isUnlocked = Singleton<GameDataController>.instance.HasJournalFamilyPage(enemyJournalFamilyInfo.familyType);
			enemyJournalFamilyInfo.transform.FindChild("Text").GetComponent<Text>().text = (isUnlocked ? enemyJournalFamilyInfo.familyType.ToString().ToUpper() : "???");
			Button button = enemyJournalFamilyInfo.GetComponent<Button>();
			if (isUnlocked)
			{
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(delegate
				{
					OnEnemyFamilyTabClicked(enemyJournalFamilyInfo.familyType);
				});
				button.interactable = true;
			}
			else
			{
				button.interactable = false;
			}
		}
		EnemyJournalInfo[] componentsInChildren3 = base.transform.FindChild("BookmarksEnemyPages").GetComponentsInChildren<EnemyJournalInfo>(true);
		foreach (EnemyJournalInfo enemyJournalInfo in componentsInChildren3)
		{
			bool isUnlocked = Singleton<GameDataController>.instance.HasJournalPage(enemyJournalInfo.enemyType);
			enemyJournalInfo.transform.FindChild("Text").GetComponent<Text>().text = (isUnlocked ? enemyJournalInfo.enemyType.ToString().ToUpper() : "???");
			Button button = enemyJournalInfo.GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(delegate
			{
				ClickedEnemy(enemyJournalInfo.enemyType);
			});
			// Enemy pages are set to the unlock state each time, so a page unlocked later becomes
			// clickable.
			button.interactable = isUnlocked;
		}
		// journalCluePagesController is assigned before ClickedEnemy, which deactivates it. The
		// Banshee page is filled in, and then the Poltergeists family tab replaces it on screen,
		// because that call hides the description.
		if (!hasOpenedJournalBefore)
		{
			hasOpenedJournalBefore = true;
			journalAllClueBonusStatsPopup = GetComponentInChildren<JournalAllClueBonusStatsPopup>(true);
			journalCluePagesController = GetComponentInChildren<JournalCluePagesController>(true);
			journalCluePagesController.Initialize(this);
			ClickedEnemy(EnemyType.Banshee, false);
			OnEnemyFamilyTabClicked(FamilyTraitAttribute.Poltergeists);
		}
		// Stops a running refusal message and resets CantSummonGo to transparent and inactive, so
		// reopening the journal does not show a leftover message.
		if (!isOverworldJournal && cantSummonMessageCoroutine != null)
		{
			Singleton<GameController>.instance.StopCoroutine(cantSummonMessageCoroutine);
			CanvasGroup canvasGroup = base.transform.FindChild("CantSummonGo").GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;
			canvasGroup.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the whole enemy view and its navigation, but leaves the bookmarks and clue pages as
	/// they are.
	/// </summary>
	public void HideEnemyPages()
	{
		enemyDescriptionGo.SetActive(false);
		enemyImage.gameObject.SetActive(false);
		enemyClassesGo.SetActive(false);
		enemyPageWeaknesses.Hide();
		critterDescriptionsController.Hide();
		base.transform.FindChild("NextPageButton").gameObject.SetActive(false);
		base.transform.FindChild("PreviousPageButton").gameObject.SetActive(false);
		base.transform.FindChild("pagenumber").gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps visible only the enemy tabs whose GetFamilyType matches the clicked family, hides
	/// every other view, and shows the class list. The Poltergeists child of that list appears only
	/// for that family.
	/// </summary>
	private void OnEnemyFamilyTabClicked(FamilyTraitAttribute familyType)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
		EnemyJournalInfo[] componentsInChildren = base.transform.FindChild("BookmarksEnemyPages").GetComponentsInChildren<EnemyJournalInfo>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			EnemyJournalInfo enemyJournalInfo = componentsInChildren[i];
			enemyJournalInfo.gameObject.SetActive(enemyJournalInfo.enemyType.GetFamilyType() == familyType);
		}
		journalCluePagesController.gameObject.SetActive(false);
		enemyDescriptionGo.SetActive(false);
		base.transform.FindChild("NextPageButton").gameObject.SetActive(false);
		base.transform.FindChild("PreviousPageButton").gameObject.SetActive(false);
		base.transform.FindChild("pagenumber").gameObject.SetActive(false);
		enemyPageWeaknesses.Hide();
		critterDescriptionsController.Hide();
		enemyClassesGo.SetActive(true);
		GameObject gameObject = enemyClassesGo.transform.FindChild("Poltergeists").gameObject;
		gameObject.SetActive(false);
		if (familyType == FamilyTraitAttribute.Poltergeists)
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the other views and hands the shared next and previous buttons and the page number
	/// text to the critter controller. ClickedEnemy later clears all listeners on those buttons
	/// before re-adding its own.
	/// </summary>
	private void OnCritterTabClicked(FamilyTraitAttribute familyType)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
		journalCluePagesController.gameObject.SetActive(false);
		enemyDescriptionGo.SetActive(false);
		base.transform.FindChild("NextPageButton").gameObject.SetActive(false);
		base.transform.FindChild("PreviousPageButton").gameObject.SetActive(false);
		base.transform.FindChild("pagenumber").gameObject.SetActive(false);
		enemyPageWeaknesses.Hide();
		enemyClassesGo.SetActive(false);
		GameObject gameObject = enemyClassesGo.transform.FindChild("Poltergeists").gameObject;
		gameObject.SetActive(false);
		critterDescriptionsController.Show(base.transform.FindChild("NextPageButton").GetComponent<Button>(), base.transform.FindChild("PreviousPageButton").GetComponent<Button>(), base.transform.FindChild("pagenumber").GetComponent<Text>());
	}

	/// <summary>
	/// Listener is attached only in hunting missions, as set up in Initialize.
	/// </summary>
	private void ClickedSummonEnemyButton()
	{
		if (isOverworldJournal)
		{
			return;
		}
		string message = "Not powerful enough yet to unleash";
		bool canSummon = true;
		// All of these must hold for the "not your job" refusal: loaded from menu, a procedural or
		// tutorial scene, a non-hunting mission, tutorials complete and the hunting-jobs item
		// owned.
		if (GameController.DidLoadFromMenu && (GameController.IsCurrentScene(SceneName.ProceduralLevel) || GameController.IsCurrentScene(SceneName.ProceduralLevelBuilder) || GameController.Config.sceneToLoad == SceneName.Tutorial1) && GameController.Config.missionType != MissionType.Hunting && Singleton<GameDataController>.instance.HasCompletedTutorials() && Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.HuntingJobsUnlock))
		{
			canSummon = false;
			message = "Not your job to unleash the poltergeist";
		}
		// Checked last, so its message wins. If both conditions hold, the text shown is "Can't
		// unleash while analysing clues".
		if (journalTreeController.isAnalysingClues)
		{
			message = "Can't unleash while analysing clues";
			canSummon = false;
		}
		if (canSummon)
		{
			// Closes the journal and switches the player into summon-circle placement.
			Singleton<PlayerController>.instance.ToggleJournal();
			Singleton<PlayerController>.instance.IsPlacingSummonCircle(true);
			base.transform.FindChild("TreeController/SummonEnemyButton").GetComponent<GenericHoverPopup>().Hide();
		}
		else
		{
			// Stops any earlier message so two fades do not write the same alpha at once.
			if (cantSummonMessageCoroutine != null)
			{
				Singleton<GameController>.instance.StopCoroutine(cantSummonMessageCoroutine);
			}
			cantSummonMessageCoroutine = Singleton<GameController>.instance.StartCoroutine(ShowCantSummonMessageCo(message));
		}
	}

	/// <summary>
	/// Fades CantSummonGo in over 0.25 seconds, holds for 1 second, then fades out over 0.25
	/// seconds. Each step adds fixedDeltaTime and waits one fixed update. For example, at elapsed
	/// 0.1 the alpha is 0.1 / 0.25 = 0.4.
	/// </summary>
	private IEnumerator ShowCantSummonMessageCo(string message)
	{
		CanvasGroup canvasGroup = base.transform.FindChild("CantSummonGo").GetComponent<CanvasGroup>();
		Text text = base.transform.FindChild("CantSummonGo").GetComponent<Text>();
		text.text = message;
		canvasGroup.alpha = 0f;
		canvasGroup.gameObject.SetActive(true);
		float elapsedTime = 0f;
		while (elapsedTime < 0.25f)
		{
			// The null checks use Unity's object comparison, so a destroyed CanvasGroup stops the
			// alpha writes while the timing loop still finishes.
			if (canvasGroup != null)
			{
				canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / 0.25f);
			}
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		// The loop exits before elapsed reaches exactly 0.25, so alpha is set to fully opaque
		// here.
		if (canvasGroup != null)
		{
			canvasGroup.alpha = 1f;
		}
		yield return new WaitForSeconds(1f);
		elapsedTime = 0f;
		while (elapsedTime < 0.25f)
		{
			if (canvasGroup != null)
			{
				canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsedTime / 0.25f);
			}
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Fills the enemy view from the boss stats in the enemy config and resets to page 1, with only
	/// the next button visible.
	/// </summary>
	private void ClickedEnemy(EnemyType enemyType, bool hideJournalCluePagesController = true)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
		journalCluePagesController.gameObject.SetActive(false);
		enemyDescriptionGo.SetActive(true);
		enemyClassesGo.SetActive(false);
		enemyPageWeaknesses.Hide();
		critterDescriptionsController.Hide();
		BossEnemyStats bossEnemyStats = ConfigData.enemyConfig.GetBossEnemyStats(enemyType);
		// currentFamilyTraitAttribute and currentEnemyType are set here for later reads. The next
		// and previous handlers pass currentEnemyType to OnShowEnemyWeaknessPage.
		currentFamilyTraitAttribute = bossEnemyStats.familyAttribute;
		OnEnemySelected(enemyType);
		currentEnemyType = enemyType;
		enemyNameText.text = bossEnemyStats.myName;
		enemySubnameText.text = bossEnemyStats.subName;
		if (!isOverworldJournal)
		{
			// Outside the overworld, the level-1 description goes through the
			// JournalSelectableText setup. The overworld sets the plain text instead.
			enemyDescriptionText.gameObject.GetComponent<JournalSelectableText>().Setup(bossEnemyStats, bossEnemyStats.bossWeaknessesLevel1.Description, 1);
		}
		else
		{
			enemyDescriptionText.GetComponent<Text>().text = bossEnemyStats.bossWeaknessesLevel1.Description;
		}
		enemyImage.gameObject.SetActive(true);
		enemyImage.sprite = bossEnemyStats.image;
		enemyImage.SetNativeSize();
		base.transform.FindChild("EnemyDescription/specs/EnemyTypeInfoButton").GetComponent<Text>().text = "Species :";
		enemyBehaviourValueText.text = bossEnemyStats.behaviour;
		enemyIngestionValueText.text = bossEnemyStats.ingestion;
		base.transform.FindChild("pagenumber").gameObject.SetActive(true);
		base.transform.FindChild("NextPageButton").gameObject.SetActive(true);
		// Removing and re-adding leaves exactly one handler on each button. This also replaces
		// anything attached while the critter descriptions used the same buttons.
		base.transform.FindChild("NextPageButton").GetComponent<Button>().onClick.RemoveAllListeners();
		base.transform.FindChild("NextPageButton").GetComponent<Button>().onClick.AddListener(EnemyPageNextPageButtonClicked);
		base.transform.FindChild("PreviousPageButton").gameObject.SetActive(false);
		base.transform.FindChild("PreviousPageButton").GetComponent<Button>().onClick.RemoveAllListeners();
		base.transform.FindChild("PreviousPageButton").GetComponent<Button>().onClick.AddListener(EnemyPagePreviousPageButtonClicked);
		enemyPageNumber = 1;
		// The label is the fixed prefix plus the page number, so page 1 reads "XXIV 1".
		base.transform.FindChild("pagenumber").GetComponent<Text>().text = string.Format("XXIV {0}", enemyPageNumber);
		// The weakness pages are prepared now but stay hidden until the next button is pressed.
		enemyPageWeaknesses.Setup(bossEnemyStats, isOverworldJournal);
	}

	/// <summary>
	/// From page 1 it shows the weakness pages and reports level 2. From page 2 it flips to the
	/// next weakness page, hides the next button and reports level 3. With no next button on page
	/// 3, the number stops at 3.
	/// </summary>
	private void EnemyPageNextPageButtonClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
		base.transform.FindChild("PreviousPageButton").gameObject.SetActive(true);
		if (enemyPageNumber == 1)
		{
			enemyPageWeaknesses.Show();
			OnShowEnemyWeaknessPage(currentEnemyType, 2);
		}
		else if (enemyPageNumber == 2)
		{
			enemyPageWeaknesses.NextPage();
			base.transform.FindChild("NextPageButton").gameObject.SetActive(false);
			OnShowEnemyWeaknessPage(currentEnemyType, 3);
		}
		// Example: starting from page 2, enemyPageNumber becomes 3 and the label reads "XXIV 3".
		enemyPageNumber++;
		base.transform.FindChild("pagenumber").GetComponent<Text>().text = string.Format("XXIV {0}", enemyPageNumber);
		// The description and image belong only to page 1, so any forward move hides them.
		enemyImage.gameObject.SetActive(false);
		enemyDescriptionGo.SetActive(false);
	}

	/// <summary>
	/// Mirrors the next handler. From page 3 it flips back a weakness page and reports level 2.
	/// From page 2 it restores the description, hides the previous button and reports level 1, so
	/// the number never drops below 1.
	/// </summary>
	private void EnemyPagePreviousPageButtonClicked()
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.JournalPageFlip, default(Vector3));
		base.transform.FindChild("NextPageButton").gameObject.SetActive(true);
		if (enemyPageNumber == 3)
		{
			enemyPageWeaknesses.PreviousPage();
			OnShowEnemyWeaknessPage(currentEnemyType, 2);
		}
		else if (enemyPageNumber == 2)
		{
			base.transform.FindChild("PreviousPageButton").gameObject.SetActive(false);
			enemyPageWeaknesses.Hide();
			OnShowEnemyWeaknessPage(currentEnemyType, 1);
			enemyImage.gameObject.SetActive(true);
			enemyDescriptionGo.SetActive(true);
		}
		enemyPageNumber--;
		base.transform.FindChild("pagenumber").GetComponent<Text>().text = string.Format("XXIV {0}", enemyPageNumber);
	}
}
