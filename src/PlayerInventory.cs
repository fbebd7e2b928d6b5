/*
 * Holds plain data for inventory entries: a result type that pairs a status flag with an item
 * location and slot, and two serializable item records that each get a fresh GUID string as their
 * uid when constructed. ItemData also decides whether its item type can stack and looks up its
 * stack limit in the store configs.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

public class ItemLocationAndSlotPosition {
    public bool status;
    public PlayerInventoryItemLocation itemLocation;
    public int slotPosition;

    public ItemLocationAndSlotPosition (bool status, PlayerInventoryItemLocation itemLocation, int slotPosition) {
        this.status = status;
        this.itemLocation = itemLocation;
        this.slotPosition = slotPosition;
    }
    /// <summary>
    /// The one-argument form marks no specific position: the location is Any and the slot is -1.
    /// </summary>
    public ItemLocationAndSlotPosition (bool status) {
        this.status = status;
        this.itemLocation = PlayerInventoryItemLocation.Any;
        this.slotPosition = -1;
    }
}

[Serializable]
public class ItemData {
    public string uid;
    public string itemStatsId;
    public ItemStats itemStats;
    public int quantity;
    public float sellPrice;
    public PlayerInventoryItemLocation itemLocation;
    public int slotPosition;

    public ItemData () {
        this.uid = System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Only bullet types and the BossTrap, ExtraGear and Countermeasure types stack; itemStats must
    /// be set before calling.
    /// </summary>
    public bool CanStackInInventory () {
        return this.itemStats.IsBulletItemType() ||
            this.itemStats.itemType == ItemType.BossTrap ||
            this.itemStats.itemType == ItemType.ExtraGear ||
            this.itemStats.itemType == ItemType.Countermeasure;
    }

    /// <summary>
    /// Bullets are matched by item type in gunAmmo and other items by stats equality in
    /// allStoreItems. A missing entry or a stackLimit of 0 falls back to 99, so a configured limit
    /// of 5 returns 5.
    /// </summary>
    public int GetStackLimit() {
        if (this.itemStats.IsBulletItemType()) {
            StoreItemBulletData foundBulletData = BlackMarketStoreItemConfigs.so.gunAmmo.FirstOrNull(x => x.bulletItemType == this.itemStats.itemType);
            return (foundBulletData != null && foundBulletData.stackLimit != 0) ? foundBulletData.stackLimit : 99;
        } else {
            StoreItemData foundItemData = BlackMarketStoreItemConfigs.so.allStoreItems.FirstOrNull(x => x.itemStats.IsEqualTo(this.itemStats));
            return (foundItemData != null && foundItemData.stackLimit != 0) ? foundItemData.stackLimit : 99;
        }
    }
}

[Serializable]
public class JournalItemData {
    public string uid;
    public string clueStatsId;
    public ClueStats clueStats;
    public ClueRarity clueRarity;
    public MissionType missionTypeClueIsFrom;
    public int quantity;
    public PlayerInventoryItemLocation itemLocation;
    public int slotPosition;

    public JournalItemData () {
        this.uid = System.Guid.NewGuid().ToString();
    }
}
