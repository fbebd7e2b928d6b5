using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The loadout a class starts with, shown in the item slots under this object. Nothing is written
/// to game data: the items are display copies, and skill requirements are judged against the
/// class's starting skills.
/// </summary>
public class CharacterCreationPlayerItems : MonoBehaviour
{
	private List<ItemDataUiSlot> allItemDataSlots;

	/// <summary>
	/// Each item takes the first empty slot of its own item type; an item with no such slot left
	/// is not shown.
	/// </summary>
	public void Show(List<CharacterCreationStartingItem> startingItems, List<SkillUpgradeStats> startingSkills)
	{
		// Slots are set up once; Init builds their lock overlay and must not run twice.
		if (allItemDataSlots == null)
		{
			allItemDataSlots = GetComponentsInChildren<ItemDataUiSlot>(true).ToList();
			allItemDataSlots.ForEach(x => x.Init());
		}

		allItemDataSlots.ForEach(x => x.ClearSlot());

		foreach (var startingItem in startingItems)
		{
			if (startingItem.itemStats == null)
			{
				continue;
			}

			var slot = allItemDataSlots.FirstOrDefault(x => !x.hasItem && x.slotItemType == startingItem.itemStats.itemType);
			if (slot != null)
			{
				var itemData = new ItemData();
				itemData.itemStats = startingItem.itemStats;
				itemData.quantity = startingItem.quantity;
				itemData.itemLocation = PlayerInventoryItemLocation.Inventory;
				slot.AddItemDataForCharacterCreation(itemData, startingSkills);
			}
		}
	}
}
