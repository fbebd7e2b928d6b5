/*
 * Singleton behind the gas box panel. Show switches player control, UI-window state, panel
 * visibility, screen blur and audio. On open it writes why the utility can't be operated, loads
 * the player's boss trap into a slot with dragging disabled, and clears the dial choices if the
 * trap differs from the last one seen. The two GasBoxDial instances report stops to handlers that
 * keep at most one UtilityItemStats per utilityItemType in selectedItemStats, then raise
 * OnTrapItemStatsChanged. Inventory changes also clear the selection when the trap differs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class GasBoxController : Singleton<GasBoxController> 
{
	/// <summary>
	/// Compared with == against the trap's stats, which is reference equality unless TrapStats
	/// overloads it.
	/// </summary>
	public List<TrapStats> compatibleTrapStats;
	public GasBoxDial gasBoxDial1;
	public GasBoxDial gasBoxDial2;
	public JournalNotesController journalNotesController;
	public GameObject panelGo;
	public InventorySlot trapInventorySlot;
	public Text option1Text;
	public Text option2Text;
	public GameObject cantOperateGo;

	public delegate void OnTrapItemStatsChangedEvent();
	public OnTrapItemStatsChangedEvent OnTrapItemStatsChanged = new OnTrapItemStatsChangedEvent(() => { });
	/// <summary>
	/// GetSelectedItemStats hands out this list itself, so callers see later changes.
	/// </summary>
	private List<ItemStats> selectedItemStats = new List<ItemStats>();

	public MyAudioEventData showAudio;
	public MyAudioEventData hideAudio;

	private bool isShowing;
	/// <summary>
	/// The trap the current selection belongs to. It stays null until the panel first opens while
	/// the player holds a trap.
	/// </summary>
	private ItemStats selectedBossTrapStats;

	public List<ItemStats> GetSelectedItemStats()
	{
		return this.selectedItemStats;
	}

	public bool PlayerHasCompatibleTrap()
	{
		var trapInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
		// The cast assumes a BossTrap item's stats are TrapStats; anything else throws.
		return trapInventoryItem != null && this.IsTrapCompatibleWithUtility((TrapStats)trapInventoryItem.itemStats);
	}

	public bool IsShowing()
	{
		return this.isShowing;
	}

	public void Show(bool state)
	{
		this.isShowing = state;

		Singleton<PlayerController>.instance.CanControl(!state, true);
		Singleton<PlayerController>.instance.ShowingUiWindow(state);

		if(state)
		{
			MyEventController.PlayAudioEvent(this.showAudio);

			bool hasToolbox = Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox);
			bool hasSkill = Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities2);

			// When both requirements are met, the final else still sets its text. That text is
			// then either replaced by a trap message or hidden along with cantOperateGo.
			if(!hasToolbox && !hasSkill)
			{
				this.cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text =
					string.Format("Requires <color=red>{0}</color> skill and <color=red>{1}</color> item to operate", 
						SkillUpgradeConfigs.so.ghostUtilities2.name, ItemConfigs.so.toolboxFakeItem.myName);
			}
			else if(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostUtilities2))
			{
				this.cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text =
					string.Format("Requires <color=red>{0}</color> skill to operate", 
						SkillUpgradeConfigs.so.ghostUtilities2.name);
			}
			else
			{
				this.cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text =
					string.Format("Requires <color=red>{0}</color> item to operate", 
						ItemConfigs.so.toolboxFakeItem.myName);
			}

			// The trap checks run after the requirement checks and overwrite the text, so a trap
			// problem's message is the one shown when several conditions fail.
			bool hasCompatibleTrap = true;
			var trapInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
			if(trapInventoryItem != null)
			{
				if(!this.IsTrapCompatibleWithUtility((TrapStats)trapInventoryItem.itemStats))
				{
					hasCompatibleTrap = false;
					this.cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text =
						string.Format("{0} is not compatible with this utility", trapInventoryItem.itemStats.myName);
				}
			}
			else
			{
				hasCompatibleTrap = false;
				this.cantOperateGo.transform.FindChild("Text").GetComponent<Text>().text =
					string.Format("Need a trap in your inventory to operate utility");
			}

			// The warning is shown unless the player has a compatible trap, the toolbox and the
			// skill.
			this.cantOperateGo.SetActive(!hasCompatibleTrap || !hasToolbox || !hasSkill);
		}
		else
		{
			MyEventController.PlayAudioEvent(this.hideAudio);
			Singleton<JournalWeaknessExploitationPopup>.instance.HideAllPopups();
			this.trapInventorySlot.HideItemStatsWindow();
		}

		this.panelGo.SetActive(state);
		Singleton<CameraController>.instance.BlurGameScreen(state);

		if(state)
		{
			var trapItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
			if(trapItem != null)
			{
				// The first open with a trap only records it. A later open with a different trap
				// clears both option labels, the selection and both dials, and notifies listeners.
				if(this.selectedBossTrapStats == null)
				{
					this.selectedBossTrapStats = trapItem.itemStats;
				}
				else if(this.selectedBossTrapStats != trapItem.itemStats)
				{
					this.option1Text.text = string.Empty;
					this.option2Text.text = string.Empty;
					this.selectedItemStats.Clear();
					this.gasBoxDial1.Reset();
					this.gasBoxDial2.Reset();
					this.OnTrapItemStatsChanged();
					this.selectedBossTrapStats = trapItem.itemStats;
				}

				bool isCompatible = this.IsTrapCompatibleWithUtility((TrapStats)trapItem.itemStats);

				// Detaches any item already in the slot before loading the current trap.
				if(!this.trapInventorySlot.IsEmpty())
				{
					this.trapInventorySlot.DetachItem(true, true);
				}
				this.trapInventorySlot.SetupItem(trapItem);
				this.trapInventorySlot.GetComponent<CanvasGroup>().alpha = isCompatible ? 1 : 0.5f;

				var trapEventTrigger = this.trapInventorySlot.inventorySlotItem.GetComponent<EventTrigger>();
				foreach(var eventTriggerEntry in trapEventTrigger.triggers)
				{
					if(   eventTriggerEntry.eventID == EventTriggerType.Drag
					   || eventTriggerEntry.eventID == EventTriggerType.BeginDrag
					   || eventTriggerEntry.eventID == EventTriggerType.EndDrag)
					{
						// Clears the drag callbacks so drag events on the slotted trap invoke
						// nothing.
						eventTriggerEntry.callback = null;
					}
				}

				// The option rows are visible only for a compatible trap, and the dial handlers
				// below ignore stops while a row is hidden.
				this.option1Text.transform.parent.gameObject.SetActive(isCompatible);
				this.option2Text.transform.parent.gameObject.SetActive(isCompatible);
			}
		}
	}

	private bool IsTrapCompatibleWithUtility(TrapStats trapStats)
	{
		return this.compatibleTrapStats.Exists(x => x == trapStats);
	}

	protected override void Awake() 
	{
		base.Awake();

		this.gasBoxDial1.OnValueSelected += OnDial1ValueSelected;
		this.gasBoxDial2.OnValueSelected += OnDial2ValueSelected;

		this.journalNotesController.Initialize();	
	}

	private void Start()
	{
		Singleton<ItemDatabase>.instance.OnPlayerItemChanged += OnPlayerItemChanged;
	}

	private void OnPlayerItemChanged()
	{
		var trapInventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.BossTrap);
		// Does nothing until a trap has been recorded. It clears only the selection and leaves the
		// labels, dials and selectedBossTrapStats for Show to reset on the next open.
		if(trapInventoryItem != null && this.selectedBossTrapStats != null)
		{
			if(this.selectedBossTrapStats != trapInventoryItem.itemStats)
			{
				this.selectedItemStats.Clear();
				this.OnTrapItemStatsChanged();
			}
		}
	}

	private void OnDial1ValueSelected(GasBoxDialItemStats dialItemStats)
	{
		// A stop counts only if the option row is visible and the can't-operate warning is hidden.
		if(this.option1Text.transform.parent.gameObject.activeSelf && !this.cantOperateGo.activeSelf)
		{
			this.option1Text.text = string.Format("Butane {0} PSI", dialItemStats.displayText);
			this.AddSelectedTrapItemStats(dialItemStats.itemStats);
		}
	}

	private void OnDial2ValueSelected(GasBoxDialItemStats dialItemStats)
	{
		if(this.option2Text.transform.parent.gameObject.activeSelf && !this.cantOperateGo.activeSelf)
		{
			this.option2Text.text = string.Format("Propane {0} PSI", dialItemStats.displayText);
			this.AddSelectedTrapItemStats(dialItemStats.itemStats);
		}
	}

	private void AddSelectedTrapItemStats(ItemStats itemStats)
	{
		var newItemStats = (UtilityItemStats)itemStats;
		// Iterates backward so RemoveAt doesn't skip entries. For example, [butane A, propane B]
		// plus butane C becomes [propane B, butane C]. Both casts require UtilityItemStats.
		for(int i = this.selectedItemStats.Count - 1; i >= 0; --i)
		{
			var utilityItemStats = (UtilityItemStats)this.selectedItemStats[i];
			if(utilityItemStats.utilityItemType == newItemStats.utilityItemType)
			{
				this.selectedItemStats.RemoveAt(i);
			}
		}

		this.selectedItemStats.Add(newItemStats);
		this.OnTrapItemStatsChanged();
	}
}
