using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One required ingredient of a recipe. craftingRecipeRequiredItemType picks which of the
/// requirement fields below is read; the others are ignored. recipeItemSlotId must be unique
/// within its recipe, because saved progress finds its slot by it.
/// </summary>
[Serializable]
public class CraftingRecipeItemSlot
{
	public int recipeItemSlotId;
	public CraftingRecipeRequiredItemType craftingRecipeRequiredItemType;

	//Clue requirements
	public ClueType requiredClueType;
	public ClueFamilyType requiredClueFamilyType;
	public ClueEvidenceType requiredEvidenceType;
	public List<ClueStats> requiredClues;

	//Item requirements
	public ItemType requiredItemType;
	public GunType requiredGunType;
	public List<ItemStats> requiredItems;

	/// <summary>
	/// Clue slots take signs from the journal; every other slot takes an item.
	/// </summary>
	public bool IsClueSlot()
	{
		return craftingRecipeRequiredItemType == CraftingRecipeRequiredItemType.ClueType ||
			   craftingRecipeRequiredItemType == CraftingRecipeRequiredItemType.ClueFamilyType ||
			   craftingRecipeRequiredItemType == CraftingRecipeRequiredItemType.EvidenceFamilyType ||
			   craftingRecipeRequiredItemType == CraftingRecipeRequiredItemType.ListOfClues;
	}

	/// <summary>
	/// Item slots never take a clue. A family requirement only matches family signs, so evidence
	/// and item clues (whose family is left at its default) never pass it.
	/// </summary>
	public bool CanClueBePlacedOnSlot(ClueStats clueStats)
	{
		if (clueStats == null)
		{
			return false;
		}

		switch (craftingRecipeRequiredItemType)
		{
			case CraftingRecipeRequiredItemType.ClueType:
				return clueStats.ClueType == requiredClueType;
			case CraftingRecipeRequiredItemType.ClueFamilyType:
				return clueStats.ClueType != ClueType.Evidence && clueStats.ClueType != ClueType.Item && clueStats.FamilyType == requiredClueFamilyType;
			case CraftingRecipeRequiredItemType.EvidenceFamilyType:
				return clueStats.ClueType == ClueType.Evidence && clueStats.ClueEvidenceType == requiredEvidenceType;
			case CraftingRecipeRequiredItemType.ListOfClues:
				return requiredClues != null && requiredClues.Exists(x => x != null && x.IsEqualTo(clueStats));
		}

		return false;
	}

	/// <summary>
	/// Clue slots never take an item. A gun requirement matches sidearms too, as both carry a gun
	/// type.
	/// </summary>
	public bool CanItemBePlacedOnSlot(ItemStats itemStats)
	{
		if (itemStats == null)
		{
			return false;
		}

		switch (craftingRecipeRequiredItemType)
		{
			case CraftingRecipeRequiredItemType.ItemType:
				return itemStats.itemType == requiredItemType;
			case CraftingRecipeRequiredItemType.ListOfItems:
				return requiredItems != null && requiredItems.Exists(x => x != null && x.IsEqualTo(itemStats));
			case CraftingRecipeRequiredItemType.GunType:
				GunStats gunStats = itemStats as GunStats;
				return gunStats != null && gunStats.gunType == requiredGunType;
		}

		return false;
	}

	/// <summary>
	/// The journal slot background a clue slot shows while empty. Family signs use the plain Clue
	/// background; a list uses the type of its first clue.
	/// </summary>
	public ClueType GetSlotClueType()
	{
		switch (craftingRecipeRequiredItemType)
		{
			case CraftingRecipeRequiredItemType.ClueType:
				return requiredClueType;
			case CraftingRecipeRequiredItemType.EvidenceFamilyType:
				return ClueType.Evidence;
			case CraftingRecipeRequiredItemType.ListOfClues:
				if (requiredClues != null && requiredClues.Count > 0 && requiredClues[0] != null)
				{
					return requiredClues[0].ClueType;
				}
				break;
		}

		return ClueType.Clue;
	}

	/// <summary>
	/// What the slot asks for, as shown under the ingredient, e.g. "Blood sign" or "Shotgun".
	/// </summary>
	public string GetRequirementName()
	{
		switch (craftingRecipeRequiredItemType)
		{
			case CraftingRecipeRequiredItemType.ClueType:
				return string.Format("Any {0}", requiredClueType);
			case CraftingRecipeRequiredItemType.ClueFamilyType:
				return string.Format("{0} sign", requiredClueFamilyType);
			case CraftingRecipeRequiredItemType.EvidenceFamilyType:
				return string.Format("{0} evidence", requiredEvidenceType);
			case CraftingRecipeRequiredItemType.ListOfClues:
				return requiredClues != null && requiredClues.Count > 0 && requiredClues[0] != null ? requiredClues[0].Name : string.Empty;
			case CraftingRecipeRequiredItemType.ItemType:
				return string.Format("Any {0}", requiredItemType);
			case CraftingRecipeRequiredItemType.ListOfItems:
				return requiredItems != null && requiredItems.Count > 0 && requiredItems[0] != null ? requiredItems[0].myName : string.Empty;
			case CraftingRecipeRequiredItemType.GunType:
				return string.Format("{0}", requiredGunType);
		}

		return string.Empty;
	}
}
