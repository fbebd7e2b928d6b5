/*
 * Runtime record of one inventory entry: its stats, its quantity and where it sits. It decides
 * whether it stacks and, if so, what its stack limit is from the store item configs.
 */
using System;

[Serializable]
public class InventoryItem {
    private const int DefaultStackLimit = 99;

    public InventoryType inventoryType;
    public ItemStats itemStats;
    public int quantity;
    public int startingQuantity;
    public string itemDataUid;
    public int slotPosition;
    public PlayerInventoryItemLocation itemLocation;
    /// <summary>
    /// The private setter means this changes only through SetSlot.
    /// </summary>
    public InventorySlot inventorySlot { get; private set; }
    public bool isChildOfItem { get; private set; }

    public InventoryItem(InventoryType inventoryType, int quantity, ItemStats itemStats, string itemDataUid, int slotPosition, PlayerInventoryItemLocation itemLocation, bool isChildOfItem = false) {
        this.inventoryType = inventoryType;
        this.quantity = quantity;
        // Keeps the quantity given at construction, while quantity itself may be changed later.
        this.startingQuantity = quantity;
        this.itemStats = itemStats;
        this.isChildOfItem = isChildOfItem;
        this.itemDataUid = itemDataUid;
        this.slotPosition = slotPosition;
        this.itemLocation = itemLocation;
    }

    public bool CanStackInInventory() {
        // Only bullet items, boss traps and extra gear stack; every other item type returns false.
        return itemStats.IsBulletItemType() || itemStats.itemType == ItemType.BossTrap || itemStats.itemType == ItemType.ExtraGear;
    }

    public int GetStackLimit() {
        // Finds the store config entry whose stats are equal to this item's stats.
        StoreItemData defaultSOItem = BlackMarketStoreItemConfigs.so.allStoreItems.FirstOrNull(x => x.itemStats.IsEqualTo(itemStats));
        // Falls back to 99 when no entry matches or the entry's stackLimit is 0; for example, a
        // stackLimit of 20 returns 20.
        return defaultSOItem == null || defaultSOItem.stackLimit == 0 ? DefaultStackLimit : defaultSOItem.stackLimit;
    }

    public void SetSlot(InventorySlot inventorySlot) {
        this.inventorySlot = inventorySlot;
    }
    
    public void SetInventoryType(InventoryType inventoryType) {
        this.inventoryType = inventoryType;
    }
}
