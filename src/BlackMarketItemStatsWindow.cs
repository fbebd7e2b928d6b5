/*
 * Shows the details panel for one black-market item, either a store item the player may buy or an
 * owned item the player may sell, and sends buy and sell clicks to GameDataController. Populate
 * fills the name, type, description and price, chooses which of the buy, sell and sell-all buttons
 * and the can't-buy notice are visible, then destroys the previous stat rows and calls the row
 * builder that Awake registered for the item's type. Every builder emits rows through
 * CreateItemStat, which clones statsPrefab and alternates row backgrounds through the shared
 * isStatBgGrey flag. RegisterDataCallbacks must run before Show, because it captures the resting
 * position; it also subscribes to player item changes, after which an active window rebuilds
 * itself from the stored selection. A sale records the sold item's uid, which other code can read
 * and clear.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class BlackMarketItemStatsWindow : MonoBehaviour
{
	public Button buyButton;
	public Button sellButton;
	public Button sellAllButton;
	/// <summary>
	/// Only shown for store items. Its text comes from the level check, then the gold check, and is
	/// replaced with "ALREADY BOUGHT" for an owned fake item, medkit or stimpack.
	/// </summary>
	public Text cantBuyText;
	public Text nameText;
	public Text itemTypeText;
	public Text costTitleText;
	public Text costValueText;
	public Image iconImage;
	/// <summary>
	/// Template row cloned by CreateItemStat. Clones are parented to the template's own parent, so
	/// they land in the same layout as the template.
	/// </summary>
	public GameObject statsPrefab;
	public Text detailsText;
	public MyAudioEventData buyAudio;
	public MyAudioEventData sellAudio;
	/// <summary>
	/// Used for skill rows when HasSkillRequirementToUse returns true. The orange penalties color
	/// is used when it returns false, and also for extra-damage and recoil rows.
	/// </summary>
	public Color skillRequirementCantUseColor = Color.red;
	public Color skillRequirementHasPenaltiesColor = new Color(1f, 0.58f, 0.4f);
	/// <summary>
	/// Stored with currentIsPlayerItem so OnPlayerItemsChanged can rebuild the same view.
	/// currentIsPlayerItem also decides whether InventoryItemLocationWasChanged hides the window.
	/// </summary>
	BlackMarketItem currentSelectedBlackMarketItem;
	bool currentIsPlayerItem;
	/// <summary>
	/// Background toggle shared by the row builders. Each Show method sets it to true so its first
	/// row is grey, and CreateItemStat flips it after every row.
	/// </summary>
	bool isStatBgGrey;
	/// <summary>
	/// Set by RegisterDataCallbacks and stays Vector3.zero until then. Show offsets from it.
	/// </summary>
	Vector3 startPosition;
	/// <summary>
	/// Set at the start of SellItem. It is kept when SoldItem returns true and cleared when it
	/// returns false, or when ClearLastSoldItemDataUid is called.
	/// </summary>
	string lastSoldItemDataUid;
	/// <summary>
	/// Rows created for the item currently shown. Populate and PopulateForArtifactShop destroy them
	/// and empty the list before building new ones.
	/// </summary>
	List<GameObject> statsGos = new List<GameObject>();
	/// <summary>
	/// Filled once in Awake. Item types with no entry, FakeItem among them, get no stat rows.
	/// </summary>
	Dictionary<ItemType, Action<ItemStats>> statsPerItemType = new Dictionary<ItemType, Action<ItemStats>>();

	/// <summary>
	/// Call this before the first Show, or Show will offset from the origin. OnDestroy removes the
	/// same subscription.
	/// </summary>
	public void RegisterDataCallbacks()
	{
		PlayerData.onPlayerItemsChanged += OnPlayerItemsChanged;

		startPosition = transform.localPosition;
	}

	/// <summary>
	/// The event is reached through the type name, so it is static and would keep this handler
	/// after the window is gone unless it is removed here.
	/// </summary>
	private void OnDestroy()
	{
		PlayerData.onPlayerItemsChanged -= OnPlayerItemsChanged;
	}

	public string GetLastSoldItemDataUid()
	{
		return lastSoldItemDataUid;
	}

	public void ClearLastSoldItemDataUid()
	{
		lastSoldItemDataUid = null;
	}

	/// <summary>
	/// Only a sell-side panel closes when inventory slots move. A store item's panel stays open.
	/// </summary>
	public void InventoryItemLocationWasChanged()
	{
		if (currentIsPlayerItem)
		{
			Show(false);
		}
	}

	/// <summary>
	/// Position is set from startPosition rather than added to the current one, so repeated calls
	/// don't drift. For example, a start x of 100 gives 268.22 for player items and 100 for store
	/// items.
	/// </summary>
	public void Show(bool state, bool isPlayerItem = false)
	{
		gameObject.SetActive(state);

		if (isPlayerItem)
		{
			transform.localPosition = startPosition + Vector3.right * 168.22f;
		}
		else
		{
			transform.localPosition = startPosition;
		}
	}

	/// <summary>
	/// The whole panel is rebuilt from scratch on every call, including the button listeners and
	/// stat rows. OnPlayerItemsChanged calls it again with the stored arguments whenever player
	/// items change while the window is active.
	/// </summary>
	public void Populate(BlackMarketItem blackMarketItem, bool isPlayerItem)
	{
		currentSelectedBlackMarketItem = blackMarketItem;

		StoreItemData storeItemData = blackMarketItem.storeItemData;

		currentIsPlayerItem = isPlayerItem;

		// Both checks are inclusive. Level 7 against requiredLevel 7 passes, and gold exactly
		// equal to cost passes.
		bool hasLevel = GameDataController.instance.gameData.playerData.level >= storeItemData.requiredLevel;
		bool hasGold = GameDataController.instance.gameData.playerData.gold >= storeItemData.cost;
		// Locked only when the item names a locking fake item and the player doesn't own it. A
		// null lockedByFakeItem means no lock.
		bool hasFakeItemLock = storeItemData.lockedByFakeItem != null && GameDataController.instance.HasFakeItem(storeItemData.lockedByFakeItem.fakeItemType) == false;
		bool canBuy = hasGold && hasLevel;

		cantBuyText.gameObject.SetActive(false);
		// The notice is hidden while a fake-item lock applies. The lock instead hides the price
		// rows and the buy button further down.
		cantBuyText.gameObject.SetActive(canBuy == false && hasFakeItemLock == false);

		// Level is checked before gold. At level 5, with requiredLevel 7 and too little gold, the
		// notice reads "LEVEL 7 REQUIRED".
		if (hasLevel == false)
		{
			cantBuyText.text = string.Format("LEVEL {0} REQUIRED", storeItemData.requiredLevel);
		}
		else if (hasGold == false)
		{
			cantBuyText.text = string.Format("NOT ENOUGH CASH");
		}

		sellButton.gameObject.SetActive(isPlayerItem);
		// Sell-all appears only for stacks of more than one. Bullets override this just below.
		sellAllButton.gameObject.SetActive(isPlayerItem && storeItemData.quantity > 1);
		buyButton.gameObject.SetActive(!isPlayerItem);

		if (isPlayerItem)
		{
			// Bullets always sell as a whole stack. Single sell is hidden and sell-all is shown
			// even when the quantity is 1.
			if (blackMarketItem.storeItemData.itemStats.IsBulletItemType())
			{
				sellButton.gameObject.SetActive(false);
				sellAllButton.gameObject.SetActive(true);
			}

			// Old listeners are removed first so a previously shown item's handler doesn't also
			// fire. Each lambda captures the item passed to this call.
			sellButton.onClick.RemoveAllListeners();
			sellButton.onClick.AddListener(() => { OnSellClicked(blackMarketItem); });

			sellAllButton.onClick.RemoveAllListeners();
			sellAllButton.onClick.AddListener(() => { OnSellAllClicked(blackMarketItem); });
		}
		else
		{
			// Visible only when both level and gold suffice. The already-bought and fake-lock
			// checks below can still hide it.
			buyButton.gameObject.SetActive(canBuy);

			buyButton.onClick.RemoveAllListeners();
			buyButton.onClick.AddListener(() => { OnBuyClicked(blackMarketItem, storeItemData); });
		}
		
		if (isPlayerItem == false)
		{
			// An owned fake item, medkit or stimpack is shown as already bought, with no buy
			// button. The cast expects FakeItem entries to carry FakeItemStats.
			if (storeItemData.itemStats.itemType == ItemType.FakeItem &&
				GameDataController.instance.HasFakeItem(((FakeItemStats)storeItemData.itemStats).fakeItemType))
			{
				buyButton.gameObject.SetActive(false);
				cantBuyText.gameObject.SetActive(true);

				cantBuyText.text = string.Format("ALREADY BOUGHT");
			}
			else if (storeItemData.itemStats.itemType == ItemType.Medkit || storeItemData.itemStats.itemType == ItemType.Stimpack)
			{
				if (GameDataController.instance.HasItem(storeItemData.itemStats))
				{
					buyButton.gameObject.SetActive(false);
					cantBuyText.gameObject.SetActive(true);

					cantBuyText.text = string.Format("ALREADY BOUGHT");
				}
			}
		}

		nameText.text = storeItemData.itemStats.myName;
		itemTypeText.text = storeItemData.itemStats.itemType.ToPrettyString();
		detailsText.text = storeItemData.itemStats.description;

		if (isPlayerItem)
		{
			// Bullet sell price is for the whole stack. A unit price of 2.5 times a quantity of 3
			// gives 7.5, floored to $7.
			if (storeItemData.itemStats.IsBulletItemType())
			{
				costTitleText.text = "SELL ALL PRICE:";
				costValueText.text = string.Format("${0}", Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(blackMarketItem.storeItemData.itemStats) * blackMarketItem.storeItemData.quantity));
			}
			else
			{
				costTitleText.text = "SELL PRICE:";
				// Single-item price, floored. 12.9 shows as $12.
				costValueText.text = string.Format("${0}", Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(storeItemData.itemStats)));
			}
		}
		else
		{
			costTitleText.text = "COST:";
			costValueText.text = string.Format("${0}", storeItemData.cost);
		}

		// With a fake-item lock, no price is shown and the buy button stays hidden even when level
		// and gold suffice.
		costTitleText.gameObject.SetActive(!hasFakeItemLock);
		costValueText.gameObject.SetActive(!hasFakeItemLock);

		if (hasFakeItemLock)
		{
			buyButton.gameObject.SetActive(false);
		}

		// SetNativeSize sizes the image to the sprite, and preserveAspect keeps later layout
		// changes from stretching it.
		iconImage.sprite = storeItemData.itemStats.icon;
		iconImage.preserveAspect = true;
		iconImage.SetNativeSize();

		// Old rows must go before the builder runs, or rows from the previous item would stay in
		// the list.
		statsGos.ForEach(x => { Destroy(x); });
		statsGos.Clear();

		if (statsPerItemType.ContainsKey(storeItemData.itemStats.itemType))
		{
			statsPerItemType[storeItemData.itemStats.itemType](storeItemData.itemStats);
		}
	}

	/// <summary>
	/// Rebuilds only the stat rows. Name, price, icon and buttons keep whatever the last Populate
	/// set.
	/// </summary>
	public void PopulateForArtifactShop(ItemStats itemStats)
	{
		statsGos.ForEach(x => { Destroy(x); });
		statsGos.Clear();

		if (statsPerItemType.ContainsKey(itemStats.itemType))
		{
			statsPerItemType[itemStats.itemType](itemStats);
		}
	}

	/// <summary>
	/// Audio plays on the click itself, even when a confirmation popup follows and the purchase is
	/// never confirmed.
	/// </summary>
	void OnBuyClicked(BlackMarketItem blackMarketItem, StoreItemData storeItemData)
	{
		if (buyAudio)
		{
			MyEventController.PlayAudioEvent(buyAudio);
		}

		// An item whose state is CantUse needs confirmation. BoughtItem runs only from the popup's
		// Buy action, and other states buy at once.
		if (blackMarketItem.itemRequirementState == BlackMarketItemRequirementState.CantUse)
		{
			List<PopupWindowAction> noAction = new List<PopupWindowAction>();
			PopupWindowAction buyAction = new PopupWindowAction("Buy");
			buyAction.action = () =>
			{
				GameDataController.instance.BoughtItem(storeItemData);
			};
			noAction.Add(buyAction);

			MainMenuController.instance.popupController.Show("Are you sure?", "You are missing the required skill to use this, are you sure you want to buy it?",
				noAction);
		}
		else
		{
			GameDataController.instance.BoughtItem(storeItemData);
		}
	}

	/// <summary>
	/// Order: audio, tutorial gate, then either a confirmation popup or an immediate sale,
	/// depending on the local confirm-sell setting.
	/// </summary>
	void OnSellClicked(BlackMarketItem blackMarketItem)
	{
		if (sellAudio)
		{
			MyEventController.PlayAudioEvent(sellAudio);
		}

		// Selling requires both completed tutorials and the tutorial3b quest. Missing either shows
		// an Okay-only popup and returns without selling.
		bool hasCompletedTutorial = GameDataController.instance.HasCompletedTutorials() && GameDataController.instance.HasCompletedQuest(QuestConfigs.so.tutorial3bQuest);

		if (hasCompletedTutorial == false)
		{
			List<PopupWindowAction> noAction = new List<PopupWindowAction>();
			PopupWindowAction okayAction = new PopupWindowAction("Okay");
			noAction.Add(okayAction);

			MainMenuController.instance.popupController.Show("Can't sell", string.Format("Can't sell your items until you finish the tutorial"),
				noAction, true);

			return;
		}

		if (LocalSettings.instance.localSettingsData.confirmSellOn)
		{
			List<PopupWindowAction> noAction = new List<PopupWindowAction>();
			PopupWindowAction sellAction = new PopupWindowAction("Sell");
			sellAction.action = () =>
			{
				SellItem(blackMarketItem);
			};
			noAction.Add(sellAction);

			// The prompt shows the floored single-item price, the same figure as the SELL PRICE
			// label.
			MainMenuController.instance.popupController.Show("Are you sure?", string.Format("Are you sure you want to sell your {0} for ${1}?",
				blackMarketItem.storeItemData.itemStats.myName, Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(blackMarketItem.storeItemData.itemStats))),
				noAction);
		}
		else
		{
			SellItem(blackMarketItem);
		}
	}

	/// <summary>
	/// Shared by single and sell-all sales. sellAll is passed straight to SoldItem, and audio plays
	/// here as well as in the click handlers.
	/// </summary>
	void SellItem(BlackMarketItem blackMarketItem, bool sellAll = false)
	{
		if (sellAudio)
		{
			MyEventController.PlayAudioEvent(sellAudio);
		}

		// Recorded before SoldItem so the uid is already set while that call runs.
		lastSoldItemDataUid = blackMarketItem.storeItemData.itemDataUid;

		// On a false result, the panel tries to select the last item in the player's tab and hides
		// only if that also returns false. Either way the stored uid is cleared.
		if (GameDataController.instance.SoldItem(blackMarketItem.storeItemData, sellAll) == false)
		{
			if (BlackMarketController.instance.ForceSelectLastItemInPlayerItemsTab() == false)
			{
				Show(false);
			}

			lastSoldItemDataUid = null;
		}
	}

	/// <summary>
	/// Mirrors OnSellClicked, with the same gate and confirm setting, but sells the whole stack.
	/// </summary>
	void OnSellAllClicked(BlackMarketItem blackMarketItem)
	{
		if (sellAudio)
		{
			MyEventController.PlayAudioEvent(sellAudio);
		}

		bool hasCompletedTutorial = GameDataController.instance.HasCompletedTutorials() && GameDataController.instance.HasCompletedQuest(QuestConfigs.so.tutorial3bQuest);

		if (hasCompletedTutorial == false)
		{
			List<PopupWindowAction> noAction = new List<PopupWindowAction>();
			PopupWindowAction okayAction = new PopupWindowAction("Okay");
			noAction.Add(okayAction);

			MainMenuController.instance.popupController.Show("Can't sell", string.Format("Can't sell your items until you finish the tutorial"),
				noAction, true);

			return;
		}

		if (LocalSettings.instance.localSettingsData.confirmSellOn)
		{
			List<PopupWindowAction> noAction = new List<PopupWindowAction>();
			PopupWindowAction sellAction = new PopupWindowAction("Sell All");
			sellAction.action = () =>
			{
				SellItem(blackMarketItem, true);
			};
			noAction.Add(sellAction);

			// The prompt quotes the total, unit price times quantity, floored: 2.5 × 4 gives $10.
			MainMenuController.instance.popupController.Show("Are you sure?", string.Format("Are you sure you want to sell all of your {0}'s for ${1}?",
				blackMarketItem.storeItemData.itemStats.myName, Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(blackMarketItem.storeItemData.itemStats) * blackMarketItem.storeItemData.quantity)),
				noAction);
		}
		else
		{
			SellItem(blackMarketItem, true);
		}
	}

	/// <summary>
	/// Calling new Color() gives all-zero transparent black, so it acts as the "no color" default
	/// and maps to white. A caller passing Color(0,0,0,0) also gets white.
	/// </summary>
	void CreateItemStat(string title, string value = "", Color color = new Color())
	{
		// Each clone is tracked in statsGos so the next rebuild can destroy it, and it is
		// activated explicitly.
		GameObject statGo = Instantiate(statsPrefab, statsPrefab.transform.parent) as GameObject;
		statGo.SetActive(true);

		statsGos.Add(statGo);

		Color updatedColor = !color.Equals(new Color()) ? color : Color.white;

		// A row with an empty title and an empty value is a blank spacer. It never shows a
		// background and resets the alternation so the next row is grey.
		bool disableBg = (title.Length == 0 && value.Length == 0);
		statGo.transform.FindChild("Bg").gameObject.SetActive(isStatBgGrey && !disableBg);

		Text nameText = statGo.transform.FindChild("Name").GetComponent<Text>();
		nameText.text = title;
		nameText.color = updatedColor;

		// With no value, the name field widens by 150 so long labels can run into the unused value
		// column.
		if (value.Length == 0)
		{
			statGo.transform.FindChild("Name").GetComponent<RectTransform>().sizeDelta += new Vector2(150f, 0);
		}
		
		Text valueText = statGo.transform.FindChild("Value").GetComponent<Text>();
		valueText.text = value;
		valueText.color = updatedColor;
		
		// Starting from true, rows go grey, plain, grey. After a spacer, the next row is grey
		// again.
		if (disableBg)
		{
			isStatBgGrey = true;
		}
		else
		{
			isStatBgGrey = !isStatBgGrey;
		}
	}

	/// <summary>
	/// Every Show builder starts with this reset, casts to its stats class, and ends with buff rows
	/// and then skill-requirement rows. The cast throws if the registered type doesn't match the
	/// stats class.
	/// </summary>
	void ShowGunStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		GunStats gunStats = (GunStats)itemStats;

		CreateGunStats(gunStats);
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowGunAttachmentStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		GunAttachmentStats gunAttachmentStats = (GunAttachmentStats)itemStats;

		// Gun rows come from the first WeaponryAttachment buff's gunStats. CreateBuffItemStats
		// later also prints that buff as an "Attachment:" line.
		if (gunAttachmentStats.buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment))
		{
			BonusStat gingerbreadClipBonus = gunAttachmentStats.buffs.First(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);

			CreateGunStats(gingerbreadClipBonus.gunStats);
		}

		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowBulletStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		BulletStats bulletStats = (BulletStats)itemStats;

		// One row showing the bullet's full type name and the store bundle quantity, formatted as
		// name x quantity.
		CreateItemStat("BULLET TYPE", string.Format("{0} x {1}", GameSettings.instance.GetBulletTypeFullName(bulletStats), BlackMarketStoreItemConfigs.so.GetBulletsStoreQuantity(bulletStats)));
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowEmfStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		EmfStats emfStats = (EmfStats)itemStats;

		// The EMF, parabolic and thermal builders share the same range and reliability rows.
		// Reliability gets a percent sign appended.
		CreateItemStat("RANGE", emfStats.range.ToString());
		CreateItemStat("RELIABILITY", emfStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowParabolicMicStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		ParabolicStats parabolicStats = (ParabolicStats)itemStats;

		CreateItemStat("RANGE", parabolicStats.range.ToString());
		CreateItemStat("RELIABILITY", parabolicStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowThermalScannerStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		ThermalStats thermalStats = (ThermalStats)itemStats;

		CreateItemStat("RANGE", thermalStats.range.ToString());
		CreateItemStat("RELIABILITY", thermalStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowTorchStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		TorchStats torchStats = (TorchStats)itemStats;

		// TORCH RANGE reads flashlightRange. The two blacklight rows read the shared range and
		// reliability fields.
		CreateItemStat("TORCH RANGE", torchStats.flashlightRange.ToString());
		CreateItemStat("BLACKLIGHT RANGE", torchStats.range.ToString());
		CreateItemStat("BLACKLIGHT RELIABILITY", torchStats.reliability.ToString() + "%");
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	void ShowTrapStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		TrapStats trapStats = (TrapStats)itemStats;

		// Only these three trap types get a damage-kind subtitle. Any other trap type starts
		// directly with DAMAGE.
		if (trapStats.trapType == TrapType.EmpTrap)
		{
			CreateItemStat("(ELECTROMAGNETIC DAMAGE)", string.Empty);
		}
		else if (trapStats.trapType == TrapType.SpectralProjector)
		{
			CreateItemStat("(ULTRA-VIOLET DAMAGE)", string.Empty);
		}
		else if (trapStats.trapType == TrapType.GasCanister)
		{
			CreateItemStat("(EXPLOSIVE DAMAGE)", string.Empty);
		}

		CreateItemStat("DAMAGE", string.Format("{0}", trapStats.damage.ToString()));
		CreateItemStat("DURATION", trapStats.duration.ToString());
		CreateItemStat("TRIGGER TYPE", trapStats.trapTriggerType.ToString());
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	/// <summary>
	/// The exact-type comparison means only TrapStats itself is treated as a trap, not its
	/// subclasses. Other stats are cast to ExtraGearStats, and only Grenade and Bait produce rows.
	/// </summary>
	void ShowExtraGearStats(ItemStats itemStats)
	{
		if (itemStats.GetType() == typeof(TrapStats))
		{
			ShowTrapStats(itemStats);
		}
		else
		{
			ExtraGearStats extraGearStats = (ExtraGearStats)itemStats;

			if (extraGearStats.extraGearType == ExtraGearType.Grenade)
			{
				ShowGrenadeStats(extraGearStats);
			}
			else if (extraGearStats.extraGearType == ExtraGearType.Bait)
			{
				ShowBaitStats(extraGearStats);
			}
		}
	}

	void ShowGrenadeStats(ExtraGearStats extraGearStats)
	{
		isStatBgGrey = true;

		CreateItemStat("DAMAGE", string.Format("{0}", extraGearStats.grenadeDamage.ToString()));
		// EXPLOSIVE FORCE shows grenadeDamageRadius and PIN DELAY shows grenadeExplosionDelay.
		CreateItemStat("EXPLOSIVE FORCE", extraGearStats.grenadeDamageRadius.ToString());
		CreateItemStat("PIN DELAY", extraGearStats.grenadeExplosionDelay.ToString());
		CreateBuffItemStats(extraGearStats);
		CreateSkillRequirementStats(extraGearStats);
	}

	void ShowBaitStats(ExtraGearStats extraGearStats)
	{
		isStatBgGrey = true;

		CreateItemStat("(only works once per enemy)", string.Empty);
		// ATTRACTION STRENGTH shows baitAttractionRadius, and FEAST DURATION shows
		// baitDisableDuration.
		CreateItemStat("ATTRACTION DURATION", extraGearStats.baitAliveDuration.ToString());
		CreateItemStat("ATTRACTION STRENGTH", extraGearStats.baitAttractionRadius.ToString());
		CreateItemStat("FEAST DURATION", extraGearStats.baitDisableDuration.ToString());
		CreateBuffItemStats(extraGearStats);
		CreateSkillRequirementStats(extraGearStats);
	}

	void ShowMedkitStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		MedkitStats medkitStats = (MedkitStats)itemStats;

		// Medkits and stimpacks both get the reusable note as their first, grey-background row.
		CreateItemStat("(Reusable Item)", string.Empty);

		if (medkitStats.medkitType == MedkitType.Stimpack)
		{
			CreateItemStat("CHARGES", medkitStats.stimpackNumberUses.ToString());

			if (medkitStats.stimpackType == StimpackType.Normal)
			{
				CreateItemStat("HEAL %", medkitStats.stimpackHealPercentage.ToString());
				CreateItemStat("MAX HEALTH REDUCTION", medkitStats.stimpackMaxHealthPercentageReduction.ToString());
			}
			else if (medkitStats.stimpackType == StimpackType.VampiricSyringe)
			{
				CreateItemStat("DURATION", medkitStats.vampiricDuration.ToString());
				// HEALTH COST reuses stimpackHealPercentage, the field the Normal stimpack labels
				// HEAL %. The 100% reduction row is fixed text.
				CreateItemStat("HEALTH COST", medkitStats.stimpackHealPercentage.ToString());
				CreateItemStat("DAMAGE BONUS", medkitStats.vampiricDamageBonus.ToString() + "%");
				CreateItemStat("INCOMING DAMAGE REDUCTION", "100%");
			}
		}
		else
		{
			// Shows percentageHealPerSecond with an "hp/sec" suffix.
			CreateItemStat("HEAL SPEED", string.Format("{0} hp/sec", medkitStats.percentageHealPerSecond));
			CreateItemStat("MAX HEALTH HEALED", medkitStats.totalPercentage.ToString());
		}

		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	/// <summary>
	/// Doesn't reset isStatBgGrey, so the rows continue the caller's alternation.
	/// </summary>
	void CreateGunStats(GunStats gunStats)
	{
		CreateItemStat("GUN TYPE", gunStats.gunType.ToPrettyString());
		CreateItemStat("RANGE", gunStats.gunRange.ToDescription());
		// Shotguns and the high-caliber rifle show raw per-pellet damage. Other guns show two
		// decimals: damage 12 with a multiplier of 1.5 gives "18.00".
		CreateItemStat("DAMAGE", (gunStats.gunType == GunType.Shotgun || gunStats.gunType == GunType.CombatShotgun || gunStats.gunType == GunType.HighCaliberRifle) ? 
			string.Format("{0} per pellet", gunStats.damage * GameSettings.instance.PlayerGunDamageMultiplier) : string.Format("{0:0.00}", gunStats.damage * GameSettings.instance.PlayerGunDamageMultiplier));
		// Rate is 1 divided by fireRate with two-digit padding. A fireRate of 0.1 gives "10/s",
		// and 0.5 gives "02/s".
		CreateItemStat("ROF", string.Format("{0:00}/s", 1f / gunStats.fireRate));
		CreateItemStat("RELOAD", string.Format("{0}s", gunStats.reloadRate));
		CreateItemStat("AMMO TYPE", gunStats.gunAmmoItemType.ToPrettyBulletAmmoTypeName());
		CreateItemStat("CLIP SIZE", gunStats.clipSize.ToString());
		CreateItemStat("CAPACITY", gunStats.maxAmmo.ToString());
	}

	void ShowGenericStats(ItemStats itemStats)
	{
		isStatBgGrey = true;

		// Only the magical talisman gets the max-health note above its buff rows.
		if (itemStats.IsEqualTo(ItemConfigs.so.magicalTalismanItem))
		{
			CreateItemStat("(requires max health to equip talisman)", string.Empty);
		}
		
		CreateBuffItemStats(itemStats);
		CreateSkillRequirementStats(itemStats);
	}

	/// <summary>
	/// Positive values get a "+" prefix, negatives keep their own minus, and zero gets no sign: 10
	/// gives "+10%", -5 gives "-5%". isPenalty only changes the last two fallback branches.
	/// </summary>
	void CreateBonusStatLine(BonusStat bonusStat, bool isPenalty = false, ItemStats itemStats = null)
	{
		if (bonusStat.bonusStatType == BonusStatType.WeaponryAttachment)
		{
			CreateItemStat("Attachment: " + bonusStat.gunStats.myName);
		}
		else if (bonusStat.bonusStatType == BonusStatType.KelpieIceProtection)
		{
			float damageReductionPercentage = bonusStat.damageReductionPercentage;
			// Each ice-protection row appears only for a positive value, so a zero resistance adds
			// no row.
			if (damageReductionPercentage > 0f)
			{
				CreateItemStat("ICE DAMAGE RESISTANCE", string.Format("{0}{1}", damageReductionPercentage > 0f ? "+" : string.Empty, damageReductionPercentage));
			}

			float slowReductionPercentage = bonusStat.slowReductionPercentage;
			if (slowReductionPercentage > 0f)
			{
				CreateItemStat("OIL SLOW RESISTANCE", string.Format("{0}{1}", slowReductionPercentage > 0f ? "+" : string.Empty, slowReductionPercentage));
			}
		}
		else if (bonusStat.bonusStatType == BonusStatType.SonicResistance)
		{
			// Both sonic rows always appear, even when a value is zero.
			CreateItemStat("SONIC DAMAGE RESISTANCE", string.Format("{0}{1}", bonusStat.damageReductionPercentage > 0f ? "+" : string.Empty, bonusStat.damageReductionPercentage));
			CreateItemStat("SONIC CONCUSSION RESISTANCE", string.Format("{0}{1}", bonusStat.slowReductionPercentage > 0f ? "+" : string.Empty, bonusStat.slowReductionPercentage));
		}
		else if (bonusStat.bonusStatType == BonusStatType.Resistance)
		{
			CreateItemStat("RESISTANCE", string.Format("{0}{1}%", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.GasResistance)
		{
			CreateItemStat("TOXIC GAS RESISTANCE", string.Format("{0}{1}", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.NightVision)
		{
			CreateItemStat("INCREASED VISION", string.Format("{0}{1}", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.CriticalHit)
		{
			CreateItemStat("CRITICAL CHANCE", string.Format("{0}{1}%", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.SuccessfulDodgeCounterAttack)
		{
			// The dodge rows put the number inside the label with an empty value, so the label
			// gets the widened name field.
			CreateItemStat(string.Format("ON DODGE COUNTER ATTACK FOR {0} DMG", bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.SuccessfulDodgeHeal)
		{
			CreateItemStat(string.Format("ON DODGE HEAL {0} HP", bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.RegenerateLifeOverTime)
		{
			CreateItemStat("LIFE REGENERATION", string.Format("{0}{1}/s", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.Accuracy || bonusStat.bonusStatType == BonusStatType.ReloadRate ||
			bonusStat.bonusStatType == BonusStatType.BonusDamage || bonusStat.bonusStatType == BonusStatType.SpecificMinionBonusDamage)
		{
			// These four types share the percentage format and use the type's pretty name as the
			// label.
			CreateItemStat(bonusStat.bonusStatType.ToPrettyString().ToUpper(), string.Format("{0}{1}%", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else if (bonusStat.bonusStatType == BonusStatType.TakeExtraDamage)
		{
			// Penalty-style rows use the orange color even though they come from the buff lists.
			CreateItemStat(string.Format("TAKE {0}% EXTRA DAMAGE", bonusStat.value), string.Empty, skillRequirementHasPenaltiesColor);
		}
		else if (bonusStat.bonusStatType == BonusStatType.FeedbackOnShot)
		{
			if (bonusStat.feedbackType == MeleeAttackPlayerFeedbackType.Throw)
			{
				CreateItemStat("MASSIVE RECOIL ON SHOT", string.Empty, skillRequirementHasPenaltiesColor);
			}
			else
			{
				CreateItemStat("RECOIL ON SHOT", string.Empty, skillRequirementHasPenaltiesColor);
			}
		}
		else if (bonusStat.isPercentageBased)
		{
			CreateItemStat(bonusStat.bonusStatType.ToPrettyString().ToUpper() + (isPenalty ? " PENALTY" : string.Empty), string.Format("{0}{1}%", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
		else
		{
			CreateItemStat(bonusStat.bonusStatType.ToPrettyString().ToUpper() + (isPenalty ? " PENALTY" : string.Empty), string.Format("{0}{1}", bonusStat.value > 0f ? "+" : string.Empty, bonusStat.value));
		}
	}

	void CreateSkillDebuffStatLine(ItemStats itemStats, BonusStat bonusStat)
	{
		// The color is orange when HasSkillRequirementToUse returns false and red when it returns
		// true.
		Color textColor = itemStats.HasSkillRequirementToUse() == false ? skillRequirementHasPenaltiesColor : skillRequirementCantUseColor;

		if (bonusStat.bonusStatType == BonusStatType.ReloadRatePenalty)
		{
			// Shows the extra seconds over the gun's own reload: a penalty value of 3.5 with
			// reloadRate 2 gives "+1.5sec". The cast means this type is only valid on GunStats
			// items.
			float modifiedValue = bonusStat.value - ((GunStats)itemStats).reloadRate;

			CreateItemStat(string.Format("↳ {0}: +{1}sec", bonusStat.bonusStatType.ToPrettyString(), modifiedValue), string.Empty, textColor);
		}
		else if (bonusStat.bonusStatType == BonusStatType.DisableDodge)
		{
			CreateItemStat(string.Format("↳ CAN'T DODGE PENALTY"), string.Empty, textColor);
		}
		else if (bonusStat.bonusStatType == BonusStatType.DisableSprint)
		{
			CreateItemStat(string.Format("↳ CAN'T SPRINT PENALTY"), string.Empty, textColor);
		}
		else if (bonusStat.bonusStatType == BonusStatType.MedkitHealSpeed)
		{
			CreateItemStat(string.Format("↳ HEAL SPEED PENALTY: {0}%", bonusStat.value), string.Empty, textColor);
		}
		else if (bonusStat.isPercentageBased)
		{
			CreateItemStat("↳ " + bonusStat.bonusStatType.ToPrettyString().ToUpper() + " PENALTY", bonusStat.value.ToString() + "%", textColor);
		}
		else
		{
			CreateItemStat("↳ " + bonusStat.bonusStatType.ToPrettyString().ToUpper() + " PENALTY", bonusStat.value.ToString(), textColor);
		}
	}

	/// <summary>
	/// Buffs and then debuffs both go through CreateBonusStatLine with isPenalty false, so neither
	/// gets a " PENALTY" suffix from this call.
	/// </summary>
	void CreateBuffItemStats(ItemStats itemStats)
	{
		foreach (BonusStat buff in itemStats.buffs)
		{
			CreateBonusStatLine(buff);
		}

		foreach (BonusStat debuff in itemStats.debuffs)
		{
			CreateBonusStatLine(debuff);
		}
	}

	/// <summary>
	/// Rows appear only when the item has a required skill that isn't unlocked. Unlocked or absent
	/// requirements add nothing.
	/// </summary>
	void CreateSkillRequirementStats(ItemStats itemStats)
	{
		// Show requirements
		if (itemStats.HasSkillRequirement() && GameDataController.instance.IsSkillUnlocked(itemStats.requiredSkill) == false)
		{
			// A blank spacer separates the requirement block and resets the row background
			// alternation.
			CreateItemStat(string.Empty, string.Empty);

			// For the two attachment skills, unlocking either one is enough. If the other one is
			// unlocked, the header and the unable line are skipped but the spacer stays.
			if (itemStats.requiredSkill == SkillUpgradeConfigs.so.rifleAttachment2Skill || itemStats.requiredSkill == SkillUpgradeConfigs.so.machineGunAttachment2Skill)
			{
				if (GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill) == false && GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill) == false)
				{
					CreateItemStat("Skill Requirement: " + SkillUpgradeConfigs.so.rifleAttachment2Skill.name + " OR " + SkillUpgradeConfigs.so.machineGunAttachment2Skill.name,
						string.Empty, itemStats.HasSkillRequirementToUse() == false ? skillRequirementHasPenaltiesColor : skillRequirementCantUseColor);
				}
			}
			else
			{
				CreateItemStat("Skill Requirement: " + itemStats.requiredSkill.name, string.Empty, itemStats.HasSkillRequirementToUse() == false ? skillRequirementHasPenaltiesColor : skillRequirementCantUseColor);
			}

			// When HasSkillRequirementToUse returns false, the requiredSkillDebuffs are listed.
			// Otherwise a single "unable to use" line is shown.
			if (itemStats.HasSkillRequirementToUse() == false)
			{
				foreach (BonusStat debuff in itemStats.requiredSkillDebuffs)
				{
					CreateSkillDebuffStatLine(itemStats, debuff);
				}
			}
			else if (itemStats.requiredSkill == SkillUpgradeConfigs.so.rifleAttachment2Skill || itemStats.requiredSkill == SkillUpgradeConfigs.so.machineGunAttachment2Skill)
			{
				if (GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill) == false && GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill) == false)
				{
					CreateItemStat(string.Format("↳ unable to use without skill"), string.Empty, itemStats.HasSkillRequirementToUse() == false ? skillRequirementHasPenaltiesColor : skillRequirementCantUseColor);
				}
			}
			else
			{
				CreateItemStat(string.Format("↳ unable to use without skill"), string.Empty, itemStats.HasSkillRequirementToUse() == false ? skillRequirementHasPenaltiesColor : skillRequirementCantUseColor);
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each item type may appear only once. Awake runs
	/// before any Populate call that can reach the map.
	/// </summary>
	void Awake()
	{
		statsPerItemType.Add(ItemType.Gun, ShowGunStats);
		statsPerItemType.Add(ItemType.Sidearm, ShowGunStats);
		statsPerItemType.Add(ItemType.GunAttachment, ShowGunAttachmentStats);
		statsPerItemType.Add(ItemType.GunSight, ShowGenericStats);
		statsPerItemType.Add(ItemType.Headgear, ShowGenericStats);
		statsPerItemType.Add(ItemType.Armour, ShowGenericStats);
		statsPerItemType.Add(ItemType.Boots, ShowGenericStats);
		statsPerItemType.Add(ItemType.Lense, ShowGenericStats);
		statsPerItemType.Add(ItemType.ArmourAttachment, ShowGenericStats);
		statsPerItemType.Add(ItemType.BootsAttachment, ShowGenericStats);
		statsPerItemType.Add(ItemType.BossTrap, ShowTrapStats);
		statsPerItemType.Add(ItemType.Countermeasure, ShowTrapStats);
		statsPerItemType.Add(ItemType.ExtraGear, ShowExtraGearStats);
		statsPerItemType.Add(ItemType.Medkit, ShowMedkitStats);
		statsPerItemType.Add(ItemType.Stimpack, ShowMedkitStats);
		statsPerItemType.Add(ItemType.Torch, ShowTorchStats);
		statsPerItemType.Add(ItemType.Emf, ShowEmfStats);
		statsPerItemType.Add(ItemType.Parabolic, ShowParabolicMicStats);
		statsPerItemType.Add(ItemType.Thermal, ShowThermalScannerStats);
		statsPerItemType.Add(ItemType.UtilityItem, ShowGenericStats);
		statsPerItemType.Add(ItemType.NailGunAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.PocketHandgunAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.PistolAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.RevolverAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.SmgAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.CarbineAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.ShotgunAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.GrenadeLauncherAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.RocketLauncherAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.HighCaliberRifleAmmo, ShowBulletStats);
		statsPerItemType.Add(ItemType.MinigunAmmo, ShowBulletStats);
	}

	void OnPlayerItemsChanged(List<ItemData> items, bool fromBuyingItem = false, bool fromSellingItem = false)
	{
		// The this != null check uses Unity's destroyed-object equality, so a destroyed window
		// ignores the event. The event's arguments are ignored, and the stored item and mode are
		// rebuilt instead.
		if (this != null && gameObject.activeSelf)
		{
			Populate(currentSelectedBlackMarketItem, currentIsPlayerItem);
		}
	}
}
