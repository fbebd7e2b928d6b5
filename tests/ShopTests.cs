using System.Linq;
using NodeCanvas.Tasks.Actions;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The black market (overworld → hotspot → tab → item → Buy / Sell); the blueprint shop the
// shady dealer's dialogue opens (buy a recipe); the store's sell prices.
public class ShopTests : PlayTest
{
	static BlackMarketController Market { get { return Singleton<BlackMarketController>.instance; } }

	// Clicks the store row of that item: its hotspot, then its tab.
	static void ClickStoreRow(ItemStats stats)
	{
		var hotspot = Market.hotspotData.First(h => h.tabsData.Any(t => t.tab.itemTypes.Contains(stats.itemType)));
		Click(Object.FindObjectsOfType<BlackMarketHotspot>().First(x => x.hotspotType == hotspot.hotspotType));
		var tab = hotspot.tabsData.First(t => t.tab.itemTypes.Contains(stats.itemType));
		if (!tab.tab.IsShowing())
			Click(tab.tabTitle);
		Click(ItemIn(tab.tab, stats));
	}

	static BlackMarketItem ItemIn(Component tab, ItemStats stats)
	{
		var item = tab.GetComponentsInChildren<BlackMarketItem>().FirstOrDefault(x => x.storeItemData != null && x.storeItemData.itemStats == stats);
		Assert.True(item != null, "no row for " + stats.name);
		return item;
	}

	[Fact]
	public void BuyingTakesTheCostAndSellingGivesTheSellPrice()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.blackMarketLocationGo);
		Assert.Equal(MainMenuLocationType.BlackMarket, Menu.currentMainMenuLocation);

		var boots = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.itemType == ItemType.Boots);
		int gold = Player.gold;

		ClickStoreRow(boots.itemStats);
		Click(Market.itemStatsWindow.buyButton);
		Assert.Equal(gold - boots.cost, Player.gold);
		Assert.True(Data.HasItem(boots.itemStats));

		Click(ItemIn(Market.playerTab, boots.itemStats));
		Click(Market.itemStatsWindow.sellButton);
		Answer("Sell");
		Assert.Equal(gold - boots.cost + Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(boots.itemStats)), Player.gold);
		Assert.False(Data.HasItem(boots.itemStats));
	}

	// Leaving with a tab open and coming back: only the clicked hotspot's tab titles show, its rows are
	// listed and a purchase goes through.
	[Fact]
	public void ASecondVisitAfterLeavingWithATabOpenBuysAgain()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.blackMarketLocationGo);
		var boots = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.itemType == ItemType.Boots);
		ClickStoreRow(boots.itemStats);
		Click(Market.itemStatsWindow.buyButton);
		Click(Market.backButton);
		Engine.Run(Singleton<JobSelectionController>.instance.delayBetweenLocations + 1f);
		DriveTo(x => x.blackMarketLocationGo);
		// Another hotspot's row: a second torch (skipping the tutorials hands over the scouting unlock, so that is owned).
		var torch = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.itemType == ItemType.Torch);
		int torches = Player.items.Count(x => x.itemStats == torch.itemStats);
		int gold = Player.gold;

		ClickStoreRow(torch.itemStats);
		var titles = Market.tabTitlePrefab.transform.parent.Cast<Transform>().Where(x => x.gameObject.activeSelf && x.name == Market.tabTitlePrefab.name + "(Clone)");
		Assert.Equal(Market.hotspotData.First(h => h.tabsData.Any(t => t.tab.itemTypes.Contains(ItemType.Torch))).tabsData.Select(t => t.name),
			titles.Select(x => x.Find("Name").GetComponent<UnityEngine.UI.Text>().text));
		Click(Market.itemStatsWindow.buyButton);
		Assert.Equal(gold - torch.cost, Player.gold);
		Assert.Equal(torches + 1, Player.items.Count(x => x.itemStats == torch.itemStats));
	}

	// The store offers no Buy for what the player can't have yet: the level first, then the cash, and
	// a second medkit or unlock.
	[Theory]
	[InlineData("Gun_Smg", "LEVEL 3 REQUIRED")]
	[InlineData("Gun_Shotgun", "NOT ENOUGH CASH")]
	[InlineData("Medkit_Basic", "ALREADY BOUGHT")]
	public void WhatCannotBeBoughtHasNoBuyButton(string item, string why)
	{
		StartGame();
		NewGame();
		DriveTo(x => x.blackMarketLocationGo);
		int gold = Player.gold;

		ClickStoreRow(ItemConfigs.so.allItemStats.First(x => x.name == item));

		Assert.False(Market.itemStatsWindow.buyButton.gameObject.activeSelf);
		Assert.Equal(why, Market.itemStatsWindow.cantBuyText.text);
		Assert.Equal(gold, Player.gold);
	}

	[Fact]
	public void BuyingARecipeTakesItsPriceAndOwnsIt()
	{
		StartGame();
		NewGame();
		DriveTo(x => x.barLocationGo);
		new DialogueShowBlueprintShop().ExecuteAction(Singleton<BarController>.instance, null);
		var shop = Singleton<BarController>.instance.blueprintShopController;
		Assert.True(shop.IsShowing());
		var recipe = CraftingTableConfigs.so.shopRecipes.First(x => x.id == "recipe_journal_ghoul");
		int gold = Player.gold;

		Click(shop.GetComponentsInChildren<BlueprintShopBlueprintItem>().First(x => x.craftingRecipeStats == recipe));
		Click(shop.blueprintStatsWindow.buySchematicButton);

		Assert.Equal(gold - recipe.price, Player.gold);
		Assert.True(Data.gameData.craftingData.PlayerOwnsCraftingRecipe(recipe));
		// A journal page recipe gives its page at once.
		Assert.True(Data.HasFakeItem(((FakeItemStats)recipe.itemProduced).fakeItemType));
	}

	// A sign collected in a mission is listed at the shady dealer's and sells for the price shown.
	[Fact]
	public void ASignFromAMissionSellsForItsPrice()
	{
		StartScoutingJob();
		CollectClues(1);
		Retreat();
		Click(Summary.continueButton);
		DriveTo(x => x.barLocationGo);
		new DialogueShowBlueprintShop().ExecuteAction(Singleton<BarController>.instance, null);
		var shop = Singleton<BarController>.instance.blueprintShopController;
		var sign = Player.journalItems.Last();
		int gold = Player.gold;

		Click(shop.GetComponentsInChildren<BlueprintShopPlayerClueItem>().Single(x => x.journalItemData == sign));
		int price = int.Parse(shop.clueStatsWindow.sellPriceText.text.TrimStart('$'));
		Click(shop.clueStatsWindow.sellButton);

		Assert.True(price > 0);
		Assert.Equal(gold + price, Player.gold);
		Assert.DoesNotContain(sign, Player.journalItems);
		Assert.Empty(shop.GetComponentsInChildren<BlueprintShopPlayerClueItem>());
	}

	// Selling one of a stack or the whole stack, at the store's price: a gun at cost × the sell
	// multiplier, ammo per bullet from its box price, an artifact at its set price; floored.
	[Theory]
	[InlineData("Gun_Pistol", false, 100)]
	[InlineData("Bullet_PistolCopper", false, 0)]
	[InlineData("Bullet_PistolCopper", true, 30)]
	[InlineData("Artifact_MagicalTalisman", false, 250)]
	public void TheSellPriceFollowsTheStore(string item, bool sellAll, int price)
	{
		StartGame();
		NewGame();
		var stats = ItemConfigs.so.allItemStats.First(x => x.name == item);
		if (!Data.HasItem(stats))
			Data.BoughtItem(new StoreItemData { itemStats = stats, quantity = 1 });
		var owned = Player.items.First(x => x.itemStats == stats);
		int quantity = owned.quantity;
		int gold = Player.gold;

		var sold = new StoreItemData { itemStats = stats, quantity = quantity };
		sold.SetItemDataUid(owned.uid);
		Data.SoldItem(sold, sellAll);

		Assert.Equal(gold + price, Player.gold);
		Assert.Equal(sellAll || quantity == 1 ? 0 : quantity - 1, Player.items.Where(x => x.itemStats == stats).Sum(x => x.quantity));
	}

	// Bought ammo fills the stack the player has up to its limit, then starts a new stack.
	[Fact]
	public void AmmoFillsItsStackThenStartsANewOne()
	{
		StartGame();
		NewGame();
		var box = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.name == "Bullet_PistolCopper");
		var limit = BlackMarketStoreItemConfigs.so.gunAmmo.First(x => x.bulletItemType == box.itemStats.itemType).stackLimit;
		int held = Player.items.Where(x => x.itemStats == box.itemStats).Sum(x => x.quantity);
		Data.AddGoldToPlayer(10000);

		int boxes = (limit - held) / box.quantity + 1;
		for (int i = 0; i < boxes; i++)
			Data.BoughtItem(box);

		var stacks = Player.items.Where(x => x.itemStats == box.itemStats).Select(x => x.quantity).ToList();
		Assert.Equal(new[] { limit, held + boxes * box.quantity - limit }, stacks);
	}

	// Selling the gun the player carries moves its ammo out of the inventory's gun slots.
	[Fact]
	public void SellingTheCarriedSidearmMovesItsAmmoOut()
	{
		StartGame();
		NewGame();
		var pistol = Player.items.First(x => x.itemStats.name == "Gun_Pistol");
		var rounds = Player.items.First(x => x.itemStats.name == "Bullet_PistolCopper");
		Assert.Equal(PlayerInventoryItemLocation.Inventory, pistol.itemLocation);
		Assert.Equal(PlayerInventoryItemLocation.Inventory, rounds.itemLocation);

		var sold = new StoreItemData { itemStats = pistol.itemStats, quantity = 1 };
		sold.SetItemDataUid(pistol.uid);
		Data.SoldItem(sold);

		Assert.DoesNotContain(pistol, Player.items);
		Assert.NotEqual(PlayerInventoryItemLocation.Inventory, rounds.itemLocation);
	}
}
