/*
 * Builds the player's side of the black market as a scrollable list of item buttons, one for each
 * inventory item whose type is in the requested set, and keeps that list current through
 * PlayerData's static gold and item events. Show destroys every previously spawned entry before
 * rebuilding, and copies each ItemData into a StoreItemData so the shared BlackMarketItem prefab
 * can display it. Selection is coordinated with BlackMarketController, which is asked to deselect
 * everything before an entry here is marked. Live updates need RegisterDataCallbacks, and
 * OnDestroy removes the handlers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BlackMarketPlayerTab : MonoBehaviour {
	public ScrollRect playerItemsScrollRect;
	public BlackMarketItem itemPrefab;
	public Text playerNameText;
	public Text fundsText;
	public Dropdown itemLocationDropdown;
	public Button exitButton;
	public MyAudioEventData exitAudio;

	/// <summary>
	/// Entries spawned by the last Show; they are destroyed and cleared at the start of every Show
	/// call.
	/// </summary>
	private List<BlackMarketItem> blackMarketItems = new List<BlackMarketItem>();
	/// <summary>
	/// Item types from the last Show, reused when an items-changed event triggers a rebuild.
	/// </summary>
	private List<ItemType> currentItemsTypes = new List<ItemType>();

	/// <summary>
	/// Subscribes to static events, which are removed again in OnDestroy; the handlers below still
	/// check that the tab exists and is active.
	/// </summary>
	public void RegisterDataCallbacks() {
		PlayerData.onPlayerGoldChanged += OnPlayerGoldChanged;
		PlayerData.onPlayerItemsChanged += OnPlayerItemsChanged;
	}
	
	public bool IsShowing() {
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Copies only the vertical cell size and spacing and keeps this grid's horizontal values, so
	/// cells of 100x80 matched against 120x60 become 100x60; each side uses the first
	/// GridLayoutGroup found among its children.
	/// </summary>
	public void UpdateScrollrectToMatchItemType(ScrollRect scrollRect) {
		GridLayoutGroup glg = playerItemsScrollRect.GetComponentInChildren<GridLayoutGroup>();
		GridLayoutGroup toMatchGlg = scrollRect.GetComponentInChildren<GridLayoutGroup>();

		glg.cellSize = new Vector2(glg.cellSize.x, toMatchGlg.cellSize.y);
		glg.spacing = new Vector2(glg.spacing.x, toMatchGlg.spacing.y);
	}

	public void Show(bool state, List<ItemType> itemTypes, bool wasFromBuy = false, bool wasFromSell = false) {
		// Hotspot hovering is turned off while the tab shows and back on when it hides.
		Singleton<MainMenuController>.instance.CanHoverHotspots(!state);
		currentItemsTypes = itemTypes;

		// Clearing runs even when hiding, so a hidden tab holds no entries.
		blackMarketItems.ForEach(x => {
			Destroy(x.gameObject);
		});
		blackMarketItems.Clear();

		gameObject.SetActive(state);

		if (state) {
			fundsText.text = string.Format("CASH : ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
			// Takes items from every location, then keeps those whose type is in itemTypes; an
			// empty itemTypes yields no entries.
			List<ItemData> items = Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Any).Where(x => {
				return itemTypes.Exists(type => {
					return type == x.itemStats.itemType;
				});
			}).ToList();

			// The uid is carried over so an entry can later be matched to the item that was just
			// sold.
			List<StoreItemData> inventoryItems = new List<StoreItemData>();
			foreach (ItemData itemData in items) {
				StoreItemData sid = new StoreItemData();
				sid.itemStats = itemData.itemStats;
				sid.quantity = itemData.quantity;
				sid.itemLocation = itemData.itemLocation;
				sid.SetItemDataUid(itemData.uid);
				inventoryItems.Add(sid);
			}
			
			foreach (StoreItemData inventoryItemData in inventoryItems) {
				// Clones share the prefab's parent and are activated explicitly.
				BlackMarketItem item = Instantiate(itemPrefab, itemPrefab.transform.parent);
				item.gameObject.SetActive(true);
				item.SetStoreItemData(inventoryItemData);

				blackMarketItems.Add(item);

				item.nameText.text = inventoryItemData.itemStats.myName;
				item.iconImage.sprite = inventoryItemData.itemStats.icon;
				item.iconImage.preserveAspect = true;
				item.iconImage.SetNativeSize();
				// costText is reused as a quantity label and shows only for stacks above one, e.g.
				// "x 3".
				item.costText.gameObject.SetActive(inventoryItemData.quantity > 1);
				item.costText.text = string.Format("x {0}", inventoryItemData.quantity);
				// equippedGo marks items in the Inventory location; the location label shows only
				// for Storage or Trunk.
				item.equippedGo.SetActive(inventoryItemData.itemLocation == PlayerInventoryItemLocation.Inventory);
				item.itemLocationText.gameObject.SetActive(inventoryItemData.itemLocation == PlayerInventoryItemLocation.Storage || inventoryItemData.itemLocation == PlayerInventoryItemLocation.Trunk);
				item.itemLocationText.text = inventoryItemData.itemLocation.ToString().ToUpper();

				item.GetComponent<Button>().onClick.AddListener(() => {
					// click
					SelectItem(item);
				});

				// If the player selected to sell the item we want to reselect it afterwards                
				string soldItemUid = Singleton<BlackMarketController>.instance.itemStatsWindow.GetLastSoldItemDataUid();
				// A null uid means no sold item to track; otherwise the rebuilt entry with the
				// same uid is selected again.
				if (soldItemUid != null) {
					if (inventoryItemData.itemDataUid == soldItemUid) {
						SelectItem(item);
					}
				}
			}
		}

		// A plain open scrolls to the top; after a buy the scroll to the bottom is deferred
		// through ExecuteAfter with zero delay; after a sell the position is left as it was.
		if (!wasFromBuy && !wasFromSell) {
			playerItemsScrollRect.verticalNormalizedPosition = 1f;
		}
		if (wasFromBuy) {
			MyExtensions.ExecuteAfter(this, 0f, () => {
				playerItemsScrollRect.verticalNormalizedPosition = 0f;
			});
		}
	}

	/// <summary>This method selects the last of the black market items (used if a player sells all their items)
	/// it returns true if the last item was able to be selected, else returns false. </summary>
	/// <returns>true if the last item was able to be selected, else returns false.</returns>
	public bool ForceSelectLastItem() {
		if (blackMarketItems.Count > 0) {
			SelectItem(blackMarketItems.Last());
			playerItemsScrollRect.verticalNormalizedPosition = 0f;
			return true;
		}

		return false;
	}

	public void DeselectCurrentSelectedItem() {
		if (currentSelectedItem != null) {
			currentSelectedItem.Select(false, true);
			currentSelectedItem = null;
		}
	}

	/// <summary>
	/// Static, so one selection is shared by every instance of this tab;
	/// DeselectCurrentSelectedItem clears it.
	/// </summary>
	private static BlackMarketItem currentSelectedItem;

	/// <summary>
	/// Order matters: the controller deselects all tabs first, then every local entry is set off,
	/// then the chosen one is set on.
	/// </summary>
	private void SelectItem(BlackMarketItem item) {
		Singleton<BlackMarketController>.instance.DeselectAllItems();

		currentSelectedItem = item;

		blackMarketItems.ForEach(x => { x.Select(false, true); });

		item.Select(true, true);
	}

	public void OnExitButtonClicked() {
		Singleton<BlackMarketController>.instance.HideTabs();
	}

	private void Awake() {
		exitButton.onClick.AddListener(OnExitButtonClicked);
		playerNameText.text = Singleton<GameDataController>.instance.gameData.playerData.nickname;
		fundsText.text = string.Format("CASH : ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
	}

	private void OnDestroy() {
		PlayerData.onPlayerGoldChanged -= OnPlayerGoldChanged;
		PlayerData.onPlayerItemsChanged -= OnPlayerItemsChanged;
	}

	/// <summary>
	/// Ignores the argument and rereads gold from game data; the check skips the update when the
	/// text compares null, as a destroyed Unity object does.
	/// </summary>
	private void OnPlayerGoldChanged(int gold) {
		if (fundsText != null) {
			fundsText.text = string.Format("CASH : ${0}", Singleton<GameDataController>.instance.gameData.playerData.gold);
		}
	}

	private void OnPlayerItemsChanged(List<ItemData> items, bool fromBuyingItem = false, bool fromSellingItem = false) {
		// Unity's null check makes a destroyed but still subscribed tab do nothing; rebuilds only
		// while visible, passing the buy and sell flags on for scroll handling.
		if (this != null && gameObject.activeSelf) {
			Show(true, currentItemsTypes, fromBuyingItem, fromSellingItem);
		}
	}
}
