/*
 * Builds the trunk inventory grid when shown and fills it from the player's trunk items.
 * Show(true) first rebuilds the slots: it destroys the old instances and clones four slot prefabs
 * next to themselves, in counts set by GameSettings, numbering them from 1 in the order guns,
 * traps, misc, ammo/attachment. It then places each item into the slot with its saved position, or
 * into the first free slot of a matching kind, or into a misc slot. After RegisterDataCallbacks,
 * skill learn and unlearn events rerun this rebuild, but only while the trunk is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SafeHouseTrunkItems : MonoBehaviour 
{
	public ItemDataUiSlot gunItemSlotPrefab;
	public ItemDataUiSlot trapItemSlotPrefab;
	public ItemDataUiSlot miscItemSlotPrefab;
	public ItemDataUiSlot ammoAttachmentItemSlotPrefab;

	List<ItemDataUiSlot> allItemDataSlots = new List<ItemDataUiSlot>();

	/// <summary>
	/// Running slot number handed to each new slot. With 2 gun, 1 trap, 3 misc and 2 ammo slots,
	/// the guns get 1-2, the trap 3, misc 4-6 and ammo 7-8.
	/// </summary>
	int slotPosition = 1;
	/// <summary>
	/// Set by Show, so skill-change refreshes are skipped while the trunk is hidden.
	/// </summary>
	bool isShowing;

    public void RegisterDataCallbacks()
    {
        // register callback for when a skill is learned or unlearned
        PlayerData.onPlayerSkillUnlocked += RefreshItemsFromSkillChanges;
        PlayerData.onPlayerUnlearntSkill += RefreshItemsFromSkillChanges;
    }

    void RefreshItemsFromSkillChanges()
    {
        if (isShowing)
        {
            // Slots must exist before items can be matched to their positions.
            PopulateSlots();
            PopuplateItems();
        }
    }

	public void Show(bool state)
	{
		if (state) 
		{
			PopulateSlots ();

			PopuplateItems ();
		}

		// Show(false) only hides the object; the existing slots stay until the next Show(true).
		isShowing = state;
		gameObject.SetActive(state);
	}

	public List<ItemDataUiSlot> GetAllItemDataSlots()
	{
		return allItemDataSlots;
	}

	void PopulateSlots()
	{		
		slotPosition = 1;

		// Old slots are destroyed and the list is cleared, so the lookups below never see a stale
		// slot.
		allItemDataSlots.ForEach (x => {
			Destroy(x.gameObject);
		});
		allItemDataSlots.Clear ();

		// create all weapon slots
		for (int i = 0; i < Singleton<GameSettings>.instance.TrunkWeaponItemsMaxSlots; i++) 
		{
			// Each clone is parented beside its template. The template itself is never added to
			// the list, and each clone is activated explicitly.
			var item = Instantiate (gunItemSlotPrefab, gunItemSlotPrefab.transform.parent);
			item.gameObject.SetActive (true);

			item.slotItemType = ItemType.Gun;
			item.itemLocation = PlayerInventoryItemLocation.Trunk;
			item.Init ();
			item.Setup(slotPosition++);

			allItemDataSlots.Add (item);
		}

		// create all trap slots
		for (int i = 0; i < Singleton<GameSettings>.instance.TrunkTrapItemsMaxSlots; i++) 
		{
			var item = Instantiate (trapItemSlotPrefab, trapItemSlotPrefab.transform.parent);
			item.gameObject.SetActive (true);

			item.slotItemType = ItemType.BossTrap;
			item.itemLocation = PlayerInventoryItemLocation.Trunk;
			item.Init ();
			item.Setup (slotPosition++);

			allItemDataSlots.Add (item);
		}

		// create all misc slots
		for (int i = 0; i < Singleton<GameSettings>.instance.TrunkMiscItemsMaxSlots; i++) 
		{
			var item = Instantiate (miscItemSlotPrefab, miscItemSlotPrefab.transform.parent);
			item.gameObject.SetActive (true);

			item.slotItemType = ItemType.Misc;
			item.itemLocation = PlayerInventoryItemLocation.Trunk;
			item.Init ();
			item.Setup (slotPosition++);

			allItemDataSlots.Add (item);
		}

		// create all ammo and attachment slots
		for (int i = 0; i < Singleton<GameSettings>.instance.TrunkAmmoAndAttachmentItemsMaxSlots; i++) 
		{
			var item = Instantiate (ammoAttachmentItemSlotPrefab, ammoAttachmentItemSlotPrefab.transform.parent);
			item.gameObject.SetActive (true);

			item.slotItemType = ItemType.Misc;
			item.itemLocation = PlayerInventoryItemLocation.Trunk;
			// Ammo and attachment slots also carry type Misc, so this flag is the only thing that
			// sets them apart. They sit after the plain misc slots, so a Misc search fills the
			// plain misc slots first.
			item.isAmmoAndAttachmentSlot = true;
			item.Init ();
			item.Setup (slotPosition++);

			allItemDataSlots.Add (item);
		}
	}

	void PopuplateItems()
	{
		foreach (var itemData in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Trunk))
		{
			// A saved position wins over item type. An item goes to the slot with its number
			// whatever that slot's type, and only items with no matching slot are auto-placed.
			if (allItemDataSlots.Exists (x => x.slotPosition == itemData.slotPosition)) {
				allItemDataSlots.First (x => x.slotPosition == itemData.slotPosition).AddItemData (itemData, true, false);
			} else {
				AddItemToNextAvailableSlot (itemData);
			}
		}
	}

	/// <summary>
	/// Guns and sidearms share the gun slots. Bullets and attachments are tested only after the
	/// specific types, and any other type counts as misc.
	/// </summary>
	public void AddItemToNextAvailableSlot(ItemData itemData)
	{
		System.Func<ItemDataUiSlot, bool> itemFindFunction = null;

		// find the slot that this item should belong to
		if (itemData.itemStats.itemType == ItemType.Gun || itemData.itemStats.itemType == ItemType.Sidearm) 
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.Gun;
		} 
		else if (itemData.itemStats.itemType == ItemType.BossTrap) 
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.BossTrap;
		}
		else if(itemData.itemStats.itemType == ItemType.Medkit)
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.Medkit;
		}
		else if(itemData.itemStats.itemType == ItemType.Stimpack)
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.Stimpack;
		}
		else if(itemData.itemStats.itemType == ItemType.Countermeasure)
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.Countermeasure;
		}
		else if(itemData.itemStats.IsBulletItemType() || itemData.itemStats.IsAttachmentItemType())
		{
			itemFindFunction = x => !x.hasItem && x.isAmmoAndAttachmentSlot;
		}
		else 
		{
			itemFindFunction = x => !x.hasItem && x.slotItemType == ItemType.Misc;
		}

		// The list is in creation order, so this returns the free matching slot with the lowest
		// number.
		var itemDataFoundSlot = allItemDataSlots.FirstOrDefault (itemFindFunction);

		// add it
		if (itemDataFoundSlot != null)
			itemDataFoundSlot.AddItemData (itemData, true, false);
		else // no free slot of this item type found so just add to a misc slot
		{
			AddItemToNextAvailableMiscSlot (itemData);
		}
	}

	/// <summary>
	/// If no misc slot is free, the item is left out of every slot.
	/// </summary>
	void AddItemToNextAvailableMiscSlot(ItemData itemData)
	{
		// no custom slot so check for next available misc
		if (allItemDataSlots.Exists (x => !x.hasItem && x.slotItemType == ItemType.Misc)) 
		{
			var miscSlotToAddTo = allItemDataSlots.First (x => !x.hasItem && x.slotItemType == ItemType.Misc);
			miscSlotToAddTo.AddItemData (itemData, true, false);
		}
	}
}
