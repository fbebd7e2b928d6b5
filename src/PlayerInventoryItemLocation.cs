/*
 * Five item locations, Inventory at zero, with Any at three and CraftingRecipe at four.
 */
using System;

[Serializable]
public enum PlayerInventoryItemLocation
{
    Inventory,
    Trunk,
    Storage,
    Any,
    CraftingRecipe
}
