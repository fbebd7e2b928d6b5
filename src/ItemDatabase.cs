/*
 * Keeps the game's two item lists, the player's carried items and the trunk's stored items, and
 * applies every drag-and-drop change to them. Setup builds both lists from configs, taken either
 * from saved player data or from inspector-set start lists, and the list methods need it to have
 * run first. The lookups read the slots of the inventory UI panels rather than the lists, so they
 * only find items that are in a slot, and most also require the slot to be showing. MoveItem,
 * SwitchItem and StackItem update the lists and slot attachments together, play a drop sound and
 * fire OnPlayerItemChanged. Move and switch raise their own events first, while the old slots can
 * still be read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ItemDatabase : Singleton<ItemDatabase>
{
    public delegate void OnItemMovedEvent(InventorySlot oldSlot, InventoryItem item, InventorySlot slot);
    /// <summary>
    /// Each event starts as an empty lambda, so it can be invoked before anything subscribes.
    /// </summary>
    public OnItemMovedEvent OnItemMoved = (a, b, c) => { };

    public delegate void OnItemSwitchedEvent(InventoryItem item1, InventorySlot slot1, InventoryItem item2, InventorySlot slot2);
    public OnItemSwitchedEvent OnItemSwitched = (a, b, c, d) => { };

    public delegate void OnPlayerItemChangedEvent();
    public OnPlayerItemChangedEvent OnPlayerItemChanged = () => { };

    /// <summary>
    /// The serialized values are used as they stand only when Setup is called with false; otherwise
    /// Setup clears them and refills them from saved data.
    /// </summary>
    [SerializeField] List<InventoryItemConfig> playerStartItems;
    [SerializeField] List<InventoryItemConfig> trunkStartItems;
    /// <summary>
    /// These are the live item lists, null until Setup or Hack_Setup builds them. RemoveItem picks
    /// a list by item location, and AddItemToInventory picks one by slot inventory type.
    /// </summary>
    List<InventoryItem> playerItems;
    List<InventoryItem> trunkItems;

    public void Setup(bool useRealPlayerItems = true)
    {
        if (useRealPlayerItems)
        {
            // Saved data replaces whatever the inspector put in the start lists. The saved uid is
            // copied along with the other fields, so later removals can match on it.
            playerStartItems.Clear();
            trunkStartItems.Clear();

            foreach (ItemData itemData in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory))
            {
                InventoryItemConfig inventoryItemConfig = new InventoryItemConfig();
                inventoryItemConfig.ItemStats = itemData.itemStats;
                inventoryItemConfig.Quantity = itemData.quantity;
                inventoryItemConfig.ItemDataUid = itemData.uid;
                inventoryItemConfig.SlotPosition = itemData.slotPosition;
                inventoryItemConfig.ItemLocation = itemData.itemLocation;

                playerStartItems.Add(inventoryItemConfig);
            }

            foreach (ItemData itemData in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Trunk))
            {
                InventoryItemConfig inventoryItemConfig = new InventoryItemConfig();
                inventoryItemConfig.ItemStats = itemData.itemStats;
                inventoryItemConfig.Quantity = itemData.quantity;
                inventoryItemConfig.ItemDataUid = itemData.uid;
                inventoryItemConfig.SlotPosition = itemData.slotPosition;
                inventoryItemConfig.ItemLocation = itemData.itemLocation;

                trunkStartItems.Add(inventoryItemConfig);
            }
        }
        else
        {
            // Inspector entries may be blank, and dropping entries with no stats keeps the create
            // methods from building items without stats.
            playerStartItems.RemoveAll(x => x == null || x.ItemStats == null);
            trunkStartItems.RemoveAll(x => x == null || x.ItemStats == null);

            playerStartItems.ForEach(x => x.ItemLocation = PlayerInventoryItemLocation.Inventory);
            trunkStartItems.ForEach(x => x.ItemLocation = PlayerInventoryItemLocation.Trunk);

            // Each config gets a fresh uid, so RemoveItem, which matches on uid, can tell apart
            // two identical inspector entries.
            playerStartItems.ForEach(x => x.ItemDataUid = Guid.NewGuid().ToString());
            trunkStartItems.ForEach(x => x.ItemDataUid = Guid.NewGuid().ToString());
        }

        // Both lists are rebuilt from scratch, which discards any earlier items.
        CreatePlayerItems();
        CreateTrunkItems();
    }

    /// <summary>
    /// Removes every item whose uid matches from the list chosen by the item's current
    /// itemLocation. An item with any other location removes nothing. Call this before
    /// AddItemToInventory changes the location, or the wrong list is searched.
    /// </summary>
    public void RemoveItem(InventoryItem inventoryItem)
    {
        if(inventoryItem.itemLocation == PlayerInventoryItemLocation.Inventory)
        {
            playerItems.RemoveAll(x => x.itemDataUid == inventoryItem.itemDataUid);
        }
        else if(inventoryItem.itemLocation == PlayerInventoryItemLocation.Trunk)
        {
            trunkItems.RemoveAll(x => x.itemDataUid == inventoryItem.itemDataUid);
        }
    }

    public List<InventoryItem> GetAllItems()
    {
        // Returns a new list with the player items first. The two getters below instead hand out
        // the live lists, so changes made to what they return change the database.
        return playerItems.Concat(trunkItems).ToList();
    }

    public List<InventoryItem> GetAllPlayerItems()
    {
        return playerItems;
    }

    public List<InventoryItem> GetAllTrunkItems()
    {
        return trunkItems;
    }

    /// <summary>
    /// Scans the player panel's slots in order and returns the first non-empty one whose slot type
    /// and index both match, or null. Unlike the lookups below, it does not require the slot to be
    /// showing.
    /// </summary>
    public InventoryItem GetPlayerItemByIndex(ItemType itemType, int index)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot inventorySlot in list)
        {
            if (!inventorySlot.IsEmpty() && inventorySlot.itemType == itemType && inventorySlot.index == index)
            {
                return inventorySlot.inventorySlotItem.inventoryItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the item in the first showing, non-empty player slot whose slot type equals
    /// itemType, or null if none. The slot's type is tested, not the item's own type.
    /// </summary>
    public InventoryItem GetPlayerItem(ItemType itemType)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot inventorySlot in list)
        {
            if (inventorySlot.IsSlotShowing() && !inventorySlot.IsEmpty() && inventorySlot.itemType == itemType)
            {
                return inventorySlot.inventorySlotItem.inventoryItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same scan keyed on slot position; if two slots share a position, the first in panel
    /// order wins.
    /// </summary>
    public InventoryItem GetPlayerItemFromSlotPosition(int slotPosition)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot inventorySlot in list)
        {
            if (inventorySlot.IsSlotShowing() && !inventorySlot.IsEmpty() && inventorySlot.slotPosition == slotPosition)
            {
                return inventorySlot.inventorySlotItem.inventoryItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Applies the same test as GetPlayerItem but returns the slot itself rather than its item.
    /// </summary>
    public InventorySlot GetPlayerItemInventorySlot(ItemType itemType)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot inventorySlot in list)
        {
            if (inventorySlot.IsSlotShowing() && !inventorySlot.IsEmpty() && inventorySlot.itemType == itemType)
            {
                return inventorySlot;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the player lookups, this matches on the item's own stats type, so it finds items of
    /// that type in any showing trunk slot. It returns an empty list, never null, when nothing
    /// matches.
    /// </summary>
    public List<InventorySlot> GetTrunkItemsOfType(ItemType itemType)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        List<InventorySlot> trunkSlots = new List<InventorySlot>();
        trunkSlots.AddRange(Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());
        foreach (InventorySlot inventorySlot in trunkSlots)
        {
            if (inventorySlot.IsSlotShowing() && !inventorySlot.IsEmpty() && inventorySlot.inventorySlotItem.inventoryItem.itemStats.itemType == itemType)
            {
                list.Add(inventorySlot);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the first slot, in panel order, that has the given inventory type, is showing, is
    /// enabled, is empty and can take the item. Returns null when there is no such slot.
    /// </summary>
    public InventorySlot GetFirstEmptyItemSlot(InventoryType inventoryType, InventoryItem inventoryItem)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        if (inventoryType == InventoryType.Player)
        {
            list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        }
        else
        {
            list.AddRange(Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());
        }
        foreach (InventorySlot inventorySlot in list)
        {
            if (inventorySlot.GetInventoryType() == inventoryType && inventorySlot.IsSlotShowing() && !inventorySlot.IsSlotDisabled() && inventorySlot.IsEmpty())
            {
                // Bullets and attachments may only go in ammo-and-attachment slots and never fall
                // through to the Misc rule. Any other item fits either a Misc slot or a slot of
                // its own type, whichever comes first in panel order.
                if (inventoryItem.itemStats.IsBulletItemType() || inventoryItem.itemStats.IsAttachmentItemType())
                {
                    if (inventorySlot.isAmmoAndAttachmentSlot)
                    {
                        return inventorySlot;
                    }
                }
                else if (inventorySlot.GetItemType() == ItemType.Misc || inventorySlot.GetItemType() == inventoryItem.itemStats.itemType)
                {
                    return inventorySlot;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches both panels, player first, comparing item references, so a different object with
    /// the same uid does not match. Returns null if the item is in no slot.
    /// </summary>
    public InventorySlot GetSlotFromInventoryItem(InventoryItem inventoryItem)
    {
        List<InventorySlot> list = new List<InventorySlot>();
        list.AddRange(Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots());
        list.AddRange(Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots());
        return list.FirstOrDefault(x => !x.IsEmpty() && x.inventorySlotItem.inventoryItem == inventoryItem);
    }

    /// <summary>
    /// Order matters here. The event fires first so GetSlot still reports the old slot, and the
    /// lists are updated before the attachment changes. AddItemToInventory sets inventoryType, so
    /// the sound branch below follows the destination.
    /// </summary>
    public void MoveItem(InventorySlotItem inventorySlotItem, InventorySlot slot)
    {
        OnItemMoved(inventorySlotItem.GetSlot(), inventorySlotItem.inventoryItem, slot);

        // Remove must come before add, because RemoveItem picks its list by the item's location,
        // which AddItemToInventory overwrites.
        RemoveItem(inventorySlotItem.inventoryItem);
        AddItemToInventory(slot, inventorySlotItem);

        inventorySlotItem.DetachItem();
        slot.AttachItem(inventorySlotItem);

        // Drops on the player side use the item's own sound; trunk drops use a generic one.
        if(inventorySlotItem.inventoryItem.inventoryType == InventoryType.Player)
        {
            MyEventController.PlayAudioEvent(inventorySlotItem.inventoryItem.itemStats.GetInventoryDropSound());
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DroppedGenericInInventory);
        }

        OnPlayerItemChanged();
    }

    /// <summary>
    /// Swaps the dragged inventorySlotItem into slot and moves the item already there,
    /// currentInventorySlotItem, out. The list data uses currentSlot, while the attach step uses
    /// the slot returned by the dragged item's GetSlot.
    /// </summary>
    public void SwitchItem(InventorySlotItem inventorySlotItem, InventorySlot slot, InventorySlotItem currentInventorySlotItem, InventorySlot currentSlot)
    {
        OnItemSwitched(inventorySlotItem.inventoryItem, slot, currentInventorySlotItem.inventoryItem, currentSlot);

        // Each item is removed before it is re-added, so removal searches the list of its old
        // location.
        RemoveItem(inventorySlotItem.inventoryItem);
        AddItemToInventory(slot, inventorySlotItem);

        RemoveItem(currentInventorySlotItem.inventoryItem);
        AddItemToInventory(currentSlot, currentInventorySlotItem);

        // Both are captured before any detach, so the swap targets reflect the arrangement before
        // the swap.
        InventorySlot currentItemSlot = inventorySlotItem.GetSlot();
        InventorySlotItem currentItem = slot.inventorySlotItem;

        // Both items are detached before either is attached, so no slot still holds its old item
        // when the other item is attached to it.
        slot.inventorySlotItem.DetachItem();
        inventorySlotItem.DetachItem();

        currentItemSlot.AttachItem(currentItem);
        slot.AttachItem(inventorySlotItem);

        // Only the dragged item decides which sound plays.
        if (inventorySlotItem.inventoryItem.inventoryType == InventoryType.Player)
        {
            MyEventController.PlayAudioEvent(inventorySlotItem.inventoryItem.itemStats.GetInventoryDropSound());
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DroppedGenericInInventory);
        }

        OnPlayerItemChanged();
    }

    /// <summary>
    /// Merges quantity from fromSlot into toSlot. With forcedQuantity zero or negative, the whole
    /// stack moves: a stack of 5 onto 3 leaves toSlot at 8 and fromSlot emptied. A positive value
    /// moves just that many: 2 from 5 onto 3 gives toSlot 5 and fromSlot 3. The item lists are not
    /// touched.
    /// </summary>
    public void StackItem(InventorySlot fromSlot, InventorySlot toSlot, int forcedQuantity = -1)
    {
        if (forcedQuantity <= 0)
        {
            // The quantity is read before the slot's item is removed.
            int quantity = fromSlot.inventorySlotItem.inventoryItem.quantity;

            fromSlot.RemoveInventoryItem();
            fromSlot.UpdateSlot();

            toSlot.inventorySlotItem.inventoryItem.quantity += quantity;
            toSlot.UpdateSlot();
        }
        else
        {
            toSlot.inventorySlotItem.inventoryItem.quantity += forcedQuantity;
            toSlot.UpdateSlot();

            fromSlot.inventorySlotItem.inventoryItem.quantity -= forcedQuantity;
            fromSlot.UpdateSlot();
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DroppedGenericInInventory);

        OnPlayerItemChanged();
    }

    /// <summary>
    /// Sets the item's inventory type, location and slot position from the target slot and appends
    /// the item to the matching list. A slot of any other inventory type changes nothing.
    /// </summary>
    void AddItemToInventory(InventorySlot slot, InventorySlotItem inventorySlotItem)
    {
        if (slot.GetInventoryType() == InventoryType.Player)
        {
            inventorySlotItem.inventoryItem.inventoryType = InventoryType.Player;
            inventorySlotItem.inventoryItem.itemLocation = slot.itemLocation;
            inventorySlotItem.inventoryItem.slotPosition = slot.slotPosition;
            playerItems.Add(inventorySlotItem.inventoryItem);
        }
        else if (slot.GetInventoryType() == InventoryType.Trunk)
        {
            inventorySlotItem.inventoryItem.inventoryType = InventoryType.Trunk;
            inventorySlotItem.inventoryItem.itemLocation = slot.itemLocation;
            inventorySlotItem.inventoryItem.slotPosition = slot.slotPosition;
            trunkItems.Add(inventorySlotItem.inventoryItem);
        }
    }

    /// <summary>
    /// Builds one new InventoryItem per config, each marked as Player.
    /// </summary>
    void CreatePlayerItems()
    {
        playerItems = new List<InventoryItem>();
        foreach (InventoryItemConfig playerStartItem in playerStartItems)
        {
            playerItems.Add(new InventoryItem(InventoryType.Player, playerStartItem.Quantity, playerStartItem.ItemStats, playerStartItem.ItemDataUid, playerStartItem.SlotPosition, playerStartItem.ItemLocation, false));
        }
    }

    /// <summary>
    /// Does the same as CreatePlayerItems, for the trunk list, with every item marked Trunk.
    /// </summary>
    void CreateTrunkItems()
    {
        trunkItems = new List<InventoryItem>();
        foreach (InventoryItemConfig trunkStartItem in trunkStartItems)
        {
            trunkItems.Add(new InventoryItem(InventoryType.Trunk, trunkStartItem.Quantity, trunkStartItem.ItemStats, trunkStartItem.ItemDataUid, trunkStartItem.SlotPosition, trunkStartItem.ItemLocation, false));
        }
    }



    /// <summary>
    /// Replaces both inventories at runtime. It clears the lists and panel slots, stamps locations
    /// and fresh uids as the non-saved Setup path does, rebuilds the lists and reinitializes both
    /// panels. It reads playerItems and trunkItems, so Setup must have run first.
    /// </summary>
    public void Hack_Setup(List<InventoryItemConfig> newPlayerItems, List<InventoryItemConfig> newTrunkItems)
    {
        // The loop walks backwards because each RemoveItem can shrink the list being indexed.
        for (int i = playerItems.Count - 1; i >= 0; i--)
        {
            RemoveItem(playerItems[i]);
        }
        for (int i = trunkItems.Count - 1; i >= 0; i--)
        {
            RemoveItem(trunkItems[i]);
        }

        // Each slot is emptied before the slot list itself is cleared.
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots().ForEach(x => x.RemoveInventoryItem());
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().GetInventorySlots().Clear();
        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots().ForEach(x => x.RemoveInventoryItem());
        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().GetInventorySlots().Clear();
        playerItems.Clear();
        trunkItems.Clear();

        // The caller's lists are kept by reference, so the stamping below also changes the
        // caller's config objects.
        playerStartItems = newPlayerItems;
        trunkStartItems = newTrunkItems;

        playerStartItems.ForEach(x => x.ItemLocation = PlayerInventoryItemLocation.Inventory);
        trunkStartItems.ForEach(x => x.ItemLocation = PlayerInventoryItemLocation.Trunk);

        playerStartItems.ForEach(x => x.ItemDataUid = Guid.NewGuid().ToString());
        trunkStartItems.ForEach(x => x.ItemDataUid = Guid.NewGuid().ToString());

        CreatePlayerItems();
        CreateTrunkItems();
        // The panels are reinitialized only after both item lists have been rebuilt.
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().Initialize(false);
        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().Initialize(false);
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdateItems();
    }
}
