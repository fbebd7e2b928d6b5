/*
 * Says whether a recipe's required item is matched by a type, a family or an explicit list.
 */
using System;
using UnityEngine;

[Serializable]
public enum CraftingRecipeRequiredItemType
{
    ClueType,
    ClueFamilyType,
    EvidenceFamilyType,
    ListOfClues,
    ItemType,
    ListOfItems,
    GunType
}
