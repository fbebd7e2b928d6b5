/*
 * Runs the electrical box panel. Show opens or closes it, plays the box's door animation and, on
 * open, waits openDoorDelay before the panel appears. It then checks the player's boss trap
 * against compatibleTrapStats, and checks for the toolbox item and the ghostUtilities1 skill. The
 * dial and switches report choices through events wired in Awake; each choice goes into
 * selectedItemStats, which keeps one entry per utility item type, and OnTrapItemStatsChanged is
 * raised. A different boss trap drops the selections, and the next open also resets the controls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElectricalBoxController : Singleton<ElectricalBoxController>
{
    public ElectricalBoxLedDisplay ledDisplay;
    public List<TrapStats> compatibleTrapStats;
    public ElectricalBoxDial electricalBoxDial;
    public ElectricalBoxSwitches electricalBoxSwitches;
    public JournalNotesController journalNotesController;
    public GameObject panelGo;
    public InventorySlot trapInventorySlot;
    public Text option1Text;
    public Text option2Text;
    public GameObject cantOperateGo;

    public MyAudioEventData showAudio;
    public MyAudioEventData hideAudio;
    public float openDoorDelay;

    /// <summary>
    /// Starts as an empty lambda so it can be raised without a null check.
    /// </summary>
    public OnTrapItemStatsChangedEvent OnTrapItemStatsChanged = () => { };

    /// <summary>
    /// True from Show until the deferred show action finishes, which on open with a door animation
    /// is openDoorDelay seconds later.
    /// </summary>
    public bool isOpening { get; private set; }

    private bool isShowing;
    private List<ItemStats> selectedItemStats = new List<ItemStats>();
    /// <summary>
    /// Trap the current selections belong to; compared on each open and on each item change to
    /// detect a different trap.
    /// </summary>
    private ItemStats selectedBossTrapStats;
    private ElectricalBox electricBox;

    public bool IsOpening()
    {
        return isOpening;
    }

    public List<ItemStats> GetSelectedItemStats()
    {
        return selectedItemStats;
    }

    public bool PlayerHasCompatibleTrap()
    {
        var playerItem = ItemDatabase.instance.GetPlayerItem(ItemType.BossTrap);
        return playerItem != null && IsTrapCompatibleWithUtility((TrapStats)playerItem.itemStats);
    }

    public bool IsShowing()
    {
        return isShowing;
    }

    public void Show(bool state, ElectricalBox electricBox = null)
    {
        // Only the first box passed in is stored; later boxes are ignored, and Show(false) with no
        // argument reuses the stored one.
        if (this.electricBox == null)
        {
            this.electricBox = electricBox;
        }

        this.isShowing = state;
        this.isOpening = state;

        // Player control is locked while the panel shows and given back on hide.
        PlayerController.instance.CanControl(!state);
        PlayerController.instance.ShowingUiWindow(state);

        // Holds the panel, message and trap slot setup so it can run at once or after the door
        // delay; it clears isOpening at the end.
        Action showAction = () =>
        {
            if (state)
            {
                 // Picks the message for what is missing: both, only the skill, or otherwise the
                 // item. The last branch also runs when nothing is missing, but its text is then
                 // shown only if the trap check below fails and overwrites it.
                 if(!GameDataController.instance.HasFakeItem(FakeItemType.Toolbox) && !GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1))
                {
                    cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("Requires <color=red>{0}</color> skill and <color=red>{1}</color> item to operate", SkillUpgradeConfigs.so.ghostUtilities1.name, ItemConfigs.so.toolboxFakeItem.myName);
                }
                else if(!GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1))
                {
                    cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("Requires <color=red>{0}</color> skill to operate", SkillUpgradeConfigs.so.ghostUtilities1.name);
                }
                else
                {
                    cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("Requires <color=red>{0}</color> item to operate", ItemConfigs.so.toolboxFakeItem.myName);
                }

                // The trap check comes after the requirement text, so its message wins when there
                // is no trap or an incompatible one.
                var canOperate = true;

                var playerItem = ItemDatabase.instance.GetPlayerItem(ItemType.BossTrap);
                if (playerItem != null) 
                {
                    if (!IsTrapCompatibleWithUtility((TrapStats)playerItem.itemStats))
                    {
                        canOperate = false;
                        cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0} is not compatible with this utility", playerItem.itemStats.myName);
                    }
                }
                else
                {
                    canOperate = false;
                    cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("Need a trap in your inventory to operate utility");
                }

                // The blocker shows if any one of a usable trap, the toolbox or the skill is
                // lacking.
                cantOperateGo.SetActive(!canOperate || !GameDataController.instance.HasFakeItem(FakeItemType.Toolbox) || !GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities1));
            }
            else
            {
                MyEventController.PlayAudioEvent(hideAudio, Vector3.zero);
                JournalWeaknessExploitationPopup.instance.HideAllPopups();
                trapInventorySlot.HideItemStatsWindow();
            }

            panelGo.SetActive(state);
            CameraController.instance.BlurGameScreen(state);

            if (state)
            {
                var item = ItemDatabase.instance.GetPlayerItem(ItemType.BossTrap);
                if (item != null) 
                {
                    // The first open records the trap. On a later open with a different trap, the
                    // labels, selections, switches, dial and LED are reset and listeners are told
                    // before the new trap is recorded.
                    if(selectedBossTrapStats == null)
                    {
                        selectedBossTrapStats = item.itemStats;
                    } 
                    else if(selectedBossTrapStats != item.itemStats)
                    {
                        option1Text.text = string.Empty;
                        option2Text.text = string.Empty;
                        selectedItemStats.Clear();
                        electricalBoxSwitches.Reset();
                        electricalBoxDial.Reset();
                        ledDisplay.ClearDisplay();
                        OnTrapItemStatsChanged();
                        selectedBossTrapStats = item.itemStats;
                    }

                    var compatible = IsTrapCompatibleWithUtility((TrapStats)item.itemStats);
                    // The previous item is detached first so the slot holds only the current trap.
                    if (!trapInventorySlot.IsEmpty())
                    {
                        trapInventorySlot.DetachItem(true, true);
                    }
                    trapInventorySlot.SetupItem(item);
                    // An incompatible trap is drawn at half opacity, and the two option rows are
                    // hidden, which also makes the dial and switch handlers ignore input.
                    trapInventorySlot.GetComponent<CanvasGroup>().alpha = compatible ? 1 : 0.5f;
                    var eventTigger = trapInventorySlot.inventorySlotItem.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    // Clearing the drag callbacks stops the trap in the panel slot from being
                    // dragged.
                    foreach (var entry in eventTigger.triggers) 
                    {
                        if(entry.eventID == UnityEngine.EventSystems.EventTriggerType.Drag ||
                            entry.eventID == UnityEngine.EventSystems.EventTriggerType.BeginDrag ||
                            entry.eventID == UnityEngine.EventSystems.EventTriggerType.EndDrag)
                        {
                            entry.callback = null;
                        }
                    }
                    option1Text.transform.parent.gameObject.SetActive(compatible);
                    option2Text.transform.parent.gameObject.SetActive(compatible);
                }
            }
        
            isOpening = false;
        };

        // There are three routes. A box with an animation child plays it, and showAction is
        // delayed by openDoorDelay on open and 0 on close. A box without one, or no box at all,
        // runs showAction at once. In every route the show sound plays only on open.
        if (this.electricBox != null)
        {
            var animation = this.electricBox.GetComponentInChildren<ElectricalBoxAnimation>(true);
            if (animation != null)
            {
                if (state)
                {
                    MyEventController.PlayAudioEvent(showAudio, Vector3.zero);
                }

                animation.Show(state);

                this.ExecuteAfter(!state ? 0 : openDoorDelay, () =>
                {
                    showAction();
                });
            }
            else
            {
                if (state)
                {
                    MyEventController.PlayAudioEvent(showAudio, Vector3.zero);
                }

                showAction();
            }
        }
        else
        {
            if (state)
            {
                MyEventController.PlayAudioEvent(showAudio, Vector3.zero);
            }

            showAction();
        }
    }

    /// <summary>
    /// Compares references, so a trap counts only if that exact stats object is in the list.
    /// </summary>
    private bool IsTrapCompatibleWithUtility(TrapStats trapStats)
    {
        return compatibleTrapStats.Exists(x => x == trapStats);
    }

    protected override void Awake()
    {
        base.Awake();

        electricalBoxDial.OnValueSelected += OnDialValueSelected;
        electricalBoxSwitches.OnValueSelected += OnSwitchValueSelected;
        journalNotesController.Initialize();
    }

    private void Start()
    {
        ItemDatabase.instance.OnPlayerItemChanged += OnPlayerItemChanged;
    }

    private void OnPlayerItemChanged()
    {
        var item = ItemDatabase.instance.GetPlayerItem(ItemType.BossTrap);
        // Before the first open selectedBossTrapStats is null, so nothing is cleared. The
        // switches, dial and LED are left as they are until the next Show resets them.
        if(item != null && selectedBossTrapStats != null && selectedBossTrapStats != item.itemStats)
        {
            selectedItemStats.Clear();
            OnTrapItemStatsChanged();
        }
    }

    private void OnDialValueSelected(ElectricalBoxDialItemStats dialItemStats)
    {
        // A dial value is stored only when its option row is visible and the blocker is hidden;
        // the LED display updates in every case.
        if (option1Text.transform.parent.gameObject.activeSelf && !cantOperateGo.activeSelf)
        {
        option1Text.text = string.Format("{0}W", dialItemStats.displayText);
        AddSelectedTrapItemStats(dialItemStats.itemStats);
    }
        UpdateLedDisplay(dialItemStats);
    }

    private void OnSwitchValueSelected(ItemStats itemStats)
    {
        if (option2Text.transform.parent.gameObject.activeSelf && !cantOperateGo.activeSelf)
        {
        option2Text.text = itemStats.myName;
        AddSelectedTrapItemStats(itemStats);
    }
    }

    private void AddSelectedTrapItemStats(ItemStats itemStats)
    {
        UtilityItemStats utilityItemStats = (UtilityItemStats)itemStats;

        // Walks backward so RemoveAt skips nothing, replacing any earlier choice of the same
        // utility item type. Example: dial picks A of type X, then B of type X, and the list goes
        // from [A] to [B]. Stats that are not UtilityItemStats make the casts throw.
        for(int i=selectedItemStats.Count-1; i>=0; i--)
        {
            UtilityItemStats existingUtilityItemstats = (UtilityItemStats)selectedItemStats[i];
            
            if(existingUtilityItemstats.utilityItemType == utilityItemStats.utilityItemType)
            {
                selectedItemStats.RemoveAt(i);
            }
        }

        selectedItemStats.Add(utilityItemStats);
        OnTrapItemStatsChanged();
    }

    private void UpdateLedDisplay(ElectricalBoxDialItemStats dialItemStats)
    {
        ledDisplay.SetDisplay(dialItemStats.displayText);
    }

    public delegate void OnTrapItemStatsChangedEvent();
}
