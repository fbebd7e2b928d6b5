/*
 * Runs a series of tutorial checklists, one container at a time, chosen by tutorialContainerIndex.
 * ShowChecklistTutorialParent waits for the container's delay, then rebuilds the task rows from a
 * prefab. For each configured item it makes a new runtime item and hooks that item to the game
 * event that completes it. A coroutine then polls every half second until every runtime item is
 * complete, fades the panel out and, if the container allows, moves on to the next container after
 * 1.5 seconds. CompleteCurrentChecklist instead forces all current items complete.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;
using NodeCanvas.DialogueTrees;

public class TutorialChecklistController : Singleton<TutorialChecklistController> {

	// main
	public int tutorialId;
	/// <summary>
	/// When true, Start shows the container at the current index, which may already have been moved
	/// to 5.
	/// </summary>
	public bool shouldShowFirstChecklistOnStart;
	/// <summary>
	/// Ordered checklist containers indexed by tutorialContainerIndex; each one supplies the title,
	/// items, delay, activatedOnDisplay object and continuesToNextChecklist flag read below.
	/// </summary>
	public List<TutorialChecklistContainer> tutorialChecklistContainers;
	/// <summary>
	/// FadeCo fades this group, and deactivates its GameObject after a fade-out.
	/// </summary>
	public CanvasGroup canvasGroup;
	public Text titleText;
	/// <summary>
	/// Clones are placed under this template's own parent, so it needs a child "Toggle" with a
	/// Toggle component and "Toggle/Label" with a Text component.
	/// </summary>
	public GameObject taskItemPrefab;
	public DialogueController dialogueController;

	// misc
	int tutorialContainerIndex;
	/// <summary>
	/// Row objects for the checklist on screen; they are destroyed when the next checklist is
	/// built.
	/// </summary>
	List<GameObject> taskGos = new List<GameObject>();
	/// <summary>
	/// Runtime copies made in CreateTaskItem, not the configured items; the completion coroutine
	/// polls their isComplete flags.
	/// </summary>
	List<TutorialChecklistItem> tutorialChecklistItems = new List<TutorialChecklistItem>();
	/// <summary>
	/// Kept so that only one polling coroutine runs; it is stopped before a restart and by
	/// CompleteCurrentChecklist.
	/// </summary>
	Coroutine checkForCompletionCoroutine;

	/// <summary>
	/// Chooses the game event by the item's type and adds the item's matching handler to it; a few
	/// types complete at once when their condition already holds. Types with no branch get no
	/// handler and finish only through CompleteCurrentChecklist.
	/// </summary>
	void HandlePerformingActions(TutorialChecklistItem item) {

		if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_MoveYourPlayer) {

			PlayerController.instance.OnMove += item.DidMoveAction;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_Sprint) {

			PlayerController.instance.OnSprinting += item.DidSprintAction;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_TalkToBanjo1) {

			DialogueTree.OnDialogueStarted += item.DidTalkToBanjo1;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_EquipEmfGadgetFromTrunk) {

			ItemDatabase.instance.OnItemMoved += item.DidEquipEmfFromTrunk;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_GoIntoHouse) {

			PlayerController.instance.OnEnteredHouse += item.DidGoIntoHouse;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_EquipEmfGadget) {

			// If an EMF item is already in the Inventory location the task completes now;
			// otherwise it waits for the equip event.
			if (GameDataController.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory).Exists(x => x.itemStats.itemType == ItemType.Emf)) {
				item.GenericComplete(true);
			} else {
				PlayerController.instance.GetInventory().OnItemEquipped += item.DidEquipEmfGadget;
			}

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_UseEmfGadget) {

			ClueController.instance.OnCollectedClue += item.DidUseEmfGadget;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_FindBloodyCorpse) {

			TutorialCompleteChecklistItemTrigger.OnFoundBloodyCorpse += item.DidFindBloodyCorpse;
			// Arms the static flag that the corpse trigger checks; until it is set, that trigger
			// ignores the player.
			TutorialCompleteChecklistItemTrigger.canTrigger = true;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_EquipBlacklightGadget) {

			TorchItem.OnToggleTorch += item.DidEquipBlacklightGadget;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_UseBlacklightGadget) {

			ClueController.instance.OnCollectedClue += item.DidUseBlacklightGadget;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_FindClue1) {

			var journalTreeController = UIController.instance.GetPanel<JournalUIPanel>().journalTreeController;
			// Needs more than one EMF journal item: with one the item waits for the next collected
			// clue, with two it completes at once.
			if (journalTreeController.GetJournalItems().Count(x => x.clueMono.InvestigationClueType == InvestigationClueType.Emf) > 1) {
				item.GenericComplete(true);
			} else {
				ClueController.instance.OnCollectedClue += item.DidFindClue1;
			}

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_FindClue2) {

			var journalTreeController = UIController.instance.GetPanel<JournalUIPanel>().journalTreeController;
			// Same rule as the EMF case, counting UV journal items instead.
			if (journalTreeController.GetJournalItems().Count(x => x.clueMono.InvestigationClueType == InvestigationClueType.UV) > 1) {
				item.GenericComplete(true);
			} else {
				ClueController.instance.OnCollectedClue += item.DidFindClue2;
			}

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_HeadBackToVan1) {

			DialogueTree.OnDialogueStarted += item.DidHeadBackToVan1;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_ToggleJournal) {

			UIController.instance.GetPanel<JournalUIPanel>().OnShowed += item.DidToggleJournal;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_DragItemsToJournalSlots) {

			JournalTreeController.OnClueDroppedInSlot += item.DidDragItemToJournalSlot;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_DragItemsToJournalSlots2) {

			JournalTreeController.OnClueDroppedInSlot += item.DidDragItemToJournalSlot2;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_ClickOnCorrectClueTab) {

			JournalCluePagesController.OnClickedClueTopTab += item.DidClickCorrectClueTab;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial1_DecipherCorrectEnemy) {

			JournalTreeController.OnDecipheredEnemyCorrectly += item.DidDecipherCorrectEnemy;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_UseVanToExit) {

			UIController.instance.GetPanel<TrunkInventoryUIPanel>().OnLeaveButtonClicked += item.DidUseVanToExit;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_GoToBarAndTalkToBanjo) {

			BarController.instance.OnTalkedToHunter += item.DidTalkToBanjo;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_FindAndTalkToShadyDealer) {

			BarController.instance.OnTalkedToShadyDealer += item.DidTalkToShadyDealer;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_SellCluesForMoney) {

			GameDataController.instance.OnSoldClueToShadyDealer += item.DidSellClueToShadyDealer;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_GoBackToYourSafehouse) {

			SafeHouseController.instance.OnEnteredSafehouse += item.DidEnterSafehouse;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_OpenJournalViaHotkey) {

			OverworldJournalController.instance.OnOpened += item.DidOpenOverworldJournalViaHotkey;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_OpenSkillsViaHotkey) {

			MainMenuController.instance.skillUpgradeTable.OnOpened += item.DidOpenSkillsViaHotkey;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_OpenTheCraftingTable) {

			SafeHouseController.instance.OnShowedCraftingTable += item.DidOpenTheCraftingTable;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial2_GoToBarAndTalkToHunter) {

			BarController.instance.OnTalkedToHunter += item.DidGoToBarAndTalkToHunter;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_DrawGun) {

			PlayerController.instance.GetInventory().OnItemEquipped += item.DidEquipGun;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_Fire) {

			// Removing the handler before adding it keeps this item's handler on the static fire
			// event at most once.
			GunItem.OnFire -= item.DidFire;
			GunItem.OnFire += item.DidFire;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_PrecisionAim) {

			GunItem.OnEnteredPrecisionMode += item.DidPrecisionAim;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_KillASpiderling) {

			GameController.OnKilledEnemy += item.DidKillSpiderling;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_Dodge) {

			PlayerController.instance.OnDodge += item.DidDodge;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_KickDoorOpen) {

			DoorObject.OnKickedDoorOpen += item.DidKickDoorOpen;

		} else if (item.tutorialChecklistType == TutorialChecklistType.Tutorial3_ClearLevel) {

			// This task is tied to the player's death event, not to any level-cleared event.
			PlayerController.instance.OnDied += item.DidDieInShadowRoom;

		}

	}

	/// <summary>
	/// Stops polling first, so this path neither fades the panel out nor advances to the next
	/// checklist. For every current item it sets the flag, ticks the toggle, greys the label, plays
	/// one sound per item, pulses the row and activates the item's object.
	/// </summary>
	public void CompleteCurrentChecklist() {

		if (checkForCompletionCoroutine != null) {
			StopCoroutine(checkForCompletionCoroutine);
		}

		foreach (var v in tutorialChecklistItems) {
			v.isComplete = true;
			v.toggle.isOn = true;
			v.toggle.transform.FindChild("Label").GetComponent<Text>().color = Color.grey;
			MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorGotUnjammed, new Vector3());
			Singleton<TutorialChecklistController>.instance.PulseGo(v.toggle.gameObject);

			if (v.activatedOnCompletion != null) {
				v.activatedOnCompletion.SetActive(true);
			}
		}
		
	}

	/// <summary>
	/// Advances and shows only while the index is in range; with 3 containers, index 2 becomes 3,
	/// which is not below 3, so nothing is shown.
	/// </summary>
	public void ShowNextChecklist() {
		tutorialContainerIndex ++;
		if (tutorialContainerIndex < tutorialChecklistContainers.Count) {
			ShowChecklistTutorialParent();
		}
	}

	void Start() {
		// In tutorial 1, an in-progress tutorial2b quest makes the sequence resume at container 5.
		if (tutorialId == 1 && Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2bQuest)) {
			tutorialContainerIndex = 5;
		}
		if (shouldShowFirstChecklistOnStart) {
			ShowChecklistTutorialParent();
		}
	}



//// MAIN //////////////////////////////////////////////////////

	// show the current checklist
	public void ShowChecklistTutorialParent() {

		MyExtensions.DestroyComponent<CanvasGroup>(titleText.gameObject);

		// execute after
		this.ExecuteAfter(tutorialChecklistContainers[tutorialContainerIndex].delayBeforeDisplaying, () => {

			// Old rows and runtime items are cleared first; otherwise stale rows would stay on
			// screen and old items would count toward completion.
			tutorialChecklistItems.Clear();
			taskGos.ForEach(x => Destroy(x));
			taskGos.Clear();

			// set title
			titleText.text = tutorialChecklistContainers[tutorialContainerIndex].title;

			// create all tasks from parent container
			foreach (var v in tutorialChecklistContainers[tutorialContainerIndex].tutorialChecklistItems) {
				CreateTaskItem(v);
			}

			// activate object if not null
			if (tutorialChecklistContainers[tutorialContainerIndex].activatedOnDisplay != null) {
				tutorialChecklistContainers[tutorialContainerIndex].activatedOnDisplay.SetActive(true);
			}

			// start a coroutine that will continuously check if all items are complete
			if (checkForCompletionCoroutine != null) {
				StopCoroutine(checkForCompletionCoroutine);
			}
			checkForCompletionCoroutine = StartCoroutine(CheckForCompletionCo());

			// fade in the checklist
			StartCoroutine(FadeCo(true));

		});

	}

//// MISC //////////////////////////////////////////////////////

	// generate the tasks
	void CreateTaskItem(TutorialChecklistItem tutorialChecklistItem) {

		// create task and set stuff
		GameObject go = (GameObject)Instantiate(taskItemPrefab, taskItemPrefab.transform.parent);
		go.SetActive(true);
		go.transform.FindChild("Toggle/Label").GetComponent<Text>().text = HandleAnyDynamicDescriptions(tutorialChecklistItem);
		taskGos.Add(go);

		// get toggle
		Toggle toggle = go.transform.FindChild("Toggle").GetComponent<Toggle>();
		toggle.isOn = false;

		// create new task class
		TutorialChecklistItem newItem = new TutorialChecklistItem();
		newItem.tutorialChecklistType = tutorialChecklistItem.tutorialChecklistType;
		newItem.toggle = toggle;
		newItem.activatedOnCompletion = tutorialChecklistItem.activatedOnCompletion;

		// hook up the action that completes it
		HandlePerformingActions(newItem);

		// handle hiding due to already complete
		HandleHidingDueToAlreadyComplete(newItem);

		// save it
		tutorialChecklistItems.Add(newItem);

	}

	/// <summary>
	/// The DrawGun label depends on what the player owns: a Gun takes precedence over a Sidearm,
	/// and if neither is found a generic prompt is used. Every other type uses its configured
	/// description.
	/// </summary>
	string HandleAnyDynamicDescriptions(TutorialChecklistItem tutorialChecklistItem) {

		if (tutorialChecklistItem.tutorialChecklistType == TutorialChecklistType.Tutorial3_DrawGun) {

			InventoryItem gun = ItemDatabase.instance.GetPlayerItem(ItemType.Gun);
			if (gun != null) {
				return "Equip your gun [1]";
			}

			InventoryItem sidearm = ItemDatabase.instance.GetPlayerItem(ItemType.Sidearm);
			if (sidearm != null) {
				return "Equip your sidearm [2]";
			}

			return "Equip a gun from your inventory";

		}

		return tutorialChecklistItem.description;

	}

	// handle hiding due to already complete
	void HandleHidingDueToAlreadyComplete(TutorialChecklistItem newItem) {

		if (newItem.tutorialChecklistType == TutorialChecklistType.Tutorial1_FindClue1) {

			var journalTreeController = UIController.instance.GetPanel<JournalUIPanel>().journalTreeController;
			if (journalTreeController.GetJournalItems().Count(x => x.clueMono.InvestigationClueType == InvestigationClueType.Emf) > 1) {
				newItem.HideBecauseAlreadyComplete();
			}

		} else if (newItem.tutorialChecklistType == TutorialChecklistType.Tutorial1_FindClue2) {

			var journalTreeController = UIController.instance.GetPanel<JournalUIPanel>().journalTreeController;
			if (journalTreeController.GetJournalItems().Count(x => x.clueMono.InvestigationClueType == InvestigationClueType.UV) > 1) {
				newItem.HideBecauseAlreadyComplete();
			}

		}
	}

	// keep checking for completion
	IEnumerator CheckForCompletionCo() {

		// Polls every 0.5 seconds; an empty item list finishes at once and goes straight to the
		// fade-out.
		while (tutorialChecklistItems.Exists(x => x.isComplete == false)) {
			yield return new WaitForSeconds(0.5f);
		}

		StartCoroutine(FadeCo(false));

		// Read at completion time, from whichever container is current then.
		if (tutorialChecklistContainers[tutorialContainerIndex].continuesToNextChecklist) {
			yield return new WaitForSeconds(1.5f);
			ShowNextChecklist();
		}

	}

	/// <summary>
	/// A linear 0.5 second fade that advances by fixedDeltaTime on each physics step; with a 0.02
	/// step this is 25 steps. Alpha is then snapped to its end value. The object is activated first
	/// so a fade-in is visible.
	/// </summary>
	IEnumerator FadeCo(bool fadeIn) {

		canvasGroup.gameObject.SetActive(true);
		float elapsed = 0f;

		while (elapsed < 0.5f) {
			if (fadeIn) {
				canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsed / 0.5f);
			} else {
				canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsed / 0.5f);
			}
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		canvasGroup.alpha = fadeIn ? 1 : 0;

		if (!fadeIn) {
			canvasGroup.gameObject.SetActive(false);
		}

	}

	public void PulseGo(GameObject go) {
		StartCoroutine(PulseGoCo(go));
	}
	/// <summary>
	/// Grows the object by 0.5 per second on each axis for 0.125 seconds, then shrinks it at the
	/// same rate. With a 0.02 step that is seven steps each way, about 1.0 to 1.07 and back, before
	/// the scale is reset to exactly one.
	/// </summary>
	IEnumerator PulseGoCo(GameObject go) {

		float elapsed = 0f;

		while (elapsed < 0.125f) {
			go.transform.localScale += new Vector3(1f, 1f, 1f) * 0.5f * Time.fixedDeltaTime;
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		elapsed = 0f;
		while (elapsed < 0.125f) {
			go.transform.localScale -= new Vector3(1f, 1f, 1f) * 0.5f * Time.fixedDeltaTime;
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		go.transform.localScale = Vector3.one;

	}

}
