using System.Linq;
using UnityStandIn;
using Xunit;

// Crafting at the safehouse: the crafting table lists the owned recipe, items and signs dropped on
// its ingredient slots, Craft consumes them and makes the item; which ingredient fits which slot.
public class CraftingTests : PlayTest
{
	static SafeHouseCraftingTable Table { get { return Singleton<SafeHouseController>.instance.craftingTable; } }

	static T Config<T>(string name) where T : UnityEngine.Object
	{
		return UnityEngine.Resources.LoadAll<T>("Config").First(x => x.name == name);
	}

	// A signs from a mission end up in storage as journal items.
	static JournalItemData Sign(string clue)
	{
		var sign = new JournalItemData { clueStats = Config<ClueStats>(clue), quantity = 1, itemLocation = PlayerInventoryItemLocation.Storage };
		Player.journalItems.Add(sign);
		return sign;
	}

	void OpenTable()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.safehouseLocationGo);
		Singleton<SafeHouseController>.instance.ShowCraftingTable(true);
		Engine.Run(0.2f);
		Assert.True(Table.IsShowing());
	}

	[Fact]
	public void CraftingConsumesTheIngredientsAndMakesTheItem()
	{
		OpenTable();
		// The investigator starts with the warding charm's recipe: any sign, a symbol sign, a medkit.
		var recipe = CharacterCreationConfigs.so.classes[0].startingCraftingRecipes[0];
		Assert.Equal(recipe.name, Table.recipeTitleText.text);
		var slots = Table.GetCurrentRecipeItemDataSlots();
		var blood = Sign("Clue_Blood1");
		var symbol = Sign("Clue_Symbol1");
		var medkit = Player.items.First(x => x.itemStats.itemType == ItemType.Medkit);

		slots[0].AddJournalItemData(blood);
		slots[1].AddJournalItemData(symbol);
		Assert.False(Table.craftButton.interactable);
		slots[2].AddItemData(medkit);
		Assert.True(Table.craftButton.interactable);
		Click(Table.craftButton);

		Assert.True(Data.HasItem(recipe.itemProduced));
		Assert.DoesNotContain(blood, Player.journalItems);
		Assert.DoesNotContain(symbol, Player.journalItems);
		Assert.DoesNotContain(medkit, Player.items);
		Assert.Null(Data.gameData.craftingData.GetCraftingRecipeData(recipe));
		Assert.False(Table.craftButton.interactable);
	}

	// Signs collected in a mission and the medkit, dragged from storage onto the warding charm's slots (the
	// medkit first moved there from the loadout): Craft uses them up and makes the charm.
	[Fact]
	public void SignsFromAMissionCraftTheWardingCharm()
	{
		// Which signs a mission holds is random; with this seed a symbol sign is among them.
		UnityEngine.Random.InitState(8);
		StartScoutingJob();
		CollectClues(3);
		Retreat();
		Click(Summary.continueButton);
		DriveTo(x => x.safehouseLocationGo);
		var safehouse = Singleton<SafeHouseController>.instance;
		var storage = safehouse.storageItemsWindow;
		Click(Hotspot(SafeHouseHotspotType.Storage));
		Click(safehouse.leftStorageTabButton);
		Click(storage.miscTabButton);
		Drag(safehouse.playerItemsWindow.GetAllItemDataSlots().First(x => x.hasItem && x.itemData.itemStats.itemType == ItemType.Medkit),
			storage.GetMiscItemDataSlots().First(x => !x.hasItem));
		Click(storage.exitButton);

		Click(Hotspot(SafeHouseHotspotType.CraftingTable));
		var slots = Table.GetCurrentRecipeItemDataSlots();
		Click(storage.clueTabButton);
		var used = new System.Collections.Generic.List<JournalItemData>();
		foreach (var slot in new[] { slots[1], slots[0] })
		{
			var sign = storage.GetComponentsInChildren<ItemDataUiSlot>().First(x => x.isClueSlot && x.hasItem && slot.craftingRecipeItemSlot.CanClueBePlacedOnSlot(x.journalItemData.clueStats));
			used.Add(sign.journalItemData);
			Drag(sign, slot);
		}
		Click(storage.miscTabButton);
		var medkit = storage.GetMiscItemDataSlots().First(x => x.hasItem && x.itemData.itemStats.itemType == ItemType.Medkit);
		var medkitData = medkit.itemData;
		Drag(medkit, slots[2]);
		Click(Table.craftButton);

		Assert.True(Data.HasItem(CharacterCreationConfigs.so.classes[0].startingCraftingRecipes[0].itemProduced));
		Assert.DoesNotContain(medkitData, Player.items);
		Assert.All(used, x => Assert.DoesNotContain(x, Player.journalItems));
	}

	static SafeHouseHotspot Hotspot(SafeHouseHotspotType type)
	{
		return UnityEngine.Object.FindObjectsOfType<SafeHouseHotspot>().First(x => x.hotspotType == type);
	}

	// A slot takes only what it asks for: a sign type, a sign family, an evidence kind, a listed item;
	// a sign never fills an item slot.
	[Theory]
	[InlineData("Recipe_WardingCharm", 0, "Evidence_Amulet", false)]
	[InlineData("Recipe_WardingCharm", 1, "Clue_Blood1", false)]
	[InlineData("Recipe_MagicalTalisman", 1, "Evidence_Amulet", true)]
	[InlineData("Recipe_WardingCharm", 2, "Medkit_Basic", true)]
	[InlineData("Recipe_WardingCharm", 2, "Clue_Blood1", false)]
	public void ASlotTakesOnlyWhatItAsksFor(string recipe, int slot, string ingredient, bool fits)
	{
		StartGame();
		var required = Config<CraftingRecipeStats>(recipe).requiredItems[slot];
		var clue = UnityEngine.Resources.LoadAll<ClueStats>("Config").FirstOrDefault(x => x.name == ingredient);
		var item = UnityEngine.Resources.LoadAll<ItemStats>("Config").FirstOrDefault(x => x.name == ingredient);

		Assert.Equal(fits, clue != null ? required.CanClueBePlacedOnSlot(clue) : required.CanItemBePlacedOnSlot(item));
	}

	// A recipe is ready only when each of its slots holds something that fits it.
	[Fact]
	public void ARecipeIsReadyOnlyWhenEverySlotHoldsWhatFits()
	{
		StartGame();
		NewGame();
		var recipe = Config<CraftingRecipeStats>("Recipe_WardingCharm");
		var medkit = Player.items.First(x => x.itemStats.itemType == ItemType.Medkit);
		var crafting = Data.gameData.craftingData;
		crafting.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[0], null, Sign("Clue_Blood1"));
		crafting.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[2], medkit, null);
		var data = crafting.GetCraftingRecipeData(recipe);

		crafting.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[1], null, Sign("Clue_Blood2"));
		Assert.False(data.HasAllCraftingMaterials());
		crafting.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[1], null, Sign("Clue_Symbol2"));
		Assert.True(data.HasAllCraftingMaterials());
		crafting.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[2], null, null);
		Assert.False(data.HasAllCraftingMaterials());
	}

	// What sits on a recipe's slots is saved with the game and is there again in the next run.
	[Fact]
	public void ARecipesSlotsAreThereAgainAfterARestart()
	{
		StartGame();
		NewGame();
		var recipe = Config<CraftingRecipeStats>("Recipe_WardingCharm");
		var medkit = Player.items.First(x => x.itemStats.itemType == ItemType.Medkit);
		Data.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[0], null, Sign("Clue_Blood1"));
		Data.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[1], null, Sign("Clue_Symbol1"));
		Data.UpdateCraftingRecipeProgress(recipe, recipe.requiredItems[2], medkit, null);

		Restart();
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);

		var progress = Data.gameData.craftingData.GetCraftingRecipeData(recipe);
		Assert.True(progress.HasAllCraftingMaterials());
		Assert.Same(Config<ClueStats>("Clue_Symbol1"), progress.itemSlotData.First(x => x.recipeItemSlotId == 1).currentAttachedJournalItemData.clueStats);
	}
}
