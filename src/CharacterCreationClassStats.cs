/*
 * Class definitions for character creation. Each class has a name, a multi-line description and
 * the items, crafting recipes and skills it starts with.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterCreationStartingItem
{
    public ItemStats itemStats;
    /// <summary>
    /// Number of copies of itemStats the class starts with.
    /// </summary>
    public int quantity;
}

[Serializable]
[CreateAssetMenu(menuName = "Character Creation/Class")]
public class CharacterCreationClassStats : ScriptableObject
{
    public string className;
    [Multiline()] public string classDescription;
    public List<CharacterCreationStartingItem> startingItems;
    public List<CraftingRecipeStats> startingCraftingRecipes;
    public List<SkillUpgradeStats> startingSkills;
}
