/*
 * Manages what the player character carries. It turns InventoryItem records from the ItemDatabase
 * singleton into BaseItem instances, attaches their models to hand and head anchors, and passes
 * per-frame updates and fire input to whatever is held. Equipping always goes through EquipItem
 * and removal through UnequipItem, which keep equippedItems (one item per TorsoPosition) and
 * lastEquippedItems in step; the toggle methods only decide which of the two to call. Awake must
 * run before Setup, because Setup equips the torch and headgear onto the anchors Awake finds, and
 * Setup also subscribes to the database's move and switch events so that moving gear in the
 * inventory equips or drops it. The class also tracks the selected throwable, shows and hides guns
 * in the hip holsters with timed coroutines, routes the torch light to a rifle-mounted torch while
 * such a gun is held, and lights indicators on traps the player can currently trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class InventoryController : MonoBehaviour {
	public delegate void OnItemEquippedEvent(InventoryItem inventoryItem);
	/// <summary>
	/// Instance event raised by EquipItem after the BaseItem is stored and told it is equipped, but
	/// before its model is parented; the empty lambda lets it be invoked with no subscribers.
	/// </summary>
	public OnItemEquippedEvent OnItemEquipped = (InventoryItem item) => { };

	public delegate void OnExtraGearEquippedEvent(InventoryItem inventoryItem);
	/// <summary>
	/// Static, so it is shared by every controller; EquipExtraGearThrowable raises it whenever a
	/// throwable becomes the selected one, including during Setup.
	/// </summary>
	public static OnExtraGearEquippedEvent OnExtraGearEquipped = (InventoryItem item) => { };

    [SerializeField] private Transform blackLight;
    [SerializeField] private Transform flashLight;
    [SerializeField] private Transform thermalLight;
    
    /// <summary>
    /// Seconds DrawGunFromHolsterCo waits before showing the hand model; the rifle value is used
    /// when the gun's stats say isTwoHanded, the handgun value otherwise.
    /// </summary>
    [SerializeField] private float handgunDrawHandShowDelay;
    [SerializeField] private float rifleDrawHandShowDelay;
    /// <summary>
    /// Seconds PutGunBackInHolsterCo waits before the holstered copy reappears, chosen the same way
    /// by isTwoHanded.
    /// </summary>
    [SerializeField] private float handgunAppearInHolsterDelay;
    [SerializeField] private float rifleAppearInHolsterDelay;
	public float throwItemDelayUntilThrown;
	/// <summary>
	/// Seconds the throw coroutine keeps hand items hidden and player control reduced after the
	/// throw animation starts.
	/// </summary>
	[SerializeField] private float throwItemCooldown;
	[SerializeField] private GameObject gunHaloLightPrefab;
	[SerializeField] private MyAudioEventData noTrapsAudio;

	/// <summary>
	/// Cache of every BaseItem created here, matched by itemDataUid, so re-equipping an item reuses
	/// its instance instead of building a new one.
	/// </summary>
	private List<BaseItem> allItems = new List<BaseItem>();
	/// <summary>
	/// Holds at most one item per TorsoPosition; the presence of a key is what IsTorsoItemEquipped
	/// means throughout this class.
	/// </summary>
	private Dictionary<TorsoPosition, BaseItem> equippedItems = new Dictionary<TorsoPosition, BaseItem>();
	/// <summary>
	/// Remembers the item a slot held when it was first unequipped without force; later non-forced
	/// unequips do not overwrite it, and only a forced unequip clears it.
	/// </summary>
	private Dictionary<TorsoPosition, BaseItem> lastEquippedItems = new Dictionary<TorsoPosition, BaseItem>();
	/// <summary>
	/// Anchor transforms filled in Awake, for RightHand, LeftHand and Head only.
	/// </summary>
	private Dictionary<TorsoPosition, Transform> itemTorsoPositions = new Dictionary<TorsoPosition, Transform>();
	private Transform rifleHolsterTransform;
	private Transform handgunHolsterTransform;

    /// <summary>
    /// Each coroutine handle is kept so that a new request can stop the pending one of the same
    /// kind before starting again.
    /// </summary>
    private Coroutine drawGunFromHolsterCoroutine;
    private Coroutine putGunBackIntoHolsterCoroutine;
    private Coroutine handleRifleTorchLightsCoroutine;
    private Coroutine toggleTorchCoroutine;

	/// <summary>
	/// Reused list of traps whose indicator should be lit; Update rebuilds it on each indicator
	/// refresh.
	/// </summary>
	private List<TrapItemMono> allTrapItems = new List<TrapItemMono>();
	/// <summary>
	/// Time.time at which Update next refreshes the trap indicators.
	/// </summary>
	private float trapIndicatorTimer;

	/// <summary>
	/// The throwable chosen for throwing. It is not parented to a hand until
	/// ThrowExtraGearThrowableCo runs, and null means nothing is selected.
	/// </summary>
	private InventoryItem extraGearThrowableSelected;

	public ScannerType currentScannerType { get; private set; }


	public int NumFragmentsCollected { get; private set; }
	/// <summary>
	/// Created in Awake, so CollectedLockedDoorKey needs Awake to have run first.
	/// </summary>
	public List<LockedDoorKey> LockedDoorKeysCollected { get; private set; }


	public bool HasBootsEquipped() {
		// Reads the player's boots slot from the item database rather than from equippedItems; a
		// null result means no boots.
		InventoryItem boots = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Boots);
		return boots != null;
	}

	public bool HasArmorEquipped() {
		InventoryItem armor = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Armour);
		return armor != null;
	}

	/// <summary>
	/// Expects boots to be present and to carry BootsStats; HasBootsEquipped tells whether the
	/// first part holds.
	/// </summary>
	public BootsType GetBootsType() {
		InventoryItem boots = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Boots);
		return ((BootsStats)boots.itemStats).bootsType;
	}

	/// <summary>
	/// Expects armour to be present and to carry ArmorStats; HasArmorEquipped tells whether the
	/// first part holds.
	/// </summary>
	public ArmorType GetArmorType() {
		InventoryItem armor = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Armour);
		return ((ArmorStats)armor.itemStats).armorType;
	}

	// Enable and disable all equipped item game objects
	// during boss cutscenes (gust, gale, ghast)
	public void ShowEquippedBodyItems(bool state) {
		foreach(KeyValuePair<TorsoPosition, BaseItem> kvp in equippedItems) {
			// Items without a model are skipped. Holstered guns are not in equippedItems and are
			// handled by ShowHolsteredGuns.
			if(kvp.Value.go != null) {
				kvp.Value.go.SetActive(state);
			}
		}
	}

	// enable/disable the guns attached to hip holsters
	public void ShowHolsteredGuns(bool state) {
		// if gun currently holstered, disable it
		if(rifleHolsterTransform.childCount > 0) {
			// Only the first child of each holster is toggled, which is where AttachGunToHolster
			// places its instantiated model.
			rifleHolsterTransform.GetChild(0).gameObject.SetActive(state);
		}

		if(handgunHolsterTransform.childCount > 0) {
			handgunHolsterTransform.GetChild(0).gameObject.SetActive(state);
		}
	}

	/// <summary>
	/// Returns null for an empty slot instead of throwing, as the dictionary indexer would.
	/// </summary>
	public BaseItem GetItemFromTorso(TorsoPosition torsoPosition) {
		if(IsTorsoItemEquipped(torsoPosition)) {
			return equippedItems[torsoPosition];
		}
		return null;
	}

	/// <summary>
	/// Returns what UnequipItem recorded, which can be an item that has since been re-equipped or
	/// replaced.
	/// </summary>
	public BaseItem GetLastEquippedItemFromTorso(TorsoPosition torsoPosition) {
		if(!lastEquippedItems.ContainsKey(torsoPosition)) {
			return null;
		}
		return lastEquippedItems[torsoPosition];
	}

	/// <summary>
	/// The index selects among the player's ExtraGear items. A throwable is only selected for later
	/// throwing. Any other extra gear is toggled in the right hand, and first the torch is returned
	/// from blacklight when one is held and night vision is off.
	/// </summary>
	public void ToggleExtraGear(int index) {
		InventoryItem inventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(ItemType.ExtraGear, index);

		// equip throwable
		if(inventoryItem != null && 
		   inventoryItem.itemStats.GetType() == typeof(ExtraGearStats) &&
		   ((ExtraGearStats)inventoryItem.itemStats).IsThrowable()) {
			EquipExtraGearThrowable(inventoryItem);
		}
		// equip toggle extra gear, grapple, gravboots?
		else if(inventoryItem != null) {

			// IsUsingFlashlight is false only when a torch is held and not in flashlight mode, so
			// the reset runs only for a held torch that is in another mode.
			if(IsTorsoItemEquipped (TorsoPosition.LeftHand) &&
			   Singleton<PlayerLightsController>.instance.GetPlayerLightMode() != PlayerLightMode.Nightvision &&
			   !IsUsingFlashlight()) {
				ResetTorchToNormalFromBlacklight();
			}

			if(inventoryItem != null) {				
				ToggleRHandItem(inventoryItem);
			}
		}
	}

	public void ToggleMedkitItem(ItemType itemType) {
		bool blackLightReset;
		// blackLightReset is read before UnequipItems(false) is called, so it reflects the torch
		// mode from before anything was put away.
		if(Singleton<PlayerController>.instance.IsUsingThermalScanner() ||
			!IsUsingFlashlight()) {
			blackLightReset = !IsUsingFlashlight();
			Singleton<PlayerController>.instance.UnequipItems(false);
			if(blackLightReset) {
				ResetTorchToNormalFromBlacklight();
			}
		}

		// The item is expected to exist and to carry MedkitStats.
		InventoryItem inventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(itemType);
		MedkitStats medkitStats = (MedkitStats)inventoryItem.itemStats;

		// Medkits other than stimpacks are held in the right hand and toggled like other tools.
		if(medkitStats.medkitType != MedkitType.Stimpack) {						
			ToggleRHandItem(inventoryItem);
		}
		else {						
			// A stimpack is used at once from the left-hand anchor. The left-hand model is hidden
			// and the stimpack is never added to equippedItems; this path reads
			// equippedItems[LeftHand], so that slot must be filled.
			equippedItems[TorsoPosition.LeftHand].go.SetActive(false);
			MedkitItem medkit = (MedkitItem)GetOrCreateBaseItem(inventoryItem);
			medkit.UseStimpack(itemTorsoPositions[TorsoPosition.LeftHand]);
		}
	}

	public void ToggleItem(ItemType itemType) {
		InventoryItem inventoryItem = Singleton<ItemDatabase>.instance.GetPlayerItem(itemType);		

		// if skill required to use the item, check if this player has that skill
		if(inventoryItem != null &&
		   inventoryItem.itemStats.requiredSkill != null &&
		   !Singleton<GameDataController>.instance.IsSkillUnlocked(inventoryItem.itemStats.requiredSkill)) {

			// if no skill debuffs, player has no way of using item, show message
			// otherwise show item normally but let player use it (e.g. boss trap)
			if(inventoryItem.itemStats.requiredSkillDebuffs == null ||
			   inventoryItem.itemStats.requiredSkillDebuffs.Count == 0) {
				Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format(string.Format("Need {0} skill to use {1}", inventoryItem.itemStats.requiredSkill.name, inventoryItem.itemStats.myName)));
				return;
			}
		}
		
		// Only the torch and the right-hand tool types listed act here; every other ItemType falls
		// through and does nothing.
		switch(itemType){
		case ItemType.Torch:
			// The torch is never equipped from here; its key only cycles the modes of a torch
			// already in the left hand.
			if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
				ToggleTorchBetweenModes();
			}
			break;		    
		case ItemType.Emf:
		case ItemType.Gun:
		case ItemType.BossTrap:
		case ItemType.Thermal:
		case ItemType.Parabolic:
		case ItemType.Sidearm:
		case ItemType.Countermeasure:
			// Selecting the thermal scanner first switches night vision off if it is on.
			if(itemType == ItemType.Thermal &&
			   Singleton<PlayerLightsController>.instance.GetPlayerLightMode() == PlayerLightMode.Nightvision) {
                Singleton<PlayerLightsController>.instance.ToggleNightvision();
			}

			if(IsTorsoItemEquipped(TorsoPosition.LeftHand) && !IsUsingFlashlight()) {
				ResetTorchToNormalFromBlacklight();
			}

			// ToggleRHandItem puts the item away if this exact item is already in the right hand,
			// and otherwise equips it.
			if(inventoryItem != null) {
				ToggleRHandItem(inventoryItem);
			}
			break;
		}
	}

	/// <summary>
	/// Casts whatever is in the right hand, so callers must know that a gun is held there.
	/// </summary>
	public GunItem GetGun() {
		return (GunItem)equippedItems[TorsoPosition.RightHand];
	}

	/// <summary>
	/// With no left-hand item this reports true, so callers treat an empty hand like flashlight
	/// mode and never try to reset a missing torch.
	/// </summary>
	public bool IsUsingFlashlight() {
		if(!IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
			return true;
		}
		return ((TorchItem)equippedItems[TorsoPosition.LeftHand]).isFlashlightMode;
	}

	public void ShowTorchHandModel(bool state) {
		if(!IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
			return;
		}

		((TorchItem)equippedItems[TorsoPosition.LeftHand]).ShowHandModel(state);
	}

	/// <summary>
	/// Remote traps qualify when they are on screen within the configured detonator area, and lever
	/// traps when the player is closer than the trap's leverActivationRange; in both cases the trap
	/// must not have been activated yet.
	/// </summary>
	public void ActivateTrapsOnScreen() {
		List<TrapItemMono> trapsToActivate = new List<TrapItemMono>();

		//activate remote trap
		List<TrapItemMono> remoteTriggerTraps = TrapItem.AllTraps.Where(x => !x.hasBeenActivated && x.trapStats.trapTriggerType == TrapTriggerType.Remote).ToList();
		// TrapDetonatorScreenArea is passed y first, then x.
		remoteTriggerTraps.Where(x => Singleton<CameraController>.instance.IsObjectOnScreen(x.gameObject, Singleton<GameSettings>.instance.TrapDetonatorScreenArea.y, Singleton<GameSettings>.instance.TrapDetonatorScreenArea.x)).ToList().ForEach(x => {
			trapsToActivate.Add(x);
		});

		//activate lever trap
		List<TrapItemMono> leverTriggerTraps = TrapItem.AllTraps.Where(x => !x.hasBeenActivated && x.trapStats.trapTriggerType == TrapTriggerType.Lever).ToList();
		leverTriggerTraps.Where(x => Vector3.Distance(Singleton<PlayerController>.instance.transform.position, x.transform.position) < x.trapStats.leverActivationRange).ToList().ForEach(x => {
			trapsToActivate.Add(x);
		});

		// The no-traps sound plays only when no trap qualified at all. If candidates exist but
		// none passes CanBeActivated, nothing is triggered and no sound plays.
		if(trapsToActivate.Count > 0) {	
			trapsToActivate.ForEach(x => {
				// only activate trap if it is set
				if(x.CanBeActivated()) {
					x.ActivatedManually();
				}
			});
		}
		else {
			MyEventController.PlayAudioEvent(noTrapsAudio, transform.position);
		}
	}

	public Transform GetFlashlight() {
		return flashLight;
	}

	public Transform GetBlacklight() {
		return blackLight;
	}

	public Transform GetThermalLight() {
		return thermalLight;
	}

	/// <summary>
	/// While isUsingTwoHandedGun is set the light lives on the gun, so the request goes to the
	/// gun's GunModelProperties, and onlyAffectTorch makes the call do nothing in that state.
	/// </summary>
	public void TurnTorchHaloOn(bool state, bool onlyAffectTorch = false) {
		if(!isUsingTwoHandedGun) {
			if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
				TorchItem torchItem = (TorchItem)GetItemFromTorso(TorsoPosition.LeftHand);
				if(torchItem != null) {
					torchItem.TurnHaloOn(state);
				}	 
			}		
		}
		else {
			// if not turning torch on/off / showing/hiding halo,
			// this overrides the torch instead, so disable everything and return
			if(onlyAffectTorch) {
				return;
			}

			// Only a right-hand item whose type is Gun is considered; a sidearm is ignored.
			if(IsTorsoItemEquipped(TorsoPosition.RightHand) &&
				GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Gun) {
				GunItem gun = (GunItem)GetItemFromTorso(TorsoPosition.RightHand);
				if(gun != null) {
					GunModelProperties gunProperties = gun.go.GetComponent<GunModelProperties>();
					if(gunProperties != null) {
						if(state) {
							gunProperties.TurnTorchOn();
						}
						else {
							gunProperties.TurnTorchOff();
						}
					}
				}
			}
		}
	}
	    
    /// <summary>
    /// showHalo and includeBounce go straight to TorchItem.TurnOn; ignoreGoVisibility leaves the
    /// model's active state as it is.
    /// </summary>
    public void TurnTorchOn(bool showHalo = true, bool includeBounce = true, bool ignoreGoVisibility = false) {
		if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
			TorchItem torchItem = (TorchItem)GetItemFromTorso(TorsoPosition.LeftHand);
			if(torchItem != null) {
				torchItem.TurnOn(showHalo, includeBounce);

				// sometimes the torch is hidden when turning it on,
				// so force show it with this extra check
				if(!ignoreGoVisibility) {
					torchItem.go.SetActive(true);
				}
			}	            
		}
	}

	/// <summary>
	/// With ignoreGoVisibility false, the torch model is deactivated after its lights are turned
	/// off.
	/// </summary>
	public void TurnTorchOff(bool includeBounce = true, bool ignoreGoVisibility = false, bool includePlayerOnlyMain = true) {
		if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
			TorchItem torchItem = (TorchItem)GetItemFromTorso(TorsoPosition.LeftHand);
			if(torchItem != null) {
				torchItem.TurnOff(includeBounce, includePlayerOnlyMain);
				// sometimes the torch stays visible when turning it off (because animator override I think),
				// so force hide it with this extra check
				if(!ignoreGoVisibility) {
					torchItem.go.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// forced set to true also erases the slot's lastEquippedItems entry; false records the item
	/// there if nothing is recorded yet.
	/// </summary>
	public void UnequipLHandItem(bool forced = false) {        
		UnequipItem(TorsoPosition.LeftHand, forced);
	}

	public void UnequipRHandItem(bool forced = false) {
		UnequipItem(TorsoPosition.RightHand, forced);
	}

	public void CollectedFragment() {
		NumFragmentsCollected++;
	}

	public void CollectedLockedDoorKey(LockedDoorKey lockedDoorKey) {
		LockedDoorKeysCollected.Add(lockedDoorKey);
	}

	/// <summary>
	/// Only GhastTrap traps count, and null or destroyed entries are skipped. A trap 99999 units or
	/// farther away is never returned, and null comes back when no trap qualifies.
	/// </summary>
	public TrapItemMono GetClosestGhastTrapToPosition(Vector3 position) {
		float closestDistance = 99999; //random big number
		TrapItemMono closestTrap = null;

		foreach(TrapItemMono trap in TrapItem.AllTraps) {
			if(trap == null || trap.gameObject == null) {
				continue;
			}
			// Assumes every trap's item carries TrapStats.
			TrapStats trapStats = (TrapStats)trap.item.inventoryItem.itemStats;

			if(trapStats.trapType != TrapType.GhastTrap) {
				continue;
			}

			float distance = Vector3.Distance(trap.transform.position, position);
			if(distance < closestDistance) {
				closestDistance = distance;
				closestTrap = trap;
			}
		}

		return closestTrap;
	}

	/// <summary>
	/// Called by the database after an item moves. An equipment slot is recognised by its item type
	/// matching the item's own type. There are three cases: the item leaves the player inventory,
	/// enters it, or moves within it. In the last case, landing in the matching slot equips the
	/// item and landing anywhere else empties its torso position.
	/// </summary>
	private void OnItemMoved(InventorySlot fromSlot, InventoryItem inventoryItem, InventorySlot toSlot) {
		// equip or unequip ringer, armor, boots, headgear
		if(inventoryItem.itemStats.itemType == ItemType.Armour ||
		   inventoryItem.itemStats.itemType == ItemType.Headgear ||
		   inventoryItem.itemStats.itemType == ItemType.Boots ||
		   inventoryItem.itemStats.itemType == ItemType.Ringer) {
			// ??? moving item from player inv to elsewhere
			if(inventoryItem.inventoryType == InventoryType.Player &&
			   toSlot.GetInventoryType() != InventoryType.Player) {
				// currently wearing, unequip it
				if(fromSlot.GetItemType() == inventoryItem.itemStats.itemType) {
					UnequipItem(inventoryItem.itemStats.itemType.ToTorsoPosition(), false);
				}			
			}
			// ??? moving to player inv from elsewhere
			else if(inventoryItem.inventoryType != InventoryType.Player &&
			        toSlot.GetInventoryType() == InventoryType.Player) {
				// just moved to the equipped slot, so wear it
				if(toSlot.GetItemType() == inventoryItem.itemStats.itemType) {
					EquipItem(inventoryItem, inventoryItem.itemStats.itemType.ToTorsoPosition());
				}
			}
			// ??? within same inventory, check if it just moved to a different slot,
			// if so, wear the new item and unwear the old one
			else if(inventoryItem.inventoryType == toSlot.GetInventoryType() &&
			        toSlot.GetInventoryType() == InventoryType.Player) {
				if(toSlot.GetItemType() == inventoryItem.itemStats.itemType) {
					EquipItem(inventoryItem, inventoryItem.itemStats.itemType.ToTorsoPosition());
				}
				else {
					UnequipItem(inventoryItem.itemStats.itemType.ToTorsoPosition(), false);
				}
			}
		}       
		// equipped or unequip throwable
		else if(inventoryItem.itemStats.itemType == ItemType.ExtraGear &&
			    inventoryItem.itemStats.GetType() == typeof(ExtraGearStats) &&
			    ((ExtraGearStats)inventoryItem.itemStats).IsThrowable()) {
			// ??? moving item from player inv to elsewhere
			if(inventoryItem.inventoryType == InventoryType.Player &&
			   toSlot.GetInventoryType() != InventoryType.Player) {
				// currently wearing, unequip it
				if(extraGearThrowableSelected == inventoryItem) {
					// Only the current selection is cleared when it leaves; no other throwable is
					// picked in its place.
					extraGearThrowableSelected = null;
					Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(extraGearThrowableSelected);
				}
			}
			// ??? moving to player inv from elsewhere
			else if(inventoryItem.inventoryType != InventoryType.Player &&
			        toSlot.GetInventoryType() == InventoryType.Player &&
			        extraGearThrowableSelected == null) {
				// just moved to the equipped slot, so wear it
				EquipExtraGearThrowable(inventoryItem);				
			}		
		}

		// drop runtime stats when moving gun/sidearm/attachment that has weaponry attachments
		if(inventoryItem.itemStats.itemType == ItemType.Gun ||
		   inventoryItem.itemStats.itemType == ItemType.Sidearm ||
		   (inventoryItem.itemStats.itemType == ItemType.GunAttachment &&
		   	inventoryItem.itemStats.HasWeaponryAttachment())) {

			// Runtime stats for guns, sidearms and attachments with weaponry are dropped as soon
			// as the item leaves the player inventory, whatever the destination.
			if(inventoryItem.inventoryType == InventoryType.Player &&
			   toSlot.GetInventoryType() != InventoryType.Player) {
				GunItem.runtimeStats.Remove(inventoryItem);
			}
		}
	}

	/// <summary>
	/// Called after two items trade slots. Only inventoryItem1's type decides whether the equipment
	/// branch runs, while either item being a throwable leads into the throwable branch.
	/// </summary>
	private void OnItemSwitched(InventoryItem inventoryItem1, InventorySlot slot1, InventoryItem inventoryItem2, InventorySlot slot2) {
		// equipped or unequipped ringer, armor, boots, headgear
		if(inventoryItem1.itemStats.itemType == ItemType.Armour ||
		   inventoryItem1.itemStats.itemType == ItemType.Headgear ||
		   inventoryItem1.itemStats.itemType == ItemType.Boots ||
		   inventoryItem1.itemStats.itemType == ItemType.Ringer) {
			// if at least one will be unequipped to be moved to a different place,
			// just unequip both since it doesn't check if just switched in the
			// same inventory, if it did, then we could leave the second item
			// in the player's equipped inventory
			if(inventoryItem1.inventoryType == slot1.GetInventoryType() &&
			   slot1.GetInventoryType() == InventoryType.Player) {
				// moved into the equipped slot, wear it
				if(slot1.GetItemType() == inventoryItem1.itemStats.itemType) {
					EquipItem(inventoryItem1, inventoryItem1.itemStats.itemType.ToTorsoPosition());
				}
				// moved out of the equipped slot, unwear it
				else {
					UnequipItem(inventoryItem2.itemStats.itemType.ToTorsoPosition(), false);
				}
			}
			// no items are equipped, and they were just swapped in the player's unequipped inventory
			else if (inventoryItem1.inventoryType != slot1.GetInventoryType()) {
				// item1 is not equipped, item2 is equipped
				if(inventoryItem1.itemStats.itemType != slot1.GetItemType()) {
					UnequipItem(inventoryItem1.itemStats.itemType.ToTorsoPosition(), false);
				}
				// item1 is equipped, item2 is not equipped
				else if(inventoryItem2.itemStats.itemType != slot2.GetItemType()) {
					UnequipItem(inventoryItem2.itemStats.itemType.ToTorsoPosition(), false);
				}

				// first, check if item2 should be equipped
				if(inventoryItem2.itemStats.itemType == slot2.GetItemType()) {
					EquipItem(inventoryItem2, inventoryItem2.itemStats.itemType.ToTorsoPosition());
				}
				// if not, check if it is because it was replaced by equipping item1
				else if(inventoryItem1.itemStats.itemType == slot1.GetItemType()) {
					EquipItem(inventoryItem1, inventoryItem1.itemStats.itemType.ToTorsoPosition());
				}
			}
		}
		// equipped or unequipped throwable
		else if((inventoryItem1.itemStats.itemType == ItemType.ExtraGear &&
			     inventoryItem1.itemStats.GetType() == typeof(ExtraGearStats) &&
			     ((ExtraGearStats)inventoryItem1.itemStats).IsThrowable()) ||
				(inventoryItem2.itemStats.itemType == ItemType.ExtraGear &&
			     inventoryItem2.itemStats.GetType() == typeof(ExtraGearStats) &&
			     ((ExtraGearStats)inventoryItem2.itemStats).IsThrowable())) {
			// if at least one will be unequipped to be moved to a different place,
			// just unequip both since it doesn't check if just switched in the
			// same inventory, if it did, then we could leave the second item
			// in the player's equipped inventory
			if(inventoryItem1.inventoryType == slot1.GetInventoryType() &&
			   slot1.GetInventoryType() == InventoryType.Player) {
				// from player's equipped slot to player's inventory, unwear it
				if(slot1.GetItemType() != inventoryItem1.itemStats.itemType &&
					extraGearThrowableSelected == inventoryItem1) {
					extraGearThrowableSelected = null;
					Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(extraGearThrowableSelected);
				}				
			}
			// no items are equipped, and they were just swapped in the player's unequipped inventory
			else if (inventoryItem1.inventoryType != slot1.GetInventoryType()) {
				// item1 is not equipped, item2 is equipped
				if(inventoryItem1.itemStats.itemType != slot1.GetItemType()) {
					if(extraGearThrowableSelected == inventoryItem1) {
						extraGearThrowableSelected = null;
						Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(extraGearThrowableSelected);
					}

					if(inventoryItem2.itemStats.itemType == ItemType.ExtraGear &&
			     	   inventoryItem2.itemStats.GetType() == typeof(ExtraGearStats) &&
			     	   ((ExtraGearStats)inventoryItem2.itemStats).IsThrowable()) {
				       	EquipExtraGearThrowable(inventoryItem2);
			   		}					
				}
				// item1 is equipped, item2 is not equipped
				else if(inventoryItem2.itemStats.itemType != slot2.GetItemType()) {
					if(extraGearThrowableSelected == inventoryItem2) {
						extraGearThrowableSelected = null;
						Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(extraGearThrowableSelected);
					}

					if(inventoryItem1.itemStats.itemType == ItemType.ExtraGear &&
			     	   inventoryItem1.itemStats.GetType() == typeof(ExtraGearStats) &&
			     	   ((ExtraGearStats)inventoryItem1.itemStats).IsThrowable()) {
				       	EquipExtraGearThrowable(inventoryItem1);
			   		}	
				}
			}
		}
	}

	/// <summary>
	/// Sets the selection, refreshes the HUD icon, plays the equip sound at Vector3.zero and raises
	/// the static event; it does not check whether the item was already selected.
	/// </summary>
	private void EquipExtraGearThrowable(InventoryItem inventoryItem) {
		extraGearThrowableSelected = inventoryItem;
		Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdateThrowableIcon(extraGearThrowableSelected);
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedThrowable, Vector3.zero);
		OnExtraGearEquipped(inventoryItem);
	}

	/*===============================
		LOGIC
	================================*/

	void Awake() {        
		// Anchors are found by name anywhere under this transform, and EquipItem parents item
		// models to them.
		itemTorsoPositions.Add(TorsoPosition.RightHand, transform.FindByName("R_Hand_AnimObject"));
		itemTorsoPositions.Add(TorsoPosition.LeftHand, transform.FindByName("L_Hand_AnimObject"));
		itemTorsoPositions.Add(TorsoPosition.Head, transform.FindByName("Headgear_Attacher"));

		rifleHolsterTransform = transform.FindByName("Rifle_Attacher");
		handgunHolsterTransform = transform.FindByName("Handgun_Attacher");

		LockedDoorKeysCollected = new List<LockedDoorKey>();
    }

	private BaseItem GetOrCreateBaseItem(InventoryItem inventoryItem) {
		// see if item already exists, if so return it
		if(allItems.Exists(item => item.inventoryItem.itemDataUid == inventoryItem.itemDataUid)) {
			return allItems.FirstOrDefault(item => item.inventoryItem.itemDataUid == inventoryItem.itemDataUid);
		}

		// doesn't exist, so create it
		BaseItem baseItem = (BaseItem)System.Activator.CreateInstance(inventoryItem.itemStats.GetItemType());

		// SetupInventoryItem runs before caching, so every cached instance is already bound to its
		// item.
		baseItem.SetupInventoryItem(inventoryItem);

		allItems.Add(baseItem);

		return baseItem;
	}

	void Update() {		
		if(!GameController.HasEndedMission) {
			// An exception from any equipped item's Update is logged and ends this frame's item
			// updates, while the trap indicator refresh below still runs.
			try {									
				foreach(KeyValuePair<TorsoPosition, BaseItem> kvp in equippedItems) {
					if(IsTorsoItemEquipped(kvp.Key)) {
						kvp.Value.Update();
					}
				}
			}
			catch(System.Exception e) {
				Debug.Log("exception: " + e.Message);
			}

			// update which traps on screen should show indicator light
			if(trapIndicatorTimer < Time.time) {
				trapIndicatorTimer = Time.time + .2f;

				allTrapItems.Clear();

				//get all traps that needs indication
				List<TrapItemMono> remoteTriggerTraps = TrapItem.AllTraps.Where(x => !x.hasBeenActivated && x.trapStats.trapTriggerType == TrapTriggerType.Remote).ToList();
				remoteTriggerTraps.Where(x => Singleton<CameraController>.instance.IsObjectOnScreen(x.gameObject, Singleton<GameSettings>.instance.TrapDetonatorScreenArea.y, Singleton<GameSettings>.instance.TrapDetonatorScreenArea.x)).ToList().ForEach(x => {
					allTrapItems.Add(x);
				});

				List<TrapItemMono> leverTriggerTraps = TrapItem.AllTraps.Where(x => !x.hasBeenActivated && x.trapStats.trapTriggerType == TrapTriggerType.Lever).ToList();
				leverTriggerTraps.Where(x => Vector3.Distance(Singleton<PlayerController>.instance.transform.position, x.transform.position) < x.trapStats.leverActivationRange).ToList().ForEach(x => {
					allTrapItems.Add(x);
				});

				//turn off all traps indicator
				foreach(TrapItemMono trap in TrapItem.AllTraps) {
					if(trap.trapStats.trapTriggerType == TrapTriggerType.Remote || trap.trapStats.trapTriggerType == TrapTriggerType.Lever) {
						trap.transform.FindByName("Indicator").gameObject.SetActive(false);
					}
				}

				//turn on active traps indicator
				allTrapItems.ForEach(x => {
					//Leave indicator off if it has been triggered already (e.g. tried to place near an enemy)
					if(x.CanBeActivated()){
						x.transform.FindByName("Indicator").gameObject.SetActive(true);
					}
				});
			}
		}
	}

	public bool IsTorsoItemEquipped(TorsoPosition torsoPosition) {
		return equippedItems.ContainsKey(torsoPosition);
	}

	/// <summary>
	/// Pistols, revolvers and nail guns go on the handgun holster, and every other gun type goes on
	/// the rifle holster. The hand model prefab is reused for the holstered copy, which is reset to
	/// the anchor and shifted by its holsterOffset when it has GunModelProperties.
	/// </summary>
	public void AttachGunToHolster(GunStats gunStats) {
		bool isHandgun = gunStats.gunType == GunType.Pistol ||
						 gunStats.gunType == GunType.Revolver ||
						 gunStats.gunType == GunType.NailGun;

		GameObject gunHolstered = Instantiate(gunStats.handModelPrefab, 
							 isHandgun ? handgunHolsterTransform : rifleHolsterTransform);
		gunHolstered.transform.ZeroOut(true);

		GunModelProperties gunProperties = gunHolstered.GetComponent<GunModelProperties>();
		if(gunProperties) {
			gunHolstered.transform.localPosition += gunProperties.holsterOffset;
		}
	}

	/// <summary>
	/// Destroys every child of the holster chosen by the same gun types as AttachGunToHolster.
	/// </summary>
	public void DetachGunFromHolster(GunStats gunStats) {
		bool isHandgun = gunStats.gunType == GunType.Pistol ||
						 gunStats.gunType == GunType.Revolver ||
						 gunStats.gunType == GunType.NailGun;

		if(isHandgun) {			
			foreach(Transform t in handgunHolsterTransform.transform) {
				Destroy(t.gameObject);
			}			
		}
		else {			
			foreach(Transform t in rifleHolsterTransform.transform) {
				Destroy(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Calling again before the delay ends cancels the earlier draw, so only the latest gun model
	/// gets shown.
	/// </summary>
	public void DrawGunFromHolster(GunStats gunStats, GameObject gunGo) {
		if(drawGunFromHolsterCoroutine != null) {
			StopCoroutine(drawGunFromHolsterCoroutine);
		}

		drawGunFromHolsterCoroutine = StartCoroutine(DrawGunFromHolsterCo(gunStats, gunGo));
	}

	/// <summary>
	/// After the delay the hand model is shown. A two-handed gun also hides the left-hand item and
	/// the rifle holster copy, while a one-handed gun hides only the handgun holster copy. If the
	/// model is destroyed during the wait, the coroutine ends without changes.
	/// </summary>
	private IEnumerator DrawGunFromHolsterCo(GunStats gunStats, GameObject gunGo) {
		yield return new WaitForSeconds(gunStats.isTwoHanded ? rifleDrawHandShowDelay : handgunDrawHandShowDelay);

		if(gunGo == null) {
			yield break;
		}

		gunGo.SetActive(true);

		if(gunStats.isTwoHanded) {
			if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
				BaseItem lHandItem = GetItemFromTorso(TorsoPosition.LeftHand);
				if(lHandItem.go != null) {
					lHandItem.go.SetActive(false);
				}
			}

			if(rifleHolsterTransform.childCount > 0) {
				rifleHolsterTransform.GetChild(0).gameObject.SetActive(false);
			}
		}
		else if(handgunHolsterTransform.childCount > 0) {
			handgunHolsterTransform.GetChild(0).gameObject.SetActive(false);
		}
	}

	public void PutGunBackInHolster(GunStats gunStats) {
		if(putGunBackIntoHolsterCoroutine != null) {
			StopCoroutine(putGunBackIntoHolsterCoroutine);
		}

		putGunBackIntoHolsterCoroutine = StartCoroutine(PutGunBackInHolsterCo(gunStats));
	}

	/// <summary>
	/// After its own delay this re-shows what the draw hid; it does not hide the hand model itself.
	/// </summary>
	private IEnumerator PutGunBackInHolsterCo(GunStats gunStats) {
		yield return new WaitForSeconds(gunStats.isTwoHanded ? rifleAppearInHolsterDelay : handgunAppearInHolsterDelay);

		if(gunStats.isTwoHanded) {
			if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
				BaseItem lHandItem = GetItemFromTorso(TorsoPosition.LeftHand);
				if(lHandItem.go != null) {
					lHandItem.go.SetActive(true);
				}
			}

			if(rifleHolsterTransform.childCount > 0) {
				rifleHolsterTransform.GetChild(0).gameObject.SetActive(true);
			}
		}
		else if(handgunHolsterTransform.childCount > 0) {
			handgunHolsterTransform.GetChild(0).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Set by the torch light coroutines below, which run only for gun models that have a
	/// TorchAttacher child; TurnTorchHaloOn reads it to decide where the light is.
	/// </summary>
	public bool isUsingTwoHandedGun { get; private set; }

    /// <summary>
    /// Gun models without a TorchAttacher child leave the torch and isUsingTwoHandedGun untouched.
    /// Starting either torch-light coroutine stops whichever one is pending, so an equip and an
    /// unequip cannot overlap.
    /// </summary>
    public void HandleGunEquippedTorchLights(GameObject gunHandGo) {
        if (gunHandGo.transform.FindByName("TorchAttacher") != null) {
            if (handleRifleTorchLightsCoroutine != null) {
                StopCoroutine(handleRifleTorchLightsCoroutine);
            }

            handleRifleTorchLightsCoroutine = StartCoroutine(HandleRifleEquippedTorchLightsCo(gunHandGo));
        }
    }

    /// <summary>
    /// The flag is set before the wait. The hand torch is turned off with includeBounce and
    /// includePlayerOnlyMain false while its model stays visible. After equipRifleTorchOnDelay the
    /// gun torch comes on, and the hand torch is turned on again without halo and without changing
    /// its visibility.
    /// </summary>
    private IEnumerator HandleRifleEquippedTorchLightsCo(GameObject gunHandGo) {
        isUsingTwoHandedGun = true;
        GunModelProperties modelProperties = gunHandGo.GetComponent<GunModelProperties>();

        if (modelProperties != null) {
            TurnTorchOff(false, true, false);
            yield return new WaitForSeconds(modelProperties.equipRifleTorchOnDelay);
            modelProperties.TurnTorchOn();
            TurnTorchOn(false, true, true);
        }
    }

    public void HandleGunUnequippedTorchLights(GameObject gunHandGo) {
        if (gunHandGo.transform.FindByName("TorchAttacher") != null) {
            if (handleRifleTorchLightsCoroutine != null) {
                StopCoroutine(handleRifleTorchLightsCoroutine);
            }

            handleRifleTorchLightsCoroutine = StartCoroutine(HandleRifleUnequippedTorchLightsCo(gunHandGo));
        }
    }

    /// <summary>
    /// The flag is cleared at once and both torches are turned off. If a torch is held, the
    /// coroutine waits for that torch's TorchModelProperties.turnOnDelay and turns it back on with
    /// halo and without bounce, unless the thermal scanner is in use by then.
    /// </summary>
    private IEnumerator HandleRifleUnequippedTorchLightsCo(GameObject gunHandGo) {
        isUsingTwoHandedGun = false;
        GunModelProperties modelProperties = gunHandGo.GetComponent<GunModelProperties>();

        if (modelProperties != null) {
            modelProperties.TurnTorchOff();
            TurnTorchOff(false, true, false);

            TorchItem torchItem = null;
            if (IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
                torchItem = (TorchItem)equippedItems[TorsoPosition.LeftHand];
            }

            if (torchItem != null) {
                TorchModelProperties properties = torchItem.go.GetComponent<TorchModelProperties>();
                yield return new WaitForSeconds(properties.turnOnDelay);

                if (!Singleton<PlayerController>.instance.IsUsingThermalScanner()) {
                    TurnTorchOn(true, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Compares by InventoryItem reference: the key of the item already held puts it away, and any
    /// other item replaces it through EquipItem.
    /// </summary>
    public void ToggleRHandItem(InventoryItem inventoryItem) {
        if (IsTorsoItemEquipped(TorsoPosition.RightHand) &&
           equippedItems[TorsoPosition.RightHand].inventoryItem == inventoryItem) {
            UnequipRHandItem();
        }
        else {
            EquipRHandItem(inventoryItem);
        }
    }

    /// <summary>
    /// Unlike the right hand, this compares BaseItem classes, so any item of the same class as the
    /// held one counts as already equipped. UnequipLHandItem() here resolves to the private
    /// parameterless overload.
    /// </summary>
    private void ToggleLHandItem(InventoryItem inventoryItem) {
        if (IsTorsoItemEquipped(TorsoPosition.LeftHand) &&
           equippedItems[TorsoPosition.LeftHand].GetType() == inventoryItem.itemStats.GetItemType()) {
            UnequipLHandItem();
        }
        else {
            EquipLHandItem(inventoryItem);
        }
    }

    /// <summary>
    /// Expects a TorchItem in the left hand; its callers check IsTorsoItemEquipped or
    /// IsUsingFlashlight first.
    /// </summary>
    public void ResetTorchToNormalFromBlacklight() {

        TorchItem torchItem = (TorchItem)equippedItems[TorsoPosition.LeftHand];
        torchItem.ResetToNormalFromBlacklight();
    }

    private void ToggleTorchBetweenModes() {
        TorchItem torchItem = (TorchItem)equippedItems[TorsoPosition.LeftHand];
        torchItem.ToggleMode();
    }

    private void EquipRHandItem(InventoryItem inventoryItem) {
		EquipItem(inventoryItem, TorsoPosition.RightHand);        
    }

    private void EquipLHandItem(InventoryItem inventoryItem) {
        EquipItem(inventoryItem, TorsoPosition.LeftHand);
    }

    private void UnequipLHandItem() {
        UnequipItem(TorsoPosition.LeftHand, false);
    }

	/// <summary>
	/// Order matters. Precision aiming stops and the slot's current item is unequipped, with guns
	/// and sidearms skipping its unequip animation. The anchor is hidden while the new model is
	/// recorded and parented, and shown again at the end. Because the slot is emptied first,
	/// Dictionary.Add never meets an existing key.
	/// </summary>
	private void EquipItem(InventoryItem inventoryItem, TorsoPosition torsoPosition) {		
		Singleton<PlayerController>.instance.StopPrecisionAimingMode();

		if(IsTorsoItemEquipped(torsoPosition)) {
			bool skipUnequipAnimation = inventoryItem.itemStats.itemType == ItemType.Gun ||
										inventoryItem.itemStats.itemType == ItemType.Sidearm;
			UnequipItem(torsoPosition, false, skipUnequipAnimation);
		}

		if(itemTorsoPositions.ContainsKey(torsoPosition)) {
			itemTorsoPositions[torsoPosition].gameObject.SetActive(false);
		}

		BaseItem baseItem = GetOrCreateBaseItem(inventoryItem);
		equippedItems.Add(torsoPosition, baseItem);
		baseItem.Equipped();        

		OnItemEquipped(inventoryItem);

		// Items without a model are still recorded as equipped; ZeroOut resets the model onto the
		// anchor.
		if(baseItem.go != null) {
			baseItem.go.transform.SetParent(itemTorsoPositions[torsoPosition]);
			baseItem.go.transform.ZeroOut();            
		}

		if(itemTorsoPositions.ContainsKey(torsoPosition)) {
			itemTorsoPositions[torsoPosition].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Non-forced calls record the slot's item in lastEquippedItems only if nothing is recorded
	/// yet, and forced calls erase the record. Unequipping an empty slot changes only that record.
	/// </summary>
	private void UnequipItem(TorsoPosition torsoPosition, bool forced, bool skipUnequipAnimation = false) {
		if(!forced) {
			if(!lastEquippedItems.ContainsKey(torsoPosition) && IsTorsoItemEquipped(torsoPosition)) {
				lastEquippedItems.Add(torsoPosition, equippedItems[torsoPosition]);
			}
		}
		else {
			if(lastEquippedItems.ContainsKey(torsoPosition)) {
				lastEquippedItems.Remove(torsoPosition);
			}
		}

		if(IsTorsoItemEquipped(torsoPosition)) {
			// Unity's Destroy takes effect at the end of the frame, so Unequipped can still reach
			// the model this frame; the slot entry is removed last.
			Destroy(equippedItems[torsoPosition].go);			
			equippedItems[torsoPosition].Unequipped(skipUnequipAnimation);
			equippedItems.Remove(torsoPosition);			
		}
	}

	/// <summary>
	/// fireType 0 is primary use, 1 secondary and 2 third fire; other values do nothing. The values
	/// are copied to an array first, so an item's Use can equip or unequip without breaking the
	/// loop.
	/// </summary>
	public void UseItem(int fireType) {
		BaseItem[] itemsToUse = equippedItems.Values.ToArray();
		foreach(BaseItem item in itemsToUse) {
			if(fireType == 0) {
				item.Use();
			}
			else if(fireType == 1) {
				item.UseSecondary();
			}
			else if(fireType == 2) {
				item.UseThirdFire();
			}
		}
	}
	
	/// <summary>
	/// Clears the selection, so later throw requests do nothing until another throwable is
	/// selected.
	/// </summary>
	public void ThrewLastExtraGearThrowable(InventoryItem inventoryItem) {
		extraGearThrowableSelected = null;
	}

	public void ThrowExtraGearThrowable() {
		StartCoroutine(ThrowExtraGearThrowableCo());
	}

	/// <summary>
	/// Runs only with a selected throwable whose quantity is above zero; otherwise it ends at once
	/// with no effect.
	/// </summary>
	private IEnumerator ThrowExtraGearThrowableCo() {
		if(extraGearThrowableSelected != null &&
		   extraGearThrowableSelected.quantity > 0) {
		   		// stop modifier movement and things like that
		   		Singleton<PlayerController>.instance.CanControl(false, false);
		   		// allow movement only so the player can still use ikaruga for throw targeting
		   		Singleton<PlayerController>.instance.CanControlMovement(true);
		   		Singleton<PlayerController>.instance.StopPrecisionAimingMode();

		   		BaseItem item = GetOrCreateBaseItem(extraGearThrowableSelected);
		   		item.Equipped();

		   		BaseItem rightHandItem = null;
		   		BaseItem leftHandItem = null;
		   		// With a gun in the right hand the throw comes from the left hand and the
		   		// left-hand item is hidden; otherwise the right hand throws and its item is
		   		// hidden. With an empty right hand nothing is hidden.
		   		bool useRightHandToThrow = true;
		   		if(IsTorsoItemEquipped(TorsoPosition.RightHand)) {	
		   			rightHandItem = GetItemFromTorso(TorsoPosition.RightHand);
		   			// has gun in right hand, use left hand to throw from and disable both torch and gun
		   			if(rightHandItem.inventoryItem.itemStats.itemType == ItemType.Gun) {
		   				useRightHandToThrow = false;
		   				if(IsTorsoItemEquipped(TorsoPosition.LeftHand)) {
		   					leftHandItem = GetItemFromTorso(TorsoPosition.LeftHand);
		   					if(leftHandItem.go != null) {
		   						leftHandItem.go.SetActive(false);
		   					}
		   				}
		   			}
		   			// using right hand to throw from and disable things on the right hand
		   			else if(rightHandItem.go != null) {
						rightHandItem.go.SetActive(false);
		   			}
		   		}

		   		if(item.go != null) {
		   			item.go.transform.SetParent(itemTorsoPositions[useRightHandToThrow ? TorsoPosition.RightHand : TorsoPosition.LeftHand]);
		   			item.go.transform.ZeroOut();
		   			// show item on hand, not sure why but it isn't shown by default
		   			item.go.SetActive(true);
		   		}
		   		
		   		// The animation and item.Use start in the same frame. Restoring the hidden items
		   		// and full control waits throwItemCooldown seconds.
		   		Singleton<PlayerController>.instance.GetAnimationController().ThrowItem();
		   		item.Use();

		   		yield return new WaitForSeconds(throwItemCooldown);

		   		if(rightHandItem != null && rightHandItem.go != null) {
		   			rightHandItem.go.SetActive(true);
		   		}
		   		if(leftHandItem != null && leftHandItem.go != null) {
		   			leftHandItem.go.SetActive(true);
		   		}		   		

		   		Singleton<PlayerController>.instance.CanControl(true, true);
		   }
	}	

	/// <summary>
	/// Runs when no torch is owned. Because flashLightOverrideAnimator is true, every light in the
	/// fader's list is disabled, and the light at index 0 first gets its starting intensity back.
	/// </summary>
	private void FlashlightOffSetup(){
		bool flashLightOverrideAnimator = true;

		FlashlightFader faderScript = flashLight.GetComponent<FlashlightFader>();
		List<Light> lights = faderScript.lights;
		for (int i = 0; i < lights.Count; i++) {
			if ((i < 2) || flashLightOverrideAnimator) {
				if (i == 0) {
					lights[i].intensity = faderScript.GetLightStartIntensity(i);
				}
	            
				lights[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Needs Awake to have found the anchors. The torch goes to the left hand and headgear to the
	/// head. The selected throwable is whichever of ExtraGear indexes 0 and 1 is found throwable
	/// first, checking index 0 first; if neither is, nothing is selected.
	/// </summary>
	public void Setup() {		
		Singleton<ItemDatabase>.instance.OnItemMoved += OnItemMoved;
        Singleton<ItemDatabase>.instance.OnItemSwitched += OnItemSwitched;

		// equip first item that has a torso position, i.e. torch, headgear, active extra gear (only supports one)
		InventoryItem torchItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Torch);
		if(torchItem != null) {
            EquipItem(torchItem, TorsoPosition.LeftHand);            
		}
		else {
			FlashlightOffSetup();
		}

		InventoryItem headgearItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Headgear);
		if(headgearItem != null) {
			EquipItem(headgearItem, TorsoPosition.Head);
		}

		// see if extra gear has throwables, and pick one
		InventoryItem throwableItem = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(ItemType.ExtraGear, 0);
		if(throwableItem != null &&
		   throwableItem.itemStats.GetType() == typeof(ExtraGearStats) &&
		   ((ExtraGearStats)throwableItem.itemStats).IsThrowable()) {
			EquipExtraGearThrowable(throwableItem);
		}
		else {
			throwableItem = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(ItemType.ExtraGear, 1);
			if(throwableItem != null &&
			   throwableItem.itemStats.GetType() == typeof(ExtraGearStats) &&
			   ((ExtraGearStats)throwableItem.itemStats).IsThrowable()) {
				EquipExtraGearThrowable(throwableItem);
			}
		}
	}
}
