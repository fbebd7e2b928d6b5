/*
 * Drives a storage-box panel where the player pairs the boss trap held in inventory with bonus
 * items picked from two shelves of switches. Show opens or closes the panel, locks player control,
 * picks the blocking message, and mirrors the held trap into a slot whose drag triggers are
 * cleared. Shelf picks arrive through each StorageBoxSwitches.OnValueSelected and land in
 * selectedItemStats, which keeps at most one entry per utility item type. OnTrapItemStatsChanged
 * fires whenever that list changes. Swapping the held trap between openings, or through
 * ItemDatabase.OnPlayerItemChanged, clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorageBoxController : Singleton<StorageBoxController> {
    public delegate void OnTrapItemStatsChangedEvent();

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check even when nothing has
    /// subscribed.
    /// </summary>
    public OnTrapItemStatsChangedEvent OnTrapItemStatsChanged = delegate { };

    /// <summary>
    /// Only traps found in this list let the panel operate; an empty list makes every trap
    /// incompatible.
    /// </summary>
    public List<TrapStats> compatibleTrapStats;
    public StorageBoxSwitches storageShelf1Switches;
    public StorageBoxSwitches storageShelf2Switches;
    public JournalNotesController journalNotesController;
    public GameObject panelGo;
    public InventorySlot trapInventorySlot;
    public Text option1Text;
    public Text option2Text;
    public GameObject cantOperateGo;
    public MyAudioEventData showAudio;
    public MyAudioEventData hideAudio;

    /// <summary>
    /// Chosen bonus items, at most one per utility item type; GetSelectedItemStats hands out this
    /// live list, not a copy.
    /// </summary>
    private List<ItemStats> selectedItemStats = new List<ItemStats>();
    private bool isShowing;
    /// <summary>
    /// Trap stats the current selection was made for; null until the panel is first shown with a
    /// trap held, and used to detect a trap swap.
    /// </summary>
    private ItemStats selectedBossTrapStats;

    public List<ItemStats> GetSelectedItemStats() => selectedItemStats;

    /// <summary>
    /// Shelf switch clicks are ignored unless this returns true, so it gates every selection.
    /// </summary>
    public bool PlayerHasCompatibleTrap() {
        var bossTrapItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
        return bossTrapItem != null && IsTrapCompatibleWithUtility((TrapStats)bossTrapItem.itemStats);
    }

    public bool IsShowing() => isShowing;

    /// <summary>
    /// Opening (state true) hands input to the UI, picks the message and then rebinds the trap
    /// slot; closing hides popups and the slot's stats window.
    /// </summary>
    public void Show(bool state) {
        isShowing = state;

        Singleton<PlayerController>.instance.CanControl(!state);
        Singleton<PlayerController>.instance.ShowingUiWindow(state);

        if (state) {
            MyEventController.PlayAudioEvent(showAudio, Vector3.zero);

            // The text is first set from the skill and toolbox checks, and the trap checks below
            // overwrite it when the trap is missing or incompatible, so the trap problem wins.
            // Example: no skill, toolbox held and no trap shows the need-a-trap text.
            if (!Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox) && !Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1)) {
                cantOperateGo.transform.Find("Text").GetComponent<Text>().text = $"Requires <color=red>{SkillUpgradeConfigs.so.ghostUtilities1.name}</color> skill and <color=red>{ItemConfigs.so.toolboxFakeItem.myName}</color> item to operate";
            } else if (!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1)) {
                cantOperateGo.transform.Find("Text").GetComponent<Text>().text = $"Requires <color=red>{SkillUpgradeConfigs.so.ghostUtilities1.name}</color> skill to operate";
            } else {
                cantOperateGo.transform.Find("Text").GetComponent<Text>().text = $"Requires <color=red>{ItemConfigs.so.toolboxFakeItem.myName}</color> item to operate";
            }

            var enableStorageBox = true;

            var bossTrapItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
            if (bossTrapItem != null) {
                if (!IsTrapCompatibleWithUtility((TrapStats)bossTrapItem.itemStats)) {
                    enableStorageBox = false;
                    cantOperateGo.transform.Find("Text").GetComponent<Text>().text = $"{bossTrapItem.itemStats.myName} is not compatible with this utility";
                }
            }
            else {
                enableStorageBox = false;
                cantOperateGo.transform.Find("Text").GetComponent<Text>().text = $"Need a trap in your inventory to operate utility";
            }

            // The blocker shows if any of the three conditions fails; its active state also blocks
            // shelf selection in the OnShelf handlers.
            cantOperateGo.SetActive(!enableStorageBox || !Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox) || !Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1));
        } else {
            MyEventController.PlayAudioEvent(hideAudio, Vector3.zero);
            Singleton<JournalWeaknessExploitationPopup>.instance.HideAllPopups();
            trapInventorySlot.HideItemStatsWindow();
        }

        panelGo.SetActive(state);
        Singleton<CameraController>.instance.BlurGameScreen(state);

        if (state) {
            var bossTrapItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
            if (bossTrapItem != null) {
                // The first opening with a trap only records it; a later opening with different
                // trap stats wipes both option texts, the selection and both shelves' switches
                // before recording the new trap.
                if (selectedBossTrapStats == null) {
                    selectedBossTrapStats = bossTrapItem.itemStats;
                }
                else if (selectedBossTrapStats != bossTrapItem.itemStats) {
                    option1Text.text = string.Empty;
                    option2Text.text = string.Empty;
                    selectedItemStats.Clear();
                    storageShelf1Switches.Reset();
                    storageShelf2Switches.Reset();
                    OnTrapItemStatsChanged();

                    selectedBossTrapStats = bossTrapItem.itemStats;
                }

                var isTrapCompatible = IsTrapCompatibleWithUtility((TrapStats)bossTrapItem.itemStats);
                // Any item already in the slot is detached before the held trap is placed, so each
                // opening starts from an empty slot.
                if (!trapInventorySlot.IsEmpty()) {
                    trapInventorySlot.DetachItem(true);
                }
                trapInventorySlot.SetupItem(bossTrapItem);
                // An incompatible trap is still displayed, but at half opacity and with the option
                // rows hidden below.
                trapInventorySlot.GetComponent<CanvasGroup>().alpha = isTrapCompatible ? 1 : 0.5f;
                var trigger = trapInventorySlot.inventorySlotItem.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                // Clearing the drag callbacks keeps the displayed trap from being dragged out of
                // the slot; other trigger types keep their callbacks.
                foreach (var t in trigger.triggers) {
                    if (t.eventID == UnityEngine.EventSystems.EventTriggerType.Drag || t.eventID == UnityEngine.EventSystems.EventTriggerType.BeginDrag || t.eventID == UnityEngine.EventSystems.EventTriggerType.EndDrag) {
                        t.callback = null;
                    }
                }

                // Hidden option rows make the shelf handlers ignore clicks, since they check the
                // parent's activeSelf.
                option1Text.transform.parent.gameObject.SetActive(isTrapCompatible);
                option2Text.transform.parent.gameObject.SetActive(isTrapCompatible);
            }
        }
    }

    private bool IsTrapCompatibleWithUtility(TrapStats trapStats) => compatibleTrapStats.Exists(x => x == trapStats);

    protected override void Awake() {
        base.Awake();

        // Both shelves feed AddSelectedTrapItemStats, but each handler writes its own option text.
        storageShelf1Switches.OnValueSelected += OnShelf1ValueSelected;
        storageShelf2Switches.OnValueSelected += OnShelf2ValueSelected;

        journalNotesController.Initialize();
    }

    private void Start() {
        Singleton<ItemDatabase>.instance.OnPlayerItemChanged += OnPlayerItemChanged;
    }

    /// <summary>
    /// Clears only the selection list; the shelves' highlighted switches and option texts are reset
    /// on the next Show.
    /// </summary>
    private void OnPlayerItemChanged() {
        var bossTrapItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
        // Nothing happens while no trap is held or before the first Show has recorded one.
        if (bossTrapItem != null && selectedBossTrapStats != null && selectedBossTrapStats != bossTrapItem.itemStats) {
            selectedItemStats.Clear();
            OnTrapItemStatsChanged();
        }
    }

    private void OnShelf1ValueSelected(ItemStats itemStats) {
        // Ignored while the option row is hidden (incompatible trap) or the blocker message is up.
        if (option1Text.transform.parent.gameObject.activeSelf && !cantOperateGo.activeSelf) {
            option1Text.text = itemStats.myName;
            AddSelectedTrapItemStats(itemStats);
        }
    }

    private void OnShelf2ValueSelected(ItemStats itemStats) {
        if (option2Text.transform.parent.gameObject.activeSelf && !cantOperateGo.activeSelf) {
            option2Text.text = itemStats.myName;
            AddSelectedTrapItemStats(itemStats);
        }
    }

    /// <summary>
    /// The cast means every shelf switch must carry UtilityItemStats. Older entries of the same
    /// utility type are removed walking backwards so RemoveAt does not skip items; e.g. [A(type1),
    /// B(type2)] plus C(type1) becomes [B, C].
    /// </summary>
    private void AddSelectedTrapItemStats(ItemStats itemStats) {
        var utilityBonusStats = (UtilityItemStats)itemStats;

        for (var i = selectedItemStats.Count - 1; i >= 0; i--) {
            var selectedItemStat = (UtilityItemStats)selectedItemStats[i];
            if (selectedItemStat.utilityItemType == utilityBonusStats.utilityItemType) {
                selectedItemStats.RemoveAt(i);
            }
        }

        selectedItemStats.Add(utilityBonusStats);
        OnTrapItemStatsChanged();
    }
}
