/*
 * Serializable values for one inventory item: its stats, quantity, data uid, slot position and
 * location.
 */
using System;

[Serializable]
public class InventoryItemConfig {
    public ItemStats ItemStats;
    public int Quantity;
    public string ItemDataUid;
    public int SlotPosition;
    public PlayerInventoryItemLocation ItemLocation;
}
