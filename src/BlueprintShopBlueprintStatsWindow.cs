/*
 * Shows the details of one crafting recipe in the shop and lets the player buy it. Show activates
 * the object and rebuilds the panel from the recipe: the skill requirement, name, icon and price,
 * a stats window for the produced item, and a fresh set of ingredient slots. The buy button is
 * rewired on every populate. A chain of checks either disables it with a reason label, or enables
 * it and hooks OnBuySchematicClicked. A purchase is recorded through GameDataController, the panel
 * is rebuilt for the same recipe from the updated data, and then OnBoughtRecipe is raised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintShopBlueprintStatsWindow : MonoBehaviour
{
	public delegate void OnBoughtRecipeEvent();
	/// <summary>
	/// Starts as an empty delegate, so the call in OnBuySchematicClicked works even with no
	/// subscribers.
	/// </summary>
	public OnBoughtRecipeEvent OnBoughtRecipe = delegate { };
	public Button buySchematicButton;
	public Text skillRequirementText;
	public Text blueprintNameText;
	public Text blueprintDescriptionText;
	public Image blueprintIconImage;
	public Text blueprintPriceText;
	public Text craftingMaterialsTitle;
	public GameObject requiredItemsContainerGo;
	public CraftingTableIngredientUiSlot ingredientSlotPrefab;
	public MyAudioEventData boughtSchematicAudio;
	public BlackMarketItemStatsWindow blackMarketItemStatsWindow;

	/// <summary>
	/// Slots created by Popuplate and owned by this window; they are destroyed at the start of the
	/// next populate.
	/// </summary>
	private List<CraftingTableIngredientUiSlot> recipeIngredientSlots = new List<CraftingTableIngredientUiSlot>();
	/// <summary>
	/// The recipe shown last. The buy listener takes no arguments, so the handler reads the recipe
	/// from here.
	/// </summary>
	private CraftingRecipeStats currentRecipeStats;

	public void Show(CraftingRecipeStats craftingRecipeStats)
	{
		gameObject.SetActive(true);
		Popuplate(craftingRecipeStats);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Popuplate(CraftingRecipeStats craftingRecipeStats)
	{
		currentRecipeStats = craftingRecipeStats;

		// Destroys the previous recipe's slots before new ones are made; without this, slots from
		// earlier recipes would pile up in the container.
		recipeIngredientSlots.ForEach(x => Destroy(x.gameObject));
		recipeIngredientSlots.Clear();

		// The requirement appears only when the recipe names a skill that is still locked. A null
		// skill or an unlocked one hides the text.
		bool showSkillRequirement = craftingRecipeStats.requiredSkill != null && !Singleton<GameDataController>.instance.IsSkillUnlocked(craftingRecipeStats.requiredSkill);
		skillRequirementText.gameObject.SetActive(showSkillRequirement);
		if (showSkillRequirement)
		{
			skillRequirementText.text = string.Format("Skill Requirement: {0}", craftingRecipeStats.requiredSkill.name);
		}

		blueprintNameText.text = craftingRecipeStats.name;
		blueprintDescriptionText.text = craftingRecipeStats.description;
		blueprintIconImage.sprite = craftingRecipeStats.itemProduced.icon;
		blueprintIconImage.SetNativeSize();

		blueprintPriceText.text = string.Format("COST: ${0}", craftingRecipeStats.price);
		blackMarketItemStatsWindow.PopulateForArtifactShop(craftingRecipeStats.itemProduced);

		// Moves the ingredient container to the end of its parent's child order, so it follows its
		// siblings.
		requiredItemsContainerGo.transform.SetAsLastSibling();

		// With zero required items, the materials title is hidden and the loop below adds no
		// slots.
		craftingMaterialsTitle.gameObject.SetActive(craftingRecipeStats.requiredItems.Count > 0);

		foreach (var requiredItem in craftingRecipeStats.requiredItems)
		{
			// Clones are parented next to the template and activated explicitly, so the template
			// itself can stay inactive.
			var recipeItemSlot = Instantiate(ingredientSlotPrefab, ingredientSlotPrefab.transform.parent);
			recipeItemSlot.gameObject.SetActive(true);
			recipeItemSlot.Setup(craftingRecipeStats, requiredItem);
			recipeIngredientSlots.Add(recipeItemSlot);
		}

		// Clearing first stops handlers from stacking over repeated populates. Only the
		// purchasable branch adds one back, so a disabled button has no listener.
		buySchematicButton.onClick.RemoveAllListeners();

		// The order of these checks sets which label wins. For example, a recipe that is already
		// owned while the player is short of cash shows ALREADY PURCHASED, and out of stock
		// outranks everything.
		if (craftingRecipeStats.lockedByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(craftingRecipeStats.lockedByFakeItem.fakeItemType))
		{
			buySchematicButton.interactable = false;
			buySchematicButton.GetComponent<Text>().text = "OUT OF STOCK";
		}
		else if (Singleton<GameDataController>.instance.gameData.craftingData.PlayerOwnsCraftingRecipe(craftingRecipeStats))
		{
			buySchematicButton.interactable = false;
			buySchematicButton.GetComponent<Text>().text = "ALREADY PURCHASED";
		}
		else if (Singleton<GameDataController>.instance.gameData.playerData.level < craftingRecipeStats.requiredLevel)
		{
			buySchematicButton.interactable = false;
			buySchematicButton.GetComponent<Text>().text = string.Format("REQUIRES LEVEL {0}", craftingRecipeStats.requiredLevel);
		}
		else if (Singleton<GameDataController>.instance.gameData.playerData.gold < craftingRecipeStats.price)
		{
			buySchematicButton.interactable = false;
			buySchematicButton.GetComponent<Text>().text = "NOT ENOUGH CASH";
		}
		else
		{
			buySchematicButton.interactable = true;

			// The cast relies on the itemType test before it; && skips the cast for other item
			// types.
			if (craftingRecipeStats.itemProduced.itemType == ItemType.FakeItem && ((FakeItemStats) craftingRecipeStats.itemProduced).IsJournalPage())
			{
				buySchematicButton.GetComponent<Text>().text = "BUY JOURNAL PAGE";
			}
			else
			{
				buySchematicButton.GetComponent<Text>().text = "BUY SCHEMATIC";
			}

			buySchematicButton.onClick.AddListener(OnBuySchematicClicked);
		}
	}

	private void OnBuySchematicClicked()
	{
		if (boughtSchematicAudio)
		{
			MyEventController.PlayAudioEvent(boughtSchematicAudio);
		}

		// The purchase is recorded first, so that Show, which reruns Popuplate, computes the
		// button state from the updated data. Listeners are notified after that.
		Singleton<GameDataController>.instance.BoughtCraftingRecipe(currentRecipeStats);
		Show(currentRecipeStats);
		OnBoughtRecipe();
	}
}
