/*
 * Serializable checklist entry for one tutorial step, completed when its matching game event
 * reaches one of the handlers below. Most handlers test the event payload, call GenericComplete
 * and then remove themselves from that same event, so a step completes once per subscription. A
 * handler whose test fails stays subscribed and checks the next event. GenericComplete sets
 * isComplete, updates the bound UI toggle, plays feedback and activates a follow-up object. Some
 * handlers also move the quest chain from tutorial1 to tutorial2 to tutorial2a and force a save.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TutorialChecklistItem
{
    public TutorialChecklistType tutorialChecklistType;
    public string description;
    /// <summary>
    /// Optional object that GenericComplete switches on, even when the completion is automatic.
    /// </summary>
    public GameObject activatedOnCompletion;

    /// <summary>
    /// May be null; every use below checks for that before touching the UI.
    /// </summary>
    [HideInInspector]
    public Toggle toggle;
    /// <summary>
    /// Set only by GenericComplete and never reset in this class.
    /// </summary>
    [HideInInspector]
    public bool isComplete;

    private int count;

    /// <summary>
    /// With didAutoComplete true, only isComplete and activatedOnCompletion change: there is no
    /// tick, grey label, sound or pulse.
    /// </summary>
    public void GenericComplete(bool didAutoComplete = false)
    {
        isComplete = true;

        if (didAutoComplete == false)
        {
            if (toggle != null)
            {
                toggle.isOn = true;

                // Greys the child named Label; this expects that child, with a Text component, to
                // exist under the toggle.
                toggle.transform.FindChild("Label").GetComponent<Text>().color = Color.grey;
            }
            // The sound plays even when no toggle is bound.
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DoorGotUnjammed, default(Vector3));
            if (toggle != null)
            {
                Singleton<TutorialChecklistController>.instance.PulseGo(toggle.gameObject);
            }
        }

        // Unity object truthiness: a null or destroyed object is skipped.
        if (activatedOnCompletion)
        {
            activatedOnCompletion.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the item's row by giving the toggle's parent a CanvasGroup at alpha 0. It then hides
    /// the Title child found three levels above that parent. Nothing happens when no toggle is
    /// bound.
    /// </summary>
    public void HideBecauseAlreadyComplete()
    {
        if (toggle != null)
        {
            // AddComponent adds a fresh CanvasGroup on each call, unlike the GetOrAddComponent
            // used for the title.
            toggle.transform.parent.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            CanvasGroup titleCanvasGroup =
                toggle.transform.parent.parent.parent.FindChild("Title")
                    .gameObject.GetOrAddComponent<CanvasGroup>();

            titleCanvasGroup.alpha = 0f;
        }
    }

    /// <summary>
    /// The first movement also starts tutorial1Quest and forces a save, so progress is stored from
    /// the first input.
    /// </summary>
    public void DidMoveAction()
    {
        GenericComplete();
        Singleton<PlayerController>.instance.OnMove -= DidMoveAction;

        Singleton<GameDataController>.instance.BeginQuest(QuestConfigs.so.tutorial1Quest);
        Singleton<GameDataController>.instance.ForceSaveGame();
    }

    public void DidSprintAction()
    {
        GenericComplete();
        Singleton<PlayerController>.instance.OnSprinting -= DidSprintAction;
    }

    /// <summary>
    /// The dlg argument is ignored, so the first dialogue of any tree completes this step.
    /// </summary>
    public void DidTalkToBanjo1(NodeCanvas.DialogueTrees.DialogueTree dlg)
    {
        GenericComplete();
        NodeCanvas.DialogueTrees.DialogueTree.OnDialogueStarted -= DidTalkToBanjo1;
    }

    /// <summary>
    /// Completes only when an EMF item that was in the trunk inventory lands in a player slot. Any
    /// other move keeps the handler listening.
    /// </summary>
    public void DidEquipEmfFromTrunk(InventorySlot fromSlot, InventoryItem inventoryItem, InventorySlot toSlot)
    {
        if (inventoryItem.itemStats.itemType == ItemType.Emf && inventoryItem.inventoryType == InventoryType.Trunk && toSlot.GetInventoryType() == InventoryType.Player)
        {
            GenericComplete();
            Singleton<ItemDatabase>.instance.OnItemMoved -= DidEquipEmfFromTrunk;
        }
    }

    /// <summary>
    /// Leaving the house passes false and is ignored.
    /// </summary>
    public void DidGoIntoHouse(bool isPlayerInside)
    {
        if (isPlayerInside)
        {
            GenericComplete();
            Singleton<PlayerController>.instance.OnEnteredHouse -= DidGoIntoHouse;
        }
    }

    public void DidEquipEmfGadget(InventoryItem inventoryItem)
    {
        if (inventoryItem.itemStats.itemType == ItemType.Emf)
        {
            GenericComplete();
            Singleton<PlayerController>.instance.GetInventory().OnItemEquipped -= DidEquipEmfGadget;
        }
    }

    /// <summary>
    /// Uses the same test as DidFindClue1: any collected clue of type Emf.
    /// </summary>
    public void DidUseEmfGadget(ClueMono clueMono)
    {
        if (clueMono.InvestigationClueType == InvestigationClueType.Emf)
        {
            GenericComplete();
            Singleton<ClueController>.instance.OnCollectedClue -= DidUseEmfGadget;
        }
    }

    public void DidFindBloodyCorpse()
    {
        GenericComplete();
        TutorialCompleteChecklistItemTrigger.OnFoundBloodyCorpse -= DidFindBloodyCorpse;
    }

    /// <summary>
    /// Completes when the torch toggle reports isUsingFlashlight false. Toggling back to the
    /// flashlight does nothing.
    /// </summary>
    public void DidEquipBlacklightGadget(bool isUsingFlashlight)
    {
        if (isUsingFlashlight == false)
        { 
            GenericComplete();
            TorchItem.OnToggleTorch -= DidEquipBlacklightGadget;
        }
    }

    /// <summary>
    /// Uses the same test as DidFindClue2: any collected clue of type UV.
    /// </summary>
    public void DidUseBlacklightGadget(ClueMono clueMono)
    {
        if (clueMono.InvestigationClueType == InvestigationClueType.UV)
        {
            GenericComplete();
            Singleton<ClueController>.instance.OnCollectedClue -= DidUseBlacklightGadget;
        }
    }


    public void DidFindClue1(ClueMono clueMono)
    {
        if (clueMono.InvestigationClueType == InvestigationClueType.Emf)
        {
            GenericComplete();
            Singleton<ClueController>.instance.OnCollectedClue -= DidFindClue1;
        }
    }

    public void DidFindClue2(ClueMono clueMono)
    {
        if (clueMono.InvestigationClueType == InvestigationClueType.UV)
        {
            GenericComplete();
            Singleton<ClueController>.instance.OnCollectedClue -= DidFindClue2;
        }
    }

    public void DidHeadBackToVan1(NodeCanvas.DialogueTrees.DialogueTree dlg)
    {
        GenericComplete();
        NodeCanvas.DialogueTrees.DialogueTree.OnDialogueStarted -= DidHeadBackToVan1;
    }

    public void DidToggleJournal()
    {
        GenericComplete();
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().OnShowed -= DidToggleJournal;
    }

    /// <summary>
    /// Counts the used journal items after each drop and completes once there are two or more. For
    /// example, starting from an empty journal, the second drop completes it.
    /// </summary>
    public void DidDragItemToJournalSlot()
    {
        if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetUsedJournalItems().Count >= 2)
        {
            GenericComplete();
            JournalTreeController.OnClueDroppedInSlot -= DidDragItemToJournalSlot;
        }
    }

    /// <summary>
    /// Same pattern as DidDragItemToJournalSlot, with a threshold of four used items.
    /// </summary>
    public void DidDragItemToJournalSlot2()
    {
        if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetUsedJournalItems().Count >= 4)
        {
            GenericComplete();
            JournalTreeController.OnClueDroppedInSlot -= DidDragItemToJournalSlot2;
        }
    }

    /// <summary>
    /// Only a click on the tab whose family matches the identity clue slot's family type counts.
    /// </summary>
    public void DidClickCorrectClueTab(ClueFamilyType clueFamilyType)
    {
        if (clueFamilyType == Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetIdentityClueSlotFamilyType())
        {
            GenericComplete();
            JournalCluePagesController.OnClickedClueTopTab -= DidClickCorrectClueTab;
        }
    }

    public void DidDecipherCorrectEnemy()
    {
        GenericComplete();
        JournalTreeController.OnDecipheredEnemyCorrectly -= DidDecipherCorrectEnemy;
    }

    /// <summary>
    /// Leaving by van closes tutorial1Quest, begins tutorial2Quest and forces a save, in that
    /// order.
    /// </summary>
    public void DidUseVanToExit()
    {
        GenericComplete();
        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().OnLeaveButtonClicked -= DidUseVanToExit;

        Singleton<GameDataController>.instance.CompleteQuest(QuestConfigs.so.tutorial1Quest);
        Singleton<GameDataController>.instance.BeginQuest(QuestConfigs.so.tutorial2Quest);
        Singleton<GameDataController>.instance.ForceSaveGame();
    }

    public void DidTalkToBanjo()
    {
        GenericComplete();
        Singleton<BarController>.instance.OnTalkedToHunter -= DidTalkToBanjo;

        // Also switches off the shady dealer hotspot at the bar.
        Singleton<BarController>.instance.hotspotShadyDealer.Enabled(false);
    }

    public void DidTalkToShadyDealer()
    {
        GenericComplete();
        Singleton<BarController>.instance.OnTalkedToShadyDealer -= DidTalkToShadyDealer;
    }

    /// <summary>
    /// Waits until playerData.journalItems is empty. With three clues in the journal, only the
    /// third sale completes the step. It then reveals the safehouse location and swaps
    /// tutorial2Quest for tutorial2aQuest.
    /// </summary>
    public void DidSellClueToShadyDealer()
    {
        if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count <= 0)
        { 
            GenericComplete();
            Singleton<GameDataController>.instance.OnSoldClueToShadyDealer -= DidSellClueToShadyDealer;

            Singleton<JobSelectionController>.instance.jobSelectionLocationController.ShowSafehouseLocation();
            Singleton<GameDataController>.instance.CompleteQuest(QuestConfigs.so.tutorial2Quest);
            Singleton<GameDataController>.instance.BeginQuest(QuestConfigs.so.tutorial2aQuest);
        }
    }

    public void DidEnterSafehouse()
    {
        GenericComplete();
        Singleton<SafeHouseController>.instance.OnEnteredSafehouse -= DidEnterSafehouse;
    }

    public void DidOpenOverworldJournalViaHotkey()
    {
        GenericComplete();
        Singleton<OverworldJournalController>.instance.OnOpened -= DidOpenOverworldJournalViaHotkey;
    }

    public void DidOpenSkillsViaHotkey()
    {
        GenericComplete();
        Singleton<MainMenuController>.instance.skillUpgradeTable.OnOpened -= DidOpenSkillsViaHotkey;
    }

    public void DidOpenTheCraftingTable()
    {
        GenericComplete();
        Singleton<SafeHouseController>.instance.OnShowedCraftingTable -= DidOpenTheCraftingTable;
    }


    /// <summary>
    /// Listens to the same OnTalkedToHunter event as DidTalkToBanjo, but does not touch the dealer
    /// hotspot.
    /// </summary>
    public void DidGoToBarAndTalkToHunter()
    {
        GenericComplete();
        Singleton<BarController>.instance.OnTalkedToHunter -= DidGoToBarAndTalkToHunter;
    }

    /// <summary>
    /// Either a Gun or a Sidearm counts as equipping a gun.
    /// </summary>
    public void DidEquipGun(InventoryItem inventoryItem)
    {
        if (inventoryItem.itemStats.itemType == ItemType.Gun || inventoryItem.itemStats.itemType == ItemType.Sidearm)
        { 
            GenericComplete();
            Singleton<PlayerController>.instance.GetInventory().OnItemEquipped -= DidEquipGun;
        }
    }

    /// <summary>
    /// Any shot completes the step; the gun stats are not inspected.
    /// </summary>
    public void DidFire(GunItemRuntimeStats gunRuntimeStats)
    {
        GenericComplete();
        GunItem.OnFire -= DidFire;
    }

    public void DidPrecisionAim()
    {
        GenericComplete();
        GunItem.OnEnteredPrecisionMode -= DidPrecisionAim;
    }

    /// <summary>
    /// The cast to MinionEnemyStats is reached only for non-boss stats and throws if they are of
    /// another type. Only Spiderling or BloodCrawler kills count.
    /// </summary>
    public void DidKillSpiderling(EnemyStats enemyStats)
    {
        if (enemyStats.IsBossEnemy() == false)
        {
            if (((MinionEnemyStats)enemyStats).minionType == EnemyMinionType.Spiderling ||
                ((MinionEnemyStats)enemyStats).minionType == EnemyMinionType.BloodCrawler)
            {
                GenericComplete();
                GameController.OnKilledEnemy -= DidKillSpiderling;
            }
        }
    }

    public void DidDodge()
    {
        GenericComplete();
        Singleton<PlayerController>.instance.OnDodge -= DidDodge;
    }

    public void DidKickDoorOpen(DoorObject doorObject)
    {
        GenericComplete();
        DoorObject.OnKickedDoorOpen -= DidKickDoorOpen;

        // Also records the combat tutorial checklist as completed in GameDataController.
        Singleton<GameDataController>.instance.CompletedCombatTutorialChecklist();
    }

    /// <summary>
    /// Unsubscribes on any death, so only the first death after subscribing is checked. It never
    /// calls GenericComplete. The combat tutorial finishes and saves only if that death happened in
    /// the shadow room.
    /// </summary>
    public void DidDieInShadowRoom(bool wasInShadowRoom)
    {
        Singleton<PlayerController>.instance.OnDied -= DidDieInShadowRoom;

        if (wasInShadowRoom)
        {
            Singleton<GameDataController>.instance.DidFinishCombatTutorial();
            Singleton<GameDataController>.instance.ForceSaveGame();
        }
    }
}
