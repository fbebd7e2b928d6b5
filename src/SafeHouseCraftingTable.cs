/*
 * Crafting table panel. On Show it rebuilds the recipe list from the configured shop recipes,
 * skipping recipes with no required items, and selects the first one the player owns, or hides the
 * stats window if none is owned. Selecting a recipe rebuilds one ingredient slot per required item
 * and sets the craft button's label and whether it can be clicked. Crafting goes through
 * GameDataController, then the same recipe is selected again and the storage window is refreshed
 * so the counts stay current.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class SafeHouseCraftingTable : MonoBehaviour
{
    public Button craftButton;
    public GameObject recipeStatsWindow;
    public Text recipeTitleText;
    public Text recipeDescriptionText;
    public Image recipeIconImage;
    public ScrollRect recipesScrollRect;
    public CraftingTableIngredientUiSlot ingredientSlotPrefab;
    public CraftingRecipeUiSlot craftingRecipeUiSlotPrefab;
    public MyAudioEventData craftItemAudio;

    private CraftingRecipeStats currentRecipe;
    /// <summary>
    /// Clones made for the selected recipe; destroyed and rebuilt each time a recipe is selected.
    /// </summary>
    private List<CraftingTableIngredientUiSlot> recipeIngredientSlots = new List<CraftingTableIngredientUiSlot>();
    /// <summary>
    /// Clones for the recipe list; destroyed and rebuilt on every Show(true).
    /// </summary>
    private List<CraftingRecipeUiSlot> craftingRecipeUiSlots = new List<CraftingRecipeUiSlot>();

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void Show(bool state)
    {
        if (state)
        {
            // Scrolls the list back to the top each time the table opens.
            recipesScrollRect.verticalNormalizedPosition = 1f;
            // Population must come first, because selection searches the freshly built slots.
            PopuplateRecipes();
            SelectFirstRecipe();
        }
        gameObject.SetActive(state);
    }

    /// <summary>
    /// Returns each ingredient slot's current item slot in the order of the recipe's required
    /// items.
    /// </summary>
    public List<ItemDataUiSlot> GetCurrentRecipeItemDataSlots()
    {
        var itemDataUiSlots = new List<ItemDataUiSlot>();
        foreach (CraftingTableIngredientUiSlot item in recipeIngredientSlots)
        {
            itemDataUiSlots.Add(item.currentItemDataSlot);
        }
        return itemDataUiSlots;
    }

    public void UpdateCraftingButtonState()
    {
        // Null when there is no crafting data for the recipe, including before any recipe is
        // selected; the button then reads CRAFT and cannot be clicked.
        CraftingRecipeData craftingRecipeData = Singleton<GameDataController>.instance.gameData.craftingData.GetCraftingRecipeData(currentRecipe);
        if(craftingRecipeData != null)
        {
            // True only when the recipe names a skill that is still locked; the button is then
            // disabled whatever the materials, and its label shows that skill's name in red.
            bool requiresSkillNotUnlocked = craftingRecipeData.recipe.requiredSkill != null && !Singleton<GameDataController>.instance.IsSkillUnlocked(craftingRecipeData.recipe.requiredSkill);
            craftButton.interactable = !requiresSkillNotUnlocked && craftingRecipeData.HasAllCraftingMaterials();
            craftButton.GetComponent<Text>().text = (!requiresSkillNotUnlocked ? "CRAFT" : string.Format("Skill Requirement: {0}", craftingRecipeData.recipe.requiredSkill.name));
            craftButton.GetComponent<Text>().color = (!requiresSkillNotUnlocked ? Color.white : Color.red);
        }
        else
        {
            craftButton.GetComponent<Text>().text = "CRAFT";
            craftButton.interactable = false;
        }
    }

    private void PopuplateRecipes()
    {
        // Clears the old clones so opening the table again does not duplicate entries.
        craftingRecipeUiSlots.ForEach(x => Destroy(x.gameObject));
        craftingRecipeUiSlots.Clear();
        foreach (var recipe in CraftingTableConfigs.so.shopRecipes)
        {
            if(recipe.requiredItems.Count > 0)
            {
                // The prefab sits in the list itself as a template; clones go under the same
                // parent and are switched on, since the template may be inactive.
                var craftingRecipeUiSlot = Instantiate(craftingRecipeUiSlotPrefab, craftingRecipeUiSlotPrefab.transform.parent) as CraftingRecipeUiSlot;
                craftingRecipeUiSlot.gameObject.SetActive(true);
                craftingRecipeUiSlot.Setup(recipe);
                craftingRecipeUiSlot.onClicked += OnRecipeSlotClicked;
                craftingRecipeUiSlots.Add(craftingRecipeUiSlot);
            }
        }
    }

    private void SelectFirstRecipe()
    {
        // Picks the first owned recipe in config order, not the first slot in the list.
        if(craftingRecipeUiSlots.Exists(x => Singleton<GameDataController>.instance.gameData.craftingData.PlayerOwnsCraftingRecipe(x.craftingRecipe)))
        {
            OnRecipeSlotClicked(craftingRecipeUiSlots.First(x =>Singleton<GameDataController>.instance.gameData.craftingData.PlayerOwnsCraftingRecipe(x.craftingRecipe)).craftingRecipe);
        }
        else
        {
            ShowSchematicStats(false);
        }
    }

    private void ShowSchematicStats(bool state)
    {
        recipeStatsWindow.SetActive(state);
    }

    private void OnRecipeSlotClicked(CraftingRecipeStats recipe)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);
        ShowSchematicStats(true);
        currentRecipe = recipe;
        // Removes the previous recipe's ingredient slots before building the new ones.
        recipeIngredientSlots.ForEach(x => Destroy(x.gameObject));
        recipeIngredientSlots.Clear();
        recipeTitleText.text = recipe.name;
        recipeDescriptionText.text = recipe.description;
        recipeIconImage.sprite = recipe.icon;
        recipeIconImage.SetNativeSize();
        foreach (CraftingRecipeItemSlot item in recipe.requiredItems)
        {
            var ingredientSlot = Instantiate(ingredientSlotPrefab, ingredientSlotPrefab.transform.parent) as CraftingTableIngredientUiSlot;
            ingredientSlot.gameObject.SetActive(true);
            ingredientSlot.Setup(recipe, item);
            recipeIngredientSlots.Add(ingredientSlot);
        }
        UpdateCraftingButtonState();
        // Clearing first keeps one handler, so a click crafts once no matter how often recipes
        // were selected.
        craftButton.onClick.RemoveAllListeners();
        craftButton.onClick.AddListener(OnCraftButtonClicked);
    }

    private void OnCraftButtonClicked()
    {
        Singleton<GameDataController>.instance.CraftedItem(currentRecipe);
        // Selecting the same recipe again rebuilds its ingredient slots and recomputes the button
        // after the materials were used; this also plays the click sound.
        OnRecipeSlotClicked(currentRecipe);
        // The storage window is refreshed through the SafeHouseController singleton so crafted and
        // consumed items show up there.
        Singleton<SafeHouseController>.instance.storageItemsWindow.RefreshItems();
        if (craftItemAudio) { MyEventController.PlayAudioEvent(craftItemAudio); }
    }
}
