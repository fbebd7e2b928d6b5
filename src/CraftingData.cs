/*
 * Tracks a character's crafting state: owned recipes and, per recipe, the item and clue attached
 * to each ingredient slot. Runtime fields hold stats references, so SaveAllScriptableObjectIds
 * must run before serializing to copy them into id fields, and LoadAllScriptableObjectIds must run
 * after deserializing to resolve the ids and drop entries that no longer resolve. Progress entries
 * are found by IsEqualTo and slots by recipeItemSlotId. BoughtCraftingRecipe and
 * UpdateCraftingRecipeProgress add or overwrite them, and the reset methods remove or clear them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CraftingData
{
    /// <summary>
    /// Progress per recipe. UpdateCraftingRecipeProgress can add an entry for a recipe that is not
    /// owned, and ResetCraftingRecipeData removes entries without touching ownership.
    /// </summary>
    public List<CraftingRecipeData> craftingRecipesData;
    /// <summary>
    /// Owned recipe references. Only the id list below carries them through a save, so loading
    /// rebuilds this list from it.
    /// </summary>
    public List<CraftingRecipeStats> ownedCraftingRecipes;
    public List<string> ownedCraftingRecipeIds;

    public CraftingData()
    {
        craftingRecipesData = new List<CraftingRecipeData>();
        ownedCraftingRecipes = new List<CraftingRecipeStats>();
        ownedCraftingRecipeIds = new List<string>();
    }


    /// <summary>
    /// Each starting recipe goes through the purchase path, so it gets an owned entry and a
    /// progress entry with one empty slot.
    /// </summary>
    public void CreateStartingRecipes(CharacterCreationClassStats classStats)
    {
        foreach (var recipe in classStats.startingCraftingRecipes)
        {
            BoughtCraftingRecipe(recipe);
        }
    }


    #region Scriptable Object Saving and Loading
    public void SaveAllScriptableObjectIds()
    {
        craftingRecipesData.ForEach(recipeData =>
        {
            recipeData.recipeStatsId = recipeData.recipe.id;
            foreach (var slotData in recipeData.itemSlotData)
            {
                // Flags are checked before reading ids because every clearing path in this class
                // nulls the attached data together with its flag.
                if (slotData.hasItemDataAttached)
                {
                    slotData.currentAttachedItemData.itemStatsId = slotData.currentAttachedItemData.itemStats.id;
                }
                if (slotData.hasJournalItemDataAttached)
                {
                    slotData.currentAttachedJournalItemData.clueStatsId = slotData.currentAttachedJournalItemData.clueStats.id;
                }
            }
        });

        // Cleared first so the ids mirror ownedCraftingRecipes instead of accumulating across
        // saves.
        ownedCraftingRecipeIds.Clear();
        ownedCraftingRecipes.ForEach(recipe =>
        {
            ownedCraftingRecipeIds.Add(recipe.id);
        });
    }

    public void LoadAllScriptableObjectIds()
    {
        craftingRecipesData.ForEach(recipeData =>
        {
            // An unresolved recipe is left null here while its slots are still resolved; the
            // RemoveAll after the loop then drops the whole entry.
            recipeData.recipe = CraftingTableConfigs.so.recipes.FirstOrNull(x => x.id == recipeData.recipeStatsId);
            foreach (var slotData in recipeData.itemSlotData)
            {
                if (slotData.hasItemDataAttached)
                { 
                    // Item or clue stats that no longer exist become null here; the slot is kept,
                    // but that side is emptied and its flag cleared.
                    slotData.currentAttachedItemData.itemStats = ItemConfigs.so.allItemStats.FirstOrNull(x => x.id == slotData.currentAttachedItemData.itemStatsId);
                    if (slotData.currentAttachedItemData.itemStats == null)
                    {
                        slotData.hasItemDataAttached = false;
                        slotData.currentAttachedItemData = null;
                    }
                }
                if (slotData.hasJournalItemDataAttached)
                { 
                    slotData.currentAttachedJournalItemData.clueStats = ClueConfigs.so.allClueStats.FirstOrNull(x => x.id == slotData.currentAttachedJournalItemData.clueStatsId);
                    if (slotData.currentAttachedJournalItemData.clueStats == null)
                    {
                        slotData.hasJournalItemDataAttached = false;
                        slotData.currentAttachedJournalItemData = null;
                    }
                }
            }
        });

        // Later lookups call IsEqualTo on each entry's recipe and rely on none being null after
        // load.
        craftingRecipesData.RemoveAll(recipeData => recipeData.recipe == null);

        // Ids with no matching recipe are skipped but stay in ownedCraftingRecipeIds until the
        // next save rewrites that list.
        ownedCraftingRecipes.Clear();
        foreach (var recipeId in ownedCraftingRecipeIds)
        {
            CraftingRecipeStats recipe = CraftingTableConfigs.so.recipes.FirstOrNull(x => x.id == recipeId);
            if (recipe != null)
            { 
                ownedCraftingRecipes.Add(recipe);
            }
        }
    }

    #endregion


    /// <summary>
    /// Nothing checks for an existing entry, so buying an owned recipe again adds a second copy to
    /// both lists, and the IsEqualTo lookups then find only the first.
    /// </summary>
    public void BoughtCraftingRecipe(CraftingRecipeStats recipeStats)
    {
        ownedCraftingRecipes.Add(recipeStats);
        var newRecipeData = new CraftingRecipeData();
        newRecipeData.recipe = recipeStats;
        // recipeItemSlotId is left as constructed, so an update for a different slot id appends a
        // new slot instead of filling this one.
        var newItemSlotData = new CraftingRecipeItemSlotData();
        newRecipeData.itemSlotData.Add(newItemSlotData);
        craftingRecipesData.Add(newRecipeData);
    }

    /// <summary>
    /// Uses == rather than the IsEqualTo matching used for progress entries.
    /// </summary>
    public bool PlayerOwnsCraftingRecipe(CraftingRecipeStats recipeStats)
    {
        return ownedCraftingRecipes.Exists(x => x == recipeStats);
    }

    /// <summary>
    /// Each call replaces both sides of the slot and sets each flag from whether its argument is
    /// null. Passing an item with a null clue marks the item attached and clears any clue already
    /// there. A missing slot or recipe entry is created with the given slot id.
    /// </summary>
    public void UpdateCraftingRecipeProgress(CraftingRecipeStats recipe, CraftingRecipeItemSlot craftingRecipeItemSlot, ItemData itemData, JournalItemData journalItemData)
    {
        if (craftingRecipesData.Exists(x => x.recipe.IsEqualTo(recipe)))
        {
            CraftingRecipeData recipeData = craftingRecipesData.FirstOrNull(x => x.recipe.IsEqualTo(recipe));
            if (recipeData.itemSlotData.Exists(x => x.recipeItemSlotId == craftingRecipeItemSlot.recipeItemSlotId))
            {
                CraftingRecipeItemSlotData itemSlotData = recipeData.itemSlotData.FirstOrDefault(x => x.recipeItemSlotId == craftingRecipeItemSlot.recipeItemSlotId);
                itemSlotData.hasItemDataAttached = itemData != null;
                itemSlotData.currentAttachedItemData = itemData;
                itemSlotData.hasJournalItemDataAttached = journalItemData != null;
                itemSlotData.currentAttachedJournalItemData = journalItemData;
            }
            else
            {
                CraftingRecipeItemSlotData newItemSlotData = new CraftingRecipeItemSlotData();
                newItemSlotData.recipeItemSlotId = craftingRecipeItemSlot.recipeItemSlotId;
                newItemSlotData.hasItemDataAttached = itemData != null;
                newItemSlotData.currentAttachedItemData = itemData;
                newItemSlotData.hasJournalItemDataAttached = journalItemData != null;
                newItemSlotData.currentAttachedJournalItemData = journalItemData;
                recipeData.itemSlotData.Add(newItemSlotData);
            }
        }
        else
        {
            var newRecipeData = new CraftingRecipeData();
            newRecipeData.recipe = recipe;
            var newItemSlotData = new CraftingRecipeItemSlotData();
            newItemSlotData.recipeItemSlotId = craftingRecipeItemSlot.recipeItemSlotId;
            newItemSlotData.hasItemDataAttached = itemData != null;
            newItemSlotData.currentAttachedItemData = itemData;
            newItemSlotData.hasJournalItemDataAttached = journalItemData != null;
            newItemSlotData.currentAttachedJournalItemData = journalItemData;
            newRecipeData.itemSlotData.Add(newItemSlotData);
            craftingRecipesData.Add(newRecipeData);
        }
    }

    /// <summary>
    /// Returns the stored slot object, not a copy, so edits to it change saved state; null if the
    /// recipe entry or the slot is missing.
    /// </summary>
    public CraftingRecipeItemSlotData GetCraftingRecipeItemSlotData(CraftingRecipeStats recipe, CraftingRecipeItemSlot craftingRecipeItemSlot)
    {
        if (craftingRecipesData.Exists(x => x.recipe.IsEqualTo(recipe)))
        {
            CraftingRecipeData recipeData = craftingRecipesData.FirstOrDefault(x => x.recipe.IsEqualTo(recipe));
            if (recipeData.itemSlotData.Exists(x => x.recipeItemSlotId == craftingRecipeItemSlot.recipeItemSlotId))
            {
                return recipeData.itemSlotData.FirstOrDefault(x => x.recipeItemSlotId == craftingRecipeItemSlot.recipeItemSlotId);
            }
        }

        return null;
    }

    /// <summary>
    /// Ownership stays, and the next UpdateCraftingRecipeProgress for this recipe starts a fresh
    /// entry.
    /// </summary>
    public void ResetCraftingRecipeData(CraftingRecipeStats recipe)
    {
        craftingRecipesData.RemoveAll(x => x.recipe.IsEqualTo(recipe));
    }

    /// <summary>
    /// Slots keep their ids and only their attachments are cleared. recycledItemSlots is matched by
    /// reference, so it must hold the stored slot objects, such as those
    /// GetCraftingRecipeItemSlotData returns. An empty list clears every slot, and an unknown
    /// recipe is ignored.
    /// </summary>
    public void PartiallyResetCraftingRecipeData(CraftingRecipeStats recipe, List<CraftingRecipeItemSlotData> recycledItemSlots)
    {
        CraftingRecipeData recipeData = craftingRecipesData.FirstOrNull(x => x.recipe.IsEqualTo(recipe));
        if (recipeData != null)
        {
            foreach (var itemSlotData in recipeData.itemSlotData)
            {
                //Only reset item slot data of item slots that did not have their items recycled.
                if (!recycledItemSlots.Exists(x => x == itemSlotData))
                {
                    itemSlotData.hasItemDataAttached = false;
                    itemSlotData.currentAttachedItemData = null;
                    itemSlotData.hasJournalItemDataAttached = false;
                    itemSlotData.currentAttachedJournalItemData = null;
                }
            }
        }
    }

    /// <summary>
    /// Null when no entry matches by IsEqualTo.
    /// </summary>
    public CraftingRecipeData GetCraftingRecipeData(CraftingRecipeStats recipe)
    {
        if (craftingRecipesData.Exists(x => x.recipe.IsEqualTo(recipe)))
        {
            return craftingRecipesData.FirstOrDefault(x => x.recipe.IsEqualTo(recipe));
        }
        else
        {
            return null;
        }
    }
}
