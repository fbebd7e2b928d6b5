/*
 * Displays a gun holder in an inventory slot. SetupItem links the item and slot both ways, then
 * shows the item's icon at its native size and refreshes the quantity. SetSlot only rebinds the
 * slot and refreshes the quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryGunHolderSlotItem : InventorySlotItem {
    [SerializeField] private Image holderImage;
    [SerializeField] private Image ammoTypeImage;
    [SerializeField] private Text amountText;

    public override void SetSlot(InventorySlot slot) {
        currentSlot = slot;
        UpdateItemQuantity();
    }

    public override void SetupItem(InventoryItem item, InventorySlot slot) {
        inventoryItem = item;
        inventoryItem.SetSlot(slot);
        currentSlot = slot;

        holderImage.sprite = item.itemStats.icon;
        holderImage.SetNativeSize();
        UpdateItemQuantity();
    }
}
