/*
 * Defines serializable store entry data and a ScriptableObject holding the black market's
 * per-category item lists. Init flattens those lists into allStoreItems, expands each gunAmmo
 * entry into one StoreItemData per matching BulletStats loaded from Resources, and then sets the
 * static so reference by loading the config asset from Resources. Price lookups search
 * allStoreItems, or artifacts for artifact items, since artifacts are not added to allStoreItems.
 * allStoreItems stays null until Init has run, so the lookups depend on it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class StoreItemData {
	public ItemStats itemStats;
	public int cost;
	
	/// <summary>
	/// When above zero it replaces cost times the sell multiplier in GetSellPriceOfItem.
	/// </summary>
	public float sellPrice;

	/// <summary>
	/// seenByFakeItem hides the entry in BlackMarketTab until the player owns that fake item;
	/// lockedByFakeItem shows it locked, without a price.
	/// </summary>
	public FakeItemStats seenByFakeItem;
	public FakeItemStats lockedByFakeItem;

	public int quantity;
	public int stackLimit;
	/// <summary>
	/// Defaults to 1; bullet entries built in Init use 0.
	/// </summary>
	public int requiredLevel = 1;
	
	[HideInInspector]
	public string itemDataUid {
		get;
		private set;
	}

	[HideInInspector]
	public PlayerInventoryItemLocation itemLocation;

	public void SetItemDataUid(string uid) {
		itemDataUid = uid;
	}
}

[System.Serializable]
public class StoreItemDataSeenContainer {
	public ItemStats itemStats;
	public bool hasSeen;
	public string itemStatsId;

	public void SetItemStatsId(string id) {
		itemStatsId = id;
	}
}

[System.Serializable]
public class StoreItemBulletData {
	public ItemType bulletItemType;
	public int copperBulletCost;
	public int specialBulletCost;
	public int quantity;
	public int stackLimit;

	public FakeItemStats lockedByFakeItem;
}

[System.Serializable]
[CreateAssetMenu(menuName = "Black Market/Item Configs")]
public class BlackMarketStoreItemConfigs : ScriptableObject {
	[Header("Guns")]
	public List<StoreItemData> randomGuns;
	public List<StoreItemData> revolvers;
	public List<StoreItemData> pistols;
	public List<StoreItemData> smgs;
	public List<StoreItemData> shotguns;
	public List<StoreItemData> carbines;
	public List<StoreItemData> combatShotguns;
	public List<StoreItemData> miniguns;
	public List<StoreItemData> highCaliberRifles;
	public List<StoreItemData> exoticGuns;
	public List<StoreItemData> gunAttachments;
	public List<StoreItemBulletData> gunAmmo;

	[Header("Gear")]
	public List<StoreItemData> headgear;
	public List<StoreItemData> armor;
	public List<StoreItemData> boots;
	public List<StoreItemData> gearAttachments;

	[Header("Tools")]
	public List<StoreItemData> gadgets;
	public List<StoreItemData> traps;
	public List<StoreItemData> medical;
	public List<StoreItemData> extraGear;

	public List<StoreItemData> fakeItems;
	public List<StoreItemData> artifacts;

	// all the store item datas combined for convenience for searching functions
	public List<StoreItemData> allStoreItems {
		get;
		private set;
	}

	/// <summary>
	/// Assigned at the end of Init from the asset loaded out of Resources.
	/// </summary>
	public static BlackMarketStoreItemConfigs so {
		get;
		private set;
	}

	/// <summary>
	/// Concatenates the categories in declaration order, leaving out gunAmmo, handled below, and
	/// artifacts, which the lookups search separately.
	/// </summary>
	public void Init() {
		allStoreItems = new List<StoreItemData>();
		allStoreItems.AddRange(randomGuns);
		allStoreItems.AddRange(revolvers);
		allStoreItems.AddRange(pistols);
		allStoreItems.AddRange(smgs);
		allStoreItems.AddRange(shotguns);
		allStoreItems.AddRange(carbines);
		allStoreItems.AddRange(combatShotguns);
		allStoreItems.AddRange(miniguns);
		allStoreItems.AddRange(highCaliberRifles);
		allStoreItems.AddRange(exoticGuns);
		allStoreItems.AddRange(gunAttachments);
		allStoreItems.AddRange(headgear);
		allStoreItems.AddRange(armor);
		allStoreItems.AddRange(boots);
		allStoreItems.AddRange(gearAttachments);
		allStoreItems.AddRange(gadgets);
		allStoreItems.AddRange(traps);
		allStoreItems.AddRange(medical);
		allStoreItems.AddRange(extraGear);
		allStoreItems.AddRange(fakeItems);

		// we need to make a conversion here to the bullets
		foreach (StoreItemBulletData storeItemBullet in gunAmmo) {
			List<BulletStats> allBulletStats = Resources.LoadAll<BulletStats>("Config/Items/Guns/Bullets").ToList();
			foreach (BulletStats bulletStats in allBulletStats) {
				if (storeItemBullet.bulletItemType == bulletStats.itemType) {
					StoreItemData bullet = new StoreItemData();
					bullet.itemStats = bulletStats;
					bullet.cost = bulletStats.bulletType == BulletType.Copper ? storeItemBullet.copperBulletCost : storeItemBullet.specialBulletCost;
					bullet.requiredLevel = 0;

					bullet.quantity = storeItemBullet.quantity;

					if (bulletStats.bulletType != BulletType.Copper) {
						bullet.lockedByFakeItem = ItemConfigs.so.blackmarketStoreUnlock1;
					}

					allStoreItems.Add(bullet);
				}
			}
		}

		// The static reference comes from Resources, not from the object Init runs on.
		so = Resources.Load<BlackMarketStoreItemConfigs>("Config/Shops/BlackMarketConfig");
	}

	/// <summary>
	/// Returns the first matching ammo entry's bundle size, or 100 when no entry matches.
	/// </summary>
	public int GetBulletsStoreQuantity(BulletStats bulletStats) {
		foreach (StoreItemBulletData itemData in gunAmmo) {
			if (itemData.bulletItemType == bulletStats.itemType) {
				return itemData.quantity;
			}
		}

		return 100;
	}

	/// <summary>
	/// Fake items and unknown items return 0. A bullet entry costing 50 for 100 bullets sells at
	/// 0.5 times itemSellMultiplier per bullet; other items use sellPrice when positive, else cost
	/// times the multiplier.
	/// </summary>
	public float GetSellPriceOfItem(ItemStats itemStats) {
		if (itemStats.itemType == ItemType.FakeItem) {
			return 0;
		}

		if (!itemStats.isArtifact) {
			StoreItemData itemData = allStoreItems.FirstOrNull(x => x.itemStats.IsEqualTo(itemStats));

			if (itemData != null) {
				if (itemData.itemStats.IsBulletItemType()) {
					float bulletCost = itemData.cost / (float) itemData.quantity; 
					return bulletCost * RpgDataConfigs.so.itemSellMultiplier;
				}
				return itemData.sellPrice > 0 ? itemData.sellPrice : itemData.cost * RpgDataConfigs.so.itemSellMultiplier;
			}
		} else {
			StoreItemData itemData = artifacts.FirstOrNull(x => x.itemStats.IsEqualTo(itemStats));
			if (itemData != null) {
				return itemData.sellPrice > 0 ? itemData.sellPrice : itemData.cost * RpgDataConfigs.so.itemSellMultiplier;
			}
		}

		
		return 0;
	}

	/// <summary>
	/// Resolves the stats by id in allStoreItems, then artifacts, and searches again by IsEqualTo;
	/// returns the purchase price, per bullet for ammo (cost 50 over 100 gives 0.5), and 0 for
	/// unknown ids or fake items.
	/// </summary>
	public float GetCostOfItemFromId(string itemStatsId) {
		StoreItemData storeItemData = allStoreItems.FirstOrNull(x => x.itemStats.id == itemStatsId) ?? artifacts.FirstOrNull(x => x.itemStats.id == itemStatsId);
		ItemStats itemStats = null;
		if (storeItemData != null) {
			itemStats = storeItemData.itemStats;
		}
		
		if (itemStats == null || itemStats.itemType == ItemType.FakeItem) {
			return 0;
		}
		
		if (!itemStats.isArtifact) {
			StoreItemData itemData = allStoreItems.FirstOrNull(x => x.itemStats.IsEqualTo(itemStats));

			if (itemData != null) {
				if (itemData.itemStats.IsBulletItemType()) {
					float bulletCost = itemData.cost / (float) itemData.quantity; 
					return bulletCost;
				}
				return itemData.cost;
			}
		} else {
			StoreItemData itemData = artifacts.FirstOrNull(x => x.itemStats.IsEqualTo(itemStats));
			if (itemData != null) {
				return itemData.cost;
			}
		}
		
		return 0;
	}
	
}
