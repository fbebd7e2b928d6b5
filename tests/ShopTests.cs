using System.Linq;
using NodeCanvas.Tasks.Actions;
using UnityEngine;
using UnityStandIn;
using Xunit;

// J6: the black market (overworld → hotspot → tab → item → Buy / Sell); J7: the blueprint shop the
// shady dealer's dialogue opens (buy a recipe); the store's sell prices.
public class ShopTests : PlayTest
{
	static BlackMarketController Market { get { return Singleton<BlackMarketController>.instance; } }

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

		Click(Object.FindObjectsOfType<BlackMarketHotspot>().First(x => x.hotspotType == BlackMarketHotspotType.Gear));
		var boots = BlackMarketStoreItemConfigs.so.allStoreItems.First(x => x.itemStats.itemType == ItemType.Boots);
		var shopTab = Market.hotspotData.First(x => x.hotspotType == BlackMarketHotspotType.Gear).tabsData.First(x => x.tab.IsShowing()).tab;
		int gold = Player.gold;

		Click(ItemIn(shopTab, boots.itemStats));
		Click(Market.itemStatsWindow.buyButton);
		Assert.Equal(gold - boots.cost, Player.gold);
		Assert.True(Data.HasItem(boots.itemStats));

		Click(ItemIn(Market.playerTab, boots.itemStats));
		Click(Market.itemStatsWindow.sellButton);
		Answer("Sell");
		Assert.Equal(gold - boots.cost + Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(boots.itemStats)), Player.gold);
		Assert.False(Data.HasItem(boots.itemStats));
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
}
