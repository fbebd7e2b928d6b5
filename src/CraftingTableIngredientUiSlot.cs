using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ingredient row of a recipe: an item slot and an optional child "Name" Text saying what the
/// slot takes. The crafting table and the blueprint shop both clone it from an inactive template.
/// Only a slot whose ItemDataUiSlot sits at the CraftingRecipe location (the crafting table's)
/// restores and records the player's progress; elsewhere it only shows the requirement.
/// </summary>
public class CraftingTableIngredientUiSlot : MonoBehaviour
{
	public ItemDataUiSlot currentItemDataSlot { get; private set; }

	/// <summary>
	/// Call once per clone. The clue background is set before Init, so an emptied clue slot goes
	/// back to the clue background rather than the plain one.
	/// </summary>
	public void Setup(CraftingRecipeStats recipe, CraftingRecipeItemSlot recipeItemSlot)
	{
		currentItemDataSlot = GetComponentInChildren<ItemDataUiSlot>(true);

		Transform nameTransform = transform.Find("Name");
		if (nameTransform != null)
		{
			nameTransform.GetComponent<Text>().text = recipeItemSlot.GetRequirementName();
		}

		if (recipeItemSlot.IsClueSlot())
		{
			currentItemDataSlot.SetIsClueSlot();
			currentItemDataSlot.SetClueSlotBgImageTypeForCraftingRecipes(recipeItemSlot.GetSlotClueType());
		}

		currentItemDataSlot.Init();

		if (currentItemDataSlot.itemLocation == PlayerInventoryItemLocation.CraftingRecipe)
		{
			currentItemDataSlot.SetupCraftingSlot(recipe, recipeItemSlot);
		}
	}
}
