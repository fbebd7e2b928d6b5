/*
 * Runs the safehouse screen. Show sets the menu location and cursor, turns on the quick menu and
 * raises OnEnteredSafehouse, and it schedules two delayed checks: one spawns a tutorial checklist
 * and one triggers a phone-call dialogue once. The shared storage window is paired with either the
 * trunk or the player inventory. Two flags record which of those is open, the tab handlers swap
 * windows and update them, and UpdateStorageTabButtons turns the flags into tab button states and
 * the drag controller's window state. The back button returns to job selection, and
 * isLeavingSafehouse stops the delayed dialogue from firing after the player has left.
 */
using UnityEngine;
using UnityEngine.UI;

public class SafeHouseController : Singleton<SafeHouseController> 
{
    public delegate void OnEnteredSafehouseEvent();
    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check even when nobody
    /// subscribed.
    /// </summary>
    public OnEnteredSafehouseEvent OnEnteredSafehouse = delegate{};

    public delegate void OnShowedCraftingTableEvent();
    public OnShowedCraftingTableEvent OnShowedCraftingTable = delegate{};

    public GameObject trunkStorageTabsGo;
    public GameObject inventoryStorageTabsGo;
    public Button leftStorageTabButton;
    public Button rightStorageTabButton;
    public Button trunkTabButton;
    public Button playerInventoryTabButton;
    public GameObject overlayBlockerGo;
    public Button backButton;
    public SafeHouseStorageItems storageItemsWindow;
    public SafeHouseTrunkItems trunkItemsWindow;
    public SafeHousePlayerItems playerItemsWindow;
    public SafeHouseCraftingTable craftingTable;

    /// <summary>
    /// The child named "Screen", found in Awake; IsShowing, Show and Hide all act on it.
    /// </summary>
    private GameObject screen;
    /// <summary>
    /// True while the trunk window occupies the storage pair; set and cleared by the tab handlers
    /// and by ShowTrunkAndStorage(false).
    /// </summary>
    private bool isShowingTrunkInventory;
    /// <summary>
    /// True while the player inventory window occupies the storage pair.
    /// </summary>
    private bool isShowingPlayerInventory;
    private bool isLeavingSafehouse;
    
    public void RegisterDataCallbacks()
    {
        storageItemsWindow.RegisterDataCallbacks();
        playerItemsWindow.RegisterDataCallbacks();
        trunkItemsWindow.RegisterDataCallbacks();
    }

    public bool IsShowingInventory()
    {
        return isShowingTrunkInventory || isShowingPlayerInventory;
    }

    public bool IsShowingCraftingTable()
    {
        return craftingTable.IsShowing();
    }

    public bool IsShowing()
    {
        return screen.activeSelf;
    }

    public GameObject Show()
    {
        // Cleared on every entry so the delayed phone call below is allowed to fire again.
        isLeavingSafehouse = false;
        MouseCursors.UpdateMouseIcon(CursorType.Generic);
        Singleton<MainMenuController>.instance.currentMainMenuLocation = MainMenuLocationType.Safehouse;
        // Storage tabs always start hidden; they appear only when a storage pair is opened.
        HideAllInventoryTabs();
        screen.SetActive(true);
        Singleton<MainMenuController>.instance.quickMenuController.Show(true);
        CheckForChecklistController();
        OnEnteredSafehouse();
        CheckForAutomatedDialogue();
        return screen;
    }

    private void CheckForAutomatedDialogue()
    {
        // The call fires only when parabolicQuest5 is done, clearHouseQuest6 is neither done nor
        // in progress, and the call flag has not yet been set.
        if(
            Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.parabolicQuest5) &&
            !Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.clearHouseQuest6) &&
            !Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.clearHouseQuest6) &&
            !Singleton<GameDataController>.instance.gameData.dialogueData.GetBoolFromEnum(DialogueDataBoolsEnum.hasRedbackCalledPlayerAboutNewTechUpgrade1)
          )
        {
            // Random.Range with two ints excludes the maximum, so this delay is always 1.
            this.ExecuteAfter(Random.Range(1,2), ()=> {
                // Checked again when the delay ends, because the player may have left or moved to
                // another menu in the meantime.
                if (!isLeavingSafehouse && Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse)
                {
                    Singleton<BarController>.instance.shadyBlueprintGuyDialogue.blackboard.SetValue("isPhoneCall", true);
                    Singleton<BarController>.instance.ClickedShadyBlueprintGuy();
                    // Sets the flag so the call is never repeated on later visits.
                    Singleton<GameDataController>.instance.gameData.dialogueData.SetBoolFromEnum(DialogueDataBoolsEnum.hasRedbackCalledPlayerAboutNewTechUpgrade1, true);
                }
            });

        }
    }

    private void CheckForChecklistController()
    {
        // Scheduled on the LoadingScreenController; after 2 seconds it spawns the checklist if any
        // of the three tutorial2 quests is in progress.
        Singleton<LoadingScreenController>.instance.ExecuteAfter(2f, () =>
        {
            if(
                Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2Quest) ||
                Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2aQuest) ||
                Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2bQuest) 
            ) {
                Instantiate(Singleton<JobSelectionController>.instance.tutorial2checklistControllerPrefab);
            }
        });
    }

    public void Hide()
    {
        screen.SetActive(false);
    }

    /// <summary>
    /// Opens both pairs in this order: the inventory tab sets the player flag (StoragePlayer), then
    /// the trunk tab sets the trunk flag, leaving both true and the drag state at TrunkPlayer with
    /// trunk and inventory side by side.
    /// </summary>
    public void OnStorageClicked()
    {
        ShowInventoryAndStorage(true);
        ShowTrunkAndStorage(true);
    }

    public void ShowTrunkAndStorage(bool state)
    {
        // The blocker covers the rest of the screen while a pair is open.
        overlayBlockerGo.SetActive(state);
        if (state)
        {
            trunkStorageTabsGo.SetActive(true);
            OnTrunkTabClicked();
        }
        else
        {
            // The flag is cleared directly, so UpdateStorageTabButtons does not run and the drag
            // controller's window state stays unchanged.
            isShowingTrunkInventory = false;
            trunkStorageTabsGo.SetActive(false);
            trunkItemsWindow.Show(false);
            storageItemsWindow.Show(false, true, null);
            Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
        }
    }

    public void ShowInventoryAndStorage(bool state)
    {
        overlayBlockerGo.SetActive(state);
        if (state)
        {
            inventoryStorageTabsGo.SetActive(true);
            OnPlayerInventoryTabClicked();
        }
        else
        {
            isShowingPlayerInventory = false;
            inventoryStorageTabsGo.SetActive(false);
            playerItemsWindow.Show(false, false);
            storageItemsWindow.Show(false, true, null);
            Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
        }
        // Hover togglers are told about both opening and closing.
        Singleton<MainMenuController>.instance.quickMenuController.HandleHoverTogglers(state);
    }

    public void ShowCraftingTable(bool state)
    {
        // Runs for both opening and closing; in both cases storage moves to the left, the drag
        // state becomes StorageCraftingTable and OnShowedCraftingTable is raised.
        overlayBlockerGo.SetActive(state);
        MoveStorageItemsToLeft(true);
        storageItemsWindow.Show(state, true, null);
        craftingTable.Show(state);
        Singleton<SafeHouseItemDragController>.instance.windowState = SafeHouseWindowState.StorageCraftingTable;
        OnShowedCraftingTable();
    }

    public void ShowUpgradeTable(bool state)
    {
        Singleton<MainMenuController>.instance.skillUpgradeTable.Show(true, true, false);
    }

    private void ShowSelectedTabGraphics(Button tabButton, bool state)
    {
        // A selected tab shows at full alpha and an unselected one at 0.35.
        tabButton.transform.FindChild("Title").GetComponent<Image>().SetAlpha(state ? 1f : 0.35f);
        tabButton.GetComponentInChildren<CanvasGroup>().alpha = state ? 1f : 0.35f;
    }

    private void MoveStorageItemsToLeft(bool state)
    {
        // true anchors the storage window to the left middle, 365 units in; false anchors it to
        // the right middle, about 367 units in, so storage takes the side of whichever window it
        // replaces.
        RectTransform rectTransform = storageItemsWindow.GetComponent<RectTransform>();
        if (state)
        {
            rectTransform.anchorMin = new Vector2(0f,0.5f);
            rectTransform.anchorMax = new Vector2(0f,0.5f);
            rectTransform.pivot     = new Vector2(0.5f,0.5f);
            rectTransform.anchoredPosition = new Vector2(365f, 0f);
        }
        else
        {
            rectTransform.anchorMin = new Vector2(1f,0.5f);
            rectTransform.anchorMax = new Vector2(1f,0.5f);
            rectTransform.pivot     = new Vector2(0.5f,0.5f);
            rectTransform.anchoredPosition = new Vector2(-367.36f, -3.10f);
        }
    }

    private void EnableStorageTabButton(bool isLeftStorageTab, bool state)
    {
        if (isLeftStorageTab)
        {
            leftStorageTabButton.interactable = state;
            // The "Stikeout" child shows only while the tab cannot be clicked.
            leftStorageTabButton.transform.FindChild("Stikeout").gameObject.SetActive(!state);
        }
        else
        {
            rightStorageTabButton.interactable = state;
            rightStorageTabButton.transform.FindChild("Stikeout").gameObject.SetActive(!state);
        }
    }

    /// <summary>
    /// Replaces the trunk with storage on the left; it only acts while the trunk is showing, so
    /// clicking the tab again does nothing.
    /// </summary>
    private void OnLeftTabStorageClicked()
    {
        if(isShowingTrunkInventory)
        {
            isShowingTrunkInventory = false;
            ShowSelectedTabGraphics(leftStorageTabButton, true);
            ShowSelectedTabGraphics(trunkTabButton, false);
            storageItemsWindow.Show(true, true, null, true);
            MoveStorageItemsToLeft(true);
            trunkItemsWindow.Show(false);
            UpdateStorageTabButtons();
        }
    }

    private void OnTrunkTabClicked()
    {
        if(!isShowingTrunkInventory)
        {
            isShowingTrunkInventory = true;
            ShowSelectedTabGraphics(trunkTabButton, true);
            ShowSelectedTabGraphics(leftStorageTabButton, false);
            trunkItemsWindow.Show(true);
            storageItemsWindow.Show(false, true, null);
            UpdateStorageTabButtons();
        }
    }

    /// <summary>
    /// Replaces the player inventory with storage on the right; it does nothing unless the
    /// inventory is showing.
    /// </summary>
    private void OnRightTabStorageClicked()
    {
        if(isShowingPlayerInventory)
        {
            isShowingPlayerInventory = false;
            ShowSelectedTabGraphics(rightStorageTabButton, true);
            ShowSelectedTabGraphics(playerInventoryTabButton, false);
            storageItemsWindow.Show(true, true, null, true);
            MoveStorageItemsToLeft(false);
            playerItemsWindow.Show(false, false);
            UpdateStorageTabButtons();
        }
    }

    /// <summary>
    /// Brings the inventory back over storage; the guard makes a repeat click a no-op.
    /// </summary>
    private void OnPlayerInventoryTabClicked()
    {
        if(!isShowingPlayerInventory)
        {
            isShowingPlayerInventory = true;
            ShowSelectedTabGraphics(playerInventoryTabButton, true);
            ShowSelectedTabGraphics(rightStorageTabButton, false);
            playerItemsWindow.Show(true, true);
            storageItemsWindow.Show(false, true, null);
            UpdateStorageTabButtons();
        }
    }

    /// <summary>
    /// Both open: both storage tabs enabled, state TrunkPlayer. Trunk only: left tab disabled,
    /// state StorageTrunk. Player only: right tab disabled, state StoragePlayer. If neither is
    /// open, nothing is changed.
    /// </summary>
    private void UpdateStorageTabButtons()
    {
        if(isShowingTrunkInventory && isShowingPlayerInventory)
        {
            EnableStorageTabButton(true, true);
            EnableStorageTabButton(false, true);
            Singleton<SafeHouseItemDragController>.instance.windowState = SafeHouseWindowState.TrunkPlayer;
        }
        else if(isShowingTrunkInventory && !isShowingPlayerInventory)
        {
            EnableStorageTabButton(true, false);
            EnableStorageTabButton(false, true);
            Singleton<SafeHouseItemDragController>.instance.windowState = SafeHouseWindowState.StorageTrunk;
        }
        else if(!isShowingTrunkInventory && isShowingPlayerInventory)
        {
            EnableStorageTabButton(false, false);
            EnableStorageTabButton(true, true);
            Singleton<SafeHouseItemDragController>.instance.windowState = SafeHouseWindowState.StoragePlayer;
        }
    }

    private void HideAllInventoryTabs()
    {
        trunkStorageTabsGo.gameObject.SetActive(false);
        inventoryStorageTabsGo.gameObject.SetActive(false);
    }

    public void OnBackClicked()
    {
        // Set first so a pending phone-call callback sees that the player is leaving.
        isLeavingSafehouse = true;
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        if (Singleton<JobSelectionController>.instance.useDrivingEffectBetweenLocations)
        {
            // The loading screen fades in over 0.5 before the delayed switch, hiding the change of
            // screen.
            Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);
            if (Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio)
            {
                MyEventController.PlayAudioEvent(Singleton<JobSelectionController>.instance.driveBetweenLocationsAudio);
            }
            // After the configured delay, the safehouse is hidden, job selection is shown and the
            // loading screen fades out.
            this.ExecuteAfter(Singleton<JobSelectionController>.instance.delayBetweenLocations, ()=> { 
                Hide();
                Singleton<JobSelectionController>.instance.Show(0f);
                Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
            });
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
            Hide();
            Singleton<JobSelectionController>.instance.Show(0f);
        }
    }

    public void ForceHideAllWindows()
    {
        // Closes windows only if one of them is active, so nothing is played or changed when all
        // are already closed.
        if(
            storageItemsWindow.gameObject.activeSelf ||
            trunkItemsWindow.gameObject.activeSelf ||
            playerItemsWindow.gameObject.activeSelf ||
            craftingTable.gameObject.activeSelf
        ){
            HideAllWindows();
        }
    }

    public void HideAllWindows()
    {
        // Closing goes through each pair's close path, so flags, windows and the item info popup
        // are reset together.
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        ShowTrunkAndStorage(false);
        ShowInventoryAndStorage(false);
        ShowCraftingTable(false);
        HideAllInventoryTabs();
    }

    /// <summary>
    /// Tab and back listeners are wired once here; the "Screen" child must exist or the later
    /// screen calls fail.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        screen = transform.FindChild("Screen").gameObject;
        leftStorageTabButton.onClick.AddListener(OnLeftTabStorageClicked);
        rightStorageTabButton.onClick.AddListener(OnRightTabStorageClicked);
        trunkTabButton.onClick.AddListener(OnTrunkTabClicked);
        playerInventoryTabButton.onClick.AddListener(OnPlayerInventoryTabClicked);
        backButton.onClick.AddListener(OnBackClicked);
    }
}
