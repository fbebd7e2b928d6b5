using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Saved crafting progress of one owned recipe. recipe is rebuilt from recipeStatsId when a save
/// loads (see CraftingData).
/// </summary>
[Serializable]
public class CraftingRecipeData
{
	public CraftingRecipeStats recipe;
	public string recipeStatsId;
	public List<CraftingRecipeItemSlotData> itemSlotData;

	public CraftingRecipeData()
	{
		itemSlotData = new List<CraftingRecipeItemSlotData>();
	}

	/// <summary>
	/// True when every required slot of the recipe holds an item or sign that still fits it. Saved
	/// entries for slots the recipe no longer has are ignored; a recipe with no requirements is
	/// always ready.
	/// </summary>
	public bool HasAllCraftingMaterials()
	{
		if (recipe == null)
		{
			return false;
		}

		if (recipe.requiredItems == null)
		{
			return true;
		}

		foreach (CraftingRecipeItemSlot requiredItem in recipe.requiredItems)
		{
			CraftingRecipeItemSlotData slotData = itemSlotData.FirstOrDefault(x => x.recipeItemSlotId == requiredItem.recipeItemSlotId);
			if (slotData == null)
			{
				return false;
			}

			if (slotData.hasItemDataAttached)
			{
				if (slotData.currentAttachedItemData == null || !requiredItem.CanItemBePlacedOnSlot(slotData.currentAttachedItemData.itemStats))
				{
					return false;
				}
			}
			else if (slotData.hasJournalItemDataAttached)
			{
				if (slotData.currentAttachedJournalItemData == null || !requiredItem.CanClueBePlacedOnSlot(slotData.currentAttachedJournalItemData.clueStats))
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		return true;
	}
}
