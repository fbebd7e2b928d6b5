using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every crafting recipe, loaded from Config/Crafting, and the ones the blueprint shop and the
/// crafting table list, in shop order. Saved recipe ids are resolved against recipes, so a recipe
/// that is not for sale (the default journal entries) still loads.
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "Crafting/Crafting Table Config")]
public class CraftingTableConfigs : ScriptableObject
{
	public static CraftingTableConfigs so { get; private set; }
	public List<CraftingRecipeStats> shopRecipes;
	public List<CraftingRecipeStats> recipes { get; private set; }

	/// <summary>
	/// Sets the static so from the resource asset, as the other configs do. A blank or duplicate
	/// recipe id stops startup with an exception.
	/// </summary>
	public void Init()
	{
		so = Resources.Load<CraftingTableConfigs>("Config/Crafting/CraftingTableConfig");
		recipes = Resources.LoadAll<CraftingRecipeStats>("Config/Crafting").ToList();

		foreach (CraftingRecipeStats recipe in recipes)
		{
			if (recipe.id == null || recipe.id.Length == 0)
			{
				throw new UnityException("Found Crafting Recipe Stat SO with blank id: " + recipe.name);
			}

			// The inner loop also counts the recipe itself, so an id is allowed exactly once.
			int count = 0;
			foreach (CraftingRecipeStats recipeToCheck in recipes)
			{
				if (recipe.id == recipeToCheck.id)
				{
					count++;
					if (count > 1)
					{
						throw new UnityException("You have a duplicate Crafting Recipe Stat SO id: " + recipe.name + " = " + recipeToCheck.name);
					}
				}
			}
		}
	}
}
