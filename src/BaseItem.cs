/*
 * Abstract, non-component base for inventory items that holds the spawned model, the linked
 * inventory entry and three static callbacks shared by every item. Quantity changes and equip or
 * unequip events are broadcast through those callbacks, and a quantity of zero or less destroys
 * the model.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseItem {
	public GameObject go { get; protected set; }

	public InventoryItem inventoryItem { get; protected set; }

	public bool silhoutteShouldFollowMouse { get; protected set; }

	public static Action<int, int> onUpdateQuantity;
	public static Action<BaseItem> onEquippedCallback;
	public static Action<BaseItem> onUnequippedCallback;

	public void SetupInventoryItem(InventoryItem inventoryItem) {
		this.inventoryItem = inventoryItem;
	}

	/// <summary>
	/// Listeners get startingQuantity as -1 when the caller omits it.
	/// </summary>
	public virtual void UpdateQuantity(int quantity, int startingQuantity = -1) {
		if(onUpdateQuantity != null) {
			onUpdateQuantity(quantity, startingQuantity);
		}

		if (quantity <= 0 && go) {
			GameObject.Destroy(go);
		}
	}

	public virtual void Use() {}

	public virtual void UseSecondary() {}

	public virtual void UseThirdFire() {}
		
	//This is only called when the equipping is successful
	public virtual void Equipped()
	{
		// Nothing happens here, not even analytics, unless a listener is registered.
		if(onEquippedCallback != null) {
			AnalyticsController.TrackEvent("equippedItem", new Dictionary<string, object> {
				{"name", inventoryItem.itemStats.myName}
			});
			if(inventoryItem == null) {
				throw new UnityException("You must set the inventory item for this object. Eg. EquipItem() in its class");
			}
			onEquippedCallback(this);
		}
	}

	//This is only called when Unequip is successful
	public virtual void Unequipped(bool skipUnequipAnimation = false) {
		if(onUnequippedCallback != null) {
			AnalyticsController.TrackEvent("unequippedItem", new Dictionary<string, object> {
				{"name", inventoryItem.itemStats.myName}
			});
			// Listeners receive null instead of the item being unequipped.
			onUnequippedCallback(null);
		}
	}

	public virtual void Update() {}

	public virtual void PickupItem(ItemMono itemMono) {}

	public virtual void DestroyItem(ItemMono itemMono) {}
}
