/*
 * Runs drag-and-drop of items and clues between the safe house storage, trunk, player inventory
 * and crafting recipe slots. Hover calls preview which slots could accept an item; a mouse-down
 * starts a drag, leaves a faded copy of the icon in the source slot and gathers candidate slots
 * for the current window state. While dragging, Update moves the item to the mouse and re-scores
 * candidates each frame; on release the nearest valid slot is chosen and the move, swap, stack or
 * one-unit split is applied to both slots. All steps share the dragged slot, the candidate list
 * and windowState, so GetDroppableSlots must run before ShowDroppableSlots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SafeHouseItemDragController : Singleton<SafeHouseItemDragController> {

	public Color itemHoverSlotColor;
	public Color itemCanDropSlotColor;
	public Color itemSelectedSlotColor;
	public float slotShadowedItemAlpha;
	public SafeHouseStorageItems storageItems;
	public SafeHouseTrunkItems trunkItems;
	public SafeHousePlayerItems playerItems;
	public SafeHouseCraftingTable craftingTable;
	public MyAudioEventData pickupItemFromSlotAudio;
	public MyAudioEventData dropItemToSlotAudio;
	[HideInInspector]public SafeHouseWindowState windowState;
	
	bool isDragging;
	ItemDataUiSlot currentItemDragging;
	ItemDataUiSlot currentItemHoveringMouseOn;
	/// <summary>
	/// Candidate target slots, rebuilt by GetDroppableSlots for each hover or drag and read by
	/// ShowDroppableSlots and the highlight-clearing code.
	/// </summary>
	List<ItemDataUiSlot> droppableItemDataSlots = new List<ItemDataUiSlot>();
	/// <summary>
	/// Source slot of the current drag; shadowedItemIconGo is the faded icon clone parented under
	/// it.
	/// </summary>
	ItemDataUiSlot shadowedItemDataUiSlot;
	GameObject shadowedItemIconGo;


	/// <summary>
	/// Ignored during a drag; otherwise highlights the hovered slot and previews which slots the
	/// item could go to, without picking a target.
	/// </summary>
	public void MouseHoverItem(ItemDataUiSlot itemDataUiSlot) {
		if (isDragging) {
			return;
		}

		currentItemHoveringMouseOn = itemDataUiSlot;
		itemDataUiSlot.ShowHighlightForDrop(true);

		// Storage items preview recipe slots when the crafting table is open and player slots
		// otherwise; trunk items preview player slots only in the TrunkPlayer state.
		if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Storage) {
			GetDroppableSlots(itemDataUiSlot);

			if (windowState == SafeHouseWindowState.StorageCraftingTable) {
				ShowDroppableSlots(itemDataUiSlot, isHover:true, onlyUseCraftingRecipeSlots:true);
			}
			else {
				ShowDroppableSlots(itemDataUiSlot, isHover:true, onlyUsePlayerSlots:true);
			}
		}
		else if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Trunk) {
			GetDroppableSlots(itemDataUiSlot);

			if (windowState == SafeHouseWindowState.TrunkPlayer) {
				ShowDroppableSlots(itemDataUiSlot, isHover:true, onlyUsePlayerSlots:true);
			}
		}
	}


	public void MouseHoverClue(ItemDataUiSlot itemDataUiSlot) {
		if (isDragging) {
			return;
		}

		itemDataUiSlot.ShowHighlightForDrop(true);

		if (windowState == SafeHouseWindowState.StorageCraftingTable && itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Storage) {
			GetDroppableSlots(itemDataUiSlot);
			ShowDroppableSlots(itemDataUiSlot, isHover:true, onlyUseCraftingRecipeSlots:true);
		}
	}


	public void MouseExitItem(ItemDataUiSlot itemDataUiSlot) {
		// Only the slot that set the hover highlight clears it, but candidate highlights are
		// cleared on any exit.
		if (currentItemHoveringMouseOn != null && currentItemHoveringMouseOn == itemDataUiSlot) {
			currentItemHoveringMouseOn.ShowHighlightForDrop(false);
			currentItemHoveringMouseOn = null;
		}
		
		droppableItemDataSlots.ForEach(x => x.ShowHighlightForDrop(false));
	}


	/// <summary>
	/// Starts a drag unless the overworld inventory screen is open; clues can only be dragged while
	/// the crafting table is shown.
	/// </summary>
	public void MouseDownOnItem(ItemDataUiSlot itemDataUiSlot) {
		if (Singleton<OverworldInventoryController>.instance.screenGo.activeSelf) {
			return;
		}

		if (itemDataUiSlot.isClue && windowState != SafeHouseWindowState.StorageCraftingTable) {
			return;
		}

		// Storage scrolling is locked for the drag and unlocked again in OnMouseUp.
		storageItems.CanMoveScrollviews(false);

		isDragging = true;
		CreateShadowedItemBeingDragged(itemDataUiSlot);
		currentItemDragging = itemDataUiSlot;
		// The item object is reparented under this controller, and Update then moves it to the
		// mouse position every frame.
		currentItemDragging.itemGo.transform.SetParent(transform);
		GetDroppableSlots(currentItemDragging);

		if (pickupItemFromSlotAudio) {
			MyEventController.PlayAudioEvent(pickupItemFromSlotAudio, default(Vector3));
		}
	}


	/// <summary>
	/// Clones the slot's icon into the slot as its last child with alpha slotShadowedItemAlpha, so
	/// the source keeps a faded copy while the real icon is dragged; any earlier clone is destroyed
	/// first.
	/// </summary>
	void CreateShadowedItemBeingDragged(ItemDataUiSlot itemDataUiSlot) {
		shadowedItemDataUiSlot = itemDataUiSlot;
		DestroyShadowedItemBeingDragged();

		shadowedItemIconGo = Instantiate(itemDataUiSlot.iconImage.gameObject, itemDataUiSlot.transform) as GameObject;
		shadowedItemIconGo.transform.SetAsLastSibling();

		var canvasGroup = shadowedItemIconGo.AddComponent<CanvasGroup>();
		canvasGroup.alpha = slotShadowedItemAlpha;
	}


	void DestroyShadowedItemBeingDragged() {
		if (shadowedItemIconGo != null) {
			Destroy(shadowedItemIconGo);
		}
	}


	/// <summary>
	/// Called from Update when the left button is released during a drag; ends the drag and applies
	/// the drop.
	/// </summary>
	void OnMouseUp() {
		if (Singleton<OverworldInventoryController>.instance.screenGo.activeSelf) {
			return;
		}

		storageItems.CanMoveScrollviews(true);

		isDragging = false;
		// With isHover false this returns the nearest valid slot or, when none is within 200
		// pixels, the dragged slot itself, so a result equal to the source means the item goes
		// back.
		var targetSlot = ShowDroppableSlots(currentItemDragging);
		droppableItemDataSlots.ForEach(x => x.ShowHighlightForDrop(false));
		DestroyShadowedItemBeingDragged();

		if (targetSlot != currentItemDragging) {
			if (currentItemDragging.isClue) {
				HandleJournalItemMove(targetSlot);
			}
			else {
				HandleItemMove(targetSlot);
			}
		}
		else {
			targetSlot.PutItemDataItemBack();
		}

		if (dropItemToSlotAudio) {
			MyEventController.PlayAudioEvent(dropItemToSlotAudio, default(Vector3));
		}
	}


	/// <summary>
	/// The dragged clue data is taken out of its source slot first, so that slot is empty and can
	/// receive swapped data or the remainder of a split.
	/// </summary>
	void HandleJournalItemMove(ItemDataUiSlot targetSlot) {
		var journalItemData = currentItemDragging.journalItemData;
		currentItemDragging.RemoveItemData();

		if (targetSlot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe) {
			HandleJournalItemMoveToCraftingRecipe(targetSlot, journalItemData);
		}
		else {
			HandleJournalItemMoveAllElse(targetSlot, journalItemData);
		}
	}


	/// <summary>
	/// Placing a clue on a recipe slot moves only one unit. If the slot already holds the same
	/// clue, the dragged data goes back to its source; otherwise a stack of 3 leaves 2 in the
	/// source, a new quantity-1 copy goes to the recipe slot, and any clue it displaced is sent to
	/// the next free storage slot.
	/// </summary>
	void HandleJournalItemMoveToCraftingRecipe(ItemDataUiSlot targetSlot, JournalItemData journalItemData) {
		if (targetSlot.hasItem) {
			if (targetSlot.journalItemData.clueStats == journalItemData.clueStats) {
				currentItemDragging.AddJournalItemData(journalItemData, true);
			}
			else if (journalItemData.quantity > 1) {
				journalItemData.quantity -= 1;

				var newJournalItemData = new JournalItemData();
				newJournalItemData.clueStats = journalItemData.clueStats;
				newJournalItemData.clueRarity = journalItemData.clueRarity;
				newJournalItemData.missionTypeClueIsFrom = journalItemData.missionTypeClueIsFrom;
				newJournalItemData.quantity = 1;

				Singleton<GameDataController>.instance.gameData.playerData.AddJournalItemDataFromSplit(newJournalItemData);

				var targetJournalItemData = targetSlot.journalItemData;
				targetSlot.AddJournalItemData(newJournalItemData, true);
				currentItemDragging.AddJournalItemData(journalItemData, true);
				storageItems.AddJournalItemToNextAvailableSlot(targetJournalItemData);
			}
			else {
				// A single clue on an occupied recipe slot swaps places with the clue there.
				currentItemDragging.AddJournalItemData(targetSlot.journalItemData, true);
				targetSlot.AddJournalItemData(journalItemData, true);
			}
		}
		else {
			if (journalItemData.quantity > 1) {
				journalItemData.quantity -= 1;

				var newJournalItemData = new JournalItemData();
				newJournalItemData.clueStats = journalItemData.clueStats;
				newJournalItemData.clueRarity = journalItemData.clueRarity;
				newJournalItemData.missionTypeClueIsFrom = journalItemData.missionTypeClueIsFrom;
				newJournalItemData.quantity = 1;

				Singleton<GameDataController>.instance.gameData.playerData.AddJournalItemDataFromSplit(newJournalItemData);
				targetSlot.AddJournalItemData(newJournalItemData, true);
				currentItemDragging.AddJournalItemData(journalItemData, true);
			}
			else {
				targetSlot.AddJournalItemData(journalItemData, true);
			}
		}
	}


	/// <summary>
	/// Outside the crafting recipe, clues with the same clueStats stack onto the target, different
	/// clues swap, and an empty target takes the whole stack.
	/// </summary>
	void HandleJournalItemMoveAllElse(ItemDataUiSlot targetSlot, JournalItemData journalItemData) {
		if (targetSlot.hasItem) {
			if (targetSlot.journalItemData.clueStats == journalItemData.clueStats) {
				targetSlot.StackJournalItem(journalItemData);
			}
			else {
				currentItemDragging.AddJournalItemData(targetSlot.journalItemData, true);
				targetSlot.AddJournalItemData(journalItemData, true);
			}
		}
		else {
			targetSlot.AddJournalItemData(journalItemData, true);
		}
	}


	/// <summary>
	/// As with clues, the source slot is emptied before the move; the drop sound depends on the
	/// target location, with inventory targets using the item's own sound.
	/// </summary>
	void HandleItemMove(ItemDataUiSlot targetSlot) {
		var itemData = currentItemDragging.itemData;
		currentItemDragging.RemoveItemData();

		if (targetSlot.itemLocation == PlayerInventoryItemLocation.Inventory) {
			MyEventController.PlayAudioEvent(itemData.itemStats.GetInventoryDropSound(), default(Vector3));
			HandleItemMoveToInventory(targetSlot, itemData);
		}
		else if (targetSlot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe) {
			MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DroppedGenericInInventory, default(Vector3));
			HandleItemMoveToCraftingRecipe(targetSlot, itemData);
		}
		else {
			MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.DroppedGenericInInventory, default(Vector3));
			HandleItemMoveAllElse(targetSlot, itemData);
		}
	}


	/// <summary>
	/// Moves an item into a player inventory slot. Same items merge up to the stack limit;
	/// different items swap, except that a multi-unit stack of an item that cannot stack in the
	/// inventory moves one unit only. Skill lock states are refreshed afterwards.
	/// </summary>
	void HandleItemMoveToInventory(ItemDataUiSlot targetSlot, ItemData itemData) {
		if (targetSlot.hasItem) {
			if (targetSlot.itemData.itemStats.IsEqualTo(itemData.itemStats)) {
				if (itemData.CanStackInInventory() && targetSlot.itemData.quantity < itemData.GetStackLimit()) {
					// Example: limit 10, target holds 7, dragging 5; 7 + 5 = 12 exceeds 10, so 3
					// are stacked and the remaining 2 return to the source slot.
					if (targetSlot.itemData.quantity + itemData.quantity <= targetSlot.itemData.GetStackLimit()) {
						targetSlot.StackItem(itemData);
					}
					else {
						var amountBeforeFull = targetSlot.itemData.GetStackLimit() - targetSlot.itemData.quantity;
						targetSlot.StackItem(itemData, amountBeforeFull);
						itemData.quantity -= amountBeforeFull;
						currentItemDragging.AddItemData(itemData, true, true);
					}
				}
				else {
					currentItemDragging.AddItemData(targetSlot.itemData, true, true);
					targetSlot.AddItemData(itemData, true, true);
				}
			}
			else {
				// Dragging 3 of a non-stackable item onto a different occupied slot: the source
				// keeps 2, the target gets a new quantity-1 copy registered with player data, and
				// its previous item goes to the next free storage slot.
				if (itemData.quantity > 1 && !itemData.CanStackInInventory()) {
          itemData.quantity -= 1;

					var newItemData = new ItemData();
					newItemData.itemStats = itemData.itemStats;
					newItemData.quantity = 1;
					newItemData.sellPrice = itemData.sellPrice;

					Singleton<GameDataController>.instance.gameData.playerData.AddItemDataFromSplit(newItemData);

					var targetItemData = targetSlot.itemData;
					targetSlot.AddItemData(newItemData, true, true);
					currentItemDragging.AddItemData(itemData, true, true);
					storageItems.AddItemToNextAvailableSlot(targetItemData);
				}
				else {
					currentItemDragging.AddItemData(targetSlot.itemData, true, true);
					targetSlot.AddItemData(itemData, true, true);
				}
			}
		}
		else {
			// An empty target still takes only one unit of a multi-unit non-stackable item; the
			// rest stays in the source.
			if (itemData.quantity > 1 && !itemData.CanStackInInventory()) {
				itemData.quantity -= 1;

				var newItemData = new ItemData();
				newItemData.itemStats = itemData.itemStats;
				newItemData.quantity = 1;
				newItemData.sellPrice = itemData.sellPrice;
				Singleton<GameDataController>.instance.gameData.playerData.AddItemDataFromSplit(newItemData);

				targetSlot.AddItemData(newItemData, true, true);
				currentItemDragging.AddItemData(itemData, true, true);
			}
			else {
				targetSlot.AddItemData(itemData, true, true);
			}
		}

		UpdateSkillRequirementStatesForGunAttachments();
	}


	/// <summary>
	/// Recipe slots always take one unit at a time, regardless of stackability; the splitting and
	/// displacement follow the same pattern as the inventory case.
	/// </summary>
	void HandleItemMoveToCraftingRecipe(ItemDataUiSlot targetSlot, ItemData itemData) {
		if (targetSlot.hasItem) {
			if (targetSlot.itemData.itemStats.IsEqualTo(itemData.itemStats)) {
				// The recipe slot already holds this item, so the dragged data simply returns to
				// its source slot.
				currentItemDragging.AddItemData(itemData, true, true);
			}
			else {
				if (itemData.quantity > 1) {
					itemData.quantity -= 1;

					var newItemData = new ItemData();
					newItemData.itemStats = itemData.itemStats;
					newItemData.quantity = 1;
					newItemData.sellPrice = itemData.sellPrice;
					Singleton<GameDataController>.instance.gameData.playerData.AddItemDataFromSplit(newItemData);

					var targetItemData = targetSlot.itemData;
					targetSlot.AddItemData(newItemData, true, true);
					currentItemDragging.AddItemData(itemData, true, true);
					storageItems.AddItemToNextAvailableSlot(targetItemData);
				}
				else {
					currentItemDragging.AddItemData(targetSlot.itemData, true, true);
					targetSlot.AddItemData(itemData, true, true);
				}
			}
		}
		else {
			if (itemData.quantity > 1) {
				itemData.quantity -= 1;

				var newItemData = new ItemData();
				newItemData.itemStats = itemData.itemStats;
				newItemData.quantity = 1;
				newItemData.sellPrice = itemData.sellPrice;
				Singleton<GameDataController>.instance.gameData.playerData.AddItemDataFromSplit(newItemData);

				targetSlot.AddItemData(newItemData, true, true);
				currentItemDragging.AddItemData(itemData, true, true);
			}
			else {
				targetSlot.AddItemData(itemData, true, true);
			}
		}
	}


	/// <summary>
	/// Covers storage and trunk targets: same stackable items merge up to the target's limit with
	/// the overflow returned to the source, and anything else swaps or fills an empty slot whole.
	/// </summary>
	void HandleItemMoveAllElse(ItemDataUiSlot targetSlot, ItemData itemData) {
		if (targetSlot.hasItem) {
			if (targetSlot.itemData.itemStats.IsEqualTo(itemData.itemStats)) {
				if (targetSlot.itemData.CanStackInInventory() && targetSlot.itemData.quantity < targetSlot.itemData.GetStackLimit()) {
					if (targetSlot.itemData.quantity + itemData.quantity <= targetSlot.itemData.GetStackLimit()) {
						targetSlot.StackItem(itemData);
					}
					else {
						var amountBeforeFull = targetSlot.itemData.GetStackLimit() - targetSlot.itemData.quantity;
						targetSlot.StackItem(itemData, amountBeforeFull);
						itemData.quantity -= amountBeforeFull;
						currentItemDragging.AddItemData(itemData, true, true);
					}
				}
				else {
					currentItemDragging.AddItemData(targetSlot.itemData, true, true);
					targetSlot.AddItemData(itemData, true, true);
				}
			}
			else {
				currentItemDragging.AddItemData(targetSlot.itemData, true, true);
				targetSlot.AddItemData(itemData, true, true);
			}
		}
		else {
			targetSlot.AddItemData(itemData, true, true);
		}

		UpdateSkillRequirementStatesForGunAttachments();
	}


	/// <summary>
	/// Re-checks skill locks on the player slots and on every gun attachment sitting in the trunk,
	/// since a move can change which attachments are usable.
	/// </summary>
	void UpdateSkillRequirementStatesForGunAttachments() {
		playerItems.UpdateSlotsLockedBySkills();
		trunkItems.GetAllItemDataSlots()
      .Where(x => x != null && x.hasItem && x.itemData.itemStats.itemType == ItemType.GunAttachment)
      .ToList()
      .ForEach(x => x.UpdateSkillRequirementState());
	}


	/// <summary>
	/// Nothing happens while the overworld inventory screen is open, including the release check,
	/// so a drag stays open until that screen closes.
	/// </summary>
	void Update() {
		if (Singleton<OverworldInventoryController>.instance.screenGo.activeSelf) {
			return;
		}

		if (isDragging) {
			currentItemDragging.itemGo.transform.position = Input.mousePosition;
			// Re-scoring every frame keeps the highlighted nearest slot in step with the mouse.
			ShowDroppableSlots(currentItemDragging);

			if (Input.GetMouseButtonUp(0)) {
				OnMouseUp();
			}
		}
	}


	/// <summary>
	/// Scores each candidate slot for the dragged or hovered item, sets each one's highlight, and
	/// in drag mode returns the nearest droppable slot. In hover mode nothing is chosen and the
	/// result is null.
	/// </summary>
	ItemDataUiSlot ShowDroppableSlots(ItemDataUiSlot itemDataUiSlot, bool isHover = false, bool onlyUsePlayerSlots = false, bool onlyUseCraftingRecipeSlots = false) {
		var closestDistance = 999999f;
		ItemDataUiSlot closestSlot = null;

		foreach (var slot in droppableItemDataSlots) {
			// Hidden, disabled, skill-locked and inactive slots are skipped without changing their
			// highlight.
			if (slot.isHidden || slot.isDisabled || slot.isSlotLockedFromSkillRequirement) {
				continue;
			}

			if (onlyUsePlayerSlots && slot.itemLocation != PlayerInventoryItemLocation.Inventory) {
				continue;
			}

			if (onlyUseCraftingRecipeSlots && slot.itemLocation != PlayerInventoryItemLocation.CraftingRecipe) {
				continue;
			}

			if (!slot.gameObject.activeInHierarchy) {
				continue;
			}

			// Items the player can't use are kept out of inventory slots, and items leaving the
			// inventory can't go into slots in a cant-use state.
			if (!itemDataUiSlot.isClue) {
				if ((itemDataUiSlot.itemSkillRequirementImage.skillRequirementState == ItemSkillRequirementsState.CantUse && slot.itemLocation == PlayerInventoryItemLocation.Inventory)
					|| (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Inventory && slot.IsSlotInCantUseState())) {
					slot.ShowHighlightForDrop(false, false, isHover);
					continue;
				}
			}

			var canDrop = false;

			// Storage rules: clues go only to clue slots, and from a recipe slot only to an empty
			// one; items from a recipe or the inventory go to empty slots or onto the same item;
			// guns, sidearms and boss traps need gun or sidearm slots; anything else needs a misc
			// slot.
			if (slot.itemLocation == PlayerInventoryItemLocation.Storage) {
				if (itemDataUiSlot.isClue) {
					if (slot.isClueSlot) {
						if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe) {
							if (!slot.hasItem) {
								canDrop = true;
							}
						}
						else if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Storage) {
							canDrop = true;
						}
					}
				}
				else if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe) {
					if (!slot.hasItem || slot.itemData.itemStats.IsEqualTo(itemDataUiSlot.itemData.itemStats)) {
						canDrop = true;
					}
				}
				else if (itemDataUiSlot.itemLocation == PlayerInventoryItemLocation.Inventory) {
					if (!slot.hasItem || slot.itemData.itemStats.IsEqualTo(itemDataUiSlot.itemData.itemStats)) {
						canDrop = true;
					}
				}
				else if (itemDataUiSlot.itemData.itemStats.itemType == ItemType.Gun || itemDataUiSlot.itemData.itemStats.itemType == ItemType.Sidearm || itemDataUiSlot.itemData.itemStats.itemType == ItemType.BossTrap) {
					if (slot.slotItemType == ItemType.Gun || slot.slotItemType == ItemType.Sidearm) {
						canDrop = true;
					}
				}
				else if (slot.slotItemType == ItemType.Misc) {
					canDrop = true;
				}

				// Dropping into storage is refused when the item's attachments outnumber the empty
				// misc slots in storage.
				var attachmentCount = GetNumberOfAttachmentsOnItem(itemDataUiSlot);
				var freeMiscSlotCount = storageItems.GetMiscItemDataSlots().Count(x => !x.hasItem);
				if (attachmentCount > freeMiscSlotCount) {
					canDrop = false;
				}
			}
			else if (slot.itemLocation == PlayerInventoryItemLocation.Trunk) {
				// Trunk rules: medkits and stimpacks never go in; guns and sidearms need a Gun
				// slot that is empty or holds the same type; boss traps need a BossTrap slot; ammo
				// and attachments only go to ammo-and-attachment slots and other items only to the
				// remaining misc slots, each empty or holding the same type.
				var itemType = itemDataUiSlot.itemData.itemStats.itemType;

				if (itemType == ItemType.Medkit || itemType == ItemType.Stimpack) {
					canDrop = false;
				}
				else if (itemType == ItemType.Gun || itemType == ItemType.Sidearm) {
					if (slot.slotItemType == ItemType.Gun) {
						if (!slot.hasItem) {
							canDrop = true;
						}
						else if (slot.itemData.itemStats.itemType == itemType) {
							canDrop = true;
						}
					}
				}
				else if (itemType == ItemType.BossTrap) {
					if (itemType == slot.slotItemType) {
						canDrop = true;
					}
				}
				else if (slot.slotItemType == ItemType.Misc) {
					if (itemDataUiSlot.itemData.itemStats.IsBulletItemType() || itemDataUiSlot.itemData.itemStats.IsAttachmentItemType()) {
						if (slot.isAmmoAndAttachmentSlot) {
							if (!slot.hasItem || slot.itemData.itemStats.itemType == itemType) {
								canDrop = true;
							}
						}
					}
					else if (!slot.isAmmoAndAttachmentSlot) {
						if (!slot.hasItem || slot.itemData.itemStats.itemType == itemType) {
							canDrop = true;
						}
					}
				}

				// As with storage, the item's attachments must fit in the trunk's empty
				// ammo-and-attachment slots.
				var attachmentCount = GetNumberOfAttachmentsOnItem(itemDataUiSlot);
				var freeAmmoAndAttachmentSlotCount = trunkItems.GetAllItemDataSlots().Count(x => x.isAmmoAndAttachmentSlot && !x.hasItem);
				if (attachmentCount > freeAmmoAndAttachmentSlotCount) {
					canDrop = false;
				}
			}
			else if (slot.itemLocation == PlayerInventoryItemLocation.Inventory) {
				// Inventory slots accept only the item type they are set up for.
				if (itemDataUiSlot.itemData.itemStats.itemType == slot.slotItemType) {
					canDrop = true;
				}
			}
			else if (slot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe) {
				// Recipe slots delegate the check to their recipe slot, with clue slots taking
				// only clues and item slots only items.
				if (itemDataUiSlot.isClue) {
					if (slot.isClueSlot) {
						canDrop = slot.craftingRecipeItemSlot.CanClueBePlacedOnSlot(itemDataUiSlot.journalItemData.clueStats);
					}
				}
				else if (!slot.isClueSlot) {
					canDrop = slot.craftingRecipeItemSlot.CanItemBePlacedOnSlot(itemDataUiSlot.itemData.itemStats);
				}
			}

			if (canDrop) {
				slot.ShowHighlightForDrop(true, false, isHover);

				if (!isHover) {
					// Distance is measured in screen pixels between the slot and the mouse, and
					// only valid slots compete.
					var distance = Vector2.Distance((Vector2)slot.transform.position, (Vector2)Input.mousePosition);
					if (distance < closestDistance) {
						closestDistance = distance;
						closestSlot = slot;
					}
				}
			}
			else {
				slot.ShowHighlightForDrop(false, false, false);
			}
		}

		if (!isHover) {
			// If no valid slot exists closestDistance stays 999999, so this also falls back to the
			// dragged slot; in drag mode the result is therefore never null.
			if (closestDistance > 200f) {
				closestSlot = itemDataUiSlot;
			}

			if (closestSlot != null) {
				closestSlot.ShowHighlightForDrop(true, true, false);
			}
		}

		return closestSlot;
	}


	/// <summary>
	/// Counts filled bullet and sight slots plus the attachment slot and any bullet inside that
	/// attachment. Example: a gun with a bullet, a sight and an attachment holding a bullet counts
	/// 4.
	/// </summary>
	int GetNumberOfAttachmentsOnItem(ItemDataUiSlot itemDataUiSlot) {
		var count = 0;

		if (itemDataUiSlot.bulletSlot != null && itemDataUiSlot.bulletSlot.hasItem) {
			count++;
		}

		if (itemDataUiSlot.sightSlot != null && itemDataUiSlot.sightSlot.hasItem) {
			count++;
		}

		if (itemDataUiSlot.attachmentSlot != null && itemDataUiSlot.attachmentSlot.hasItem) {
			if (itemDataUiSlot.attachmentSlot.bulletSlot != null && itemDataUiSlot.attachmentSlot.bulletSlot.hasItem) {
				count++;
			}
			count++;
		}

		return count;
	}


	/// <summary>
	/// Rebuilds the candidate list: droppable storage slots are always included, and the window
	/// state adds the trunk, player or current recipe slots; TrunkPlayer adds trunk and player
	/// slots.
	/// </summary>
	void GetDroppableSlots(ItemDataUiSlot itemDataUiSlot) {
		droppableItemDataSlots.Clear();
		droppableItemDataSlots.AddRange(storageItems.GetDroppableItemDataSlots(itemDataUiSlot));

		if (windowState == SafeHouseWindowState.StorageTrunk) {
			droppableItemDataSlots.AddRange(storageItems.GetDroppableItemDataSlots(itemDataUiSlot));
			droppableItemDataSlots.AddRange(trunkItems.GetAllItemDataSlots());
		}
		else if (windowState == SafeHouseWindowState.StoragePlayer) {
			droppableItemDataSlots.AddRange(storageItems.GetDroppableItemDataSlots(itemDataUiSlot));
			droppableItemDataSlots.AddRange(playerItems.GetAllItemDataSlots());
		}
		else if (windowState == SafeHouseWindowState.StorageCraftingTable) {
			droppableItemDataSlots.AddRange(storageItems.GetDroppableItemDataSlots(itemDataUiSlot));
			droppableItemDataSlots.AddRange(craftingTable.GetCurrentRecipeItemDataSlots());
		}
		else if (windowState == SafeHouseWindowState.TrunkPlayer) {
			droppableItemDataSlots.AddRange(trunkItems.GetAllItemDataSlots());
			droppableItemDataSlots.AddRange(playerItems.GetAllItemDataSlots());
		}
	}
}
