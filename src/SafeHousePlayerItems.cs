/*
 * Shows the player's inventory slots in the safe house and fills them from saved inventory data.
 * Show rebuilds the slot list from child ItemDataUiSlot components, places items, updates the
 * toolbox display, stats and skill locks; hiding closes the info popup and stats. After
 * RegisterDataCallbacks, skill unlock or unlearn events redo the same rebuild, but only while the
 * panel is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SafeHousePlayerItems : MonoBehaviour {

	int slotPosition = 1;
	PlayerStatsUIController playerStatsController;
	List<ItemDataUiSlot> allItemDataSlots = new List<ItemDataUiSlot>();
	bool isShowing;


	public void RegisterDataCallbacks() {
		PlayerData.onPlayerSkillUnlocked += RefreshItemsFromSkillChanges;
		PlayerData.onPlayerUnlearntSkill += RefreshItemsFromSkillChanges;
	}


	void RefreshItemsFromSkillChanges() {
		if (isShowing) {
			PopulateSlots();
			PopuplateItems();
			HandleToolbox();
			playerStatsController.UpdatePlayerStats();
			UpdateSlotsLockedBySkills();
		}
	}


	/// <summary>
	/// Player stats are refreshed first, and the stats controller is looked up once, including on
	/// inactive children.
	/// </summary>
	public void Show(bool state, bool withTabOptions = false) {
		if (Singleton<PlayerStats>.HasInstance()) {
			Singleton<PlayerStats>.instance.OnUpdateStatsFromMenu();
		}
		
		if (playerStatsController == null) {
			playerStatsController = GetComponentInChildren<PlayerStatsUIController>(true);
		}

		if (state) {
			PopulateSlots();
			PopuplateItems();
			HandleToolbox();
			playerStatsController.UpdatePlayerStats();
			UpdateSlotsLockedBySkills();
		}
		else {
			Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
			playerStatsController.HideStats();
			transform.FindChild("Utilities/ToolsButton/hover").gameObject.SetActive(false);
		}
		
		// Chooses between the layout with a storage tab and the one without; isShowing is set
		// before the object is activated.
		transform.FindChild("WithStorageTab").gameObject.SetActive(withTabOptions);
		transform.FindChild("WithoutStorageTab").gameObject.SetActive(!withTabOptions);
		playerStatsController.playerPotentialCashText.gameObject.SetActive(false);
		isShowing = state;
		gameObject.SetActive(state);
	}


	/// <summary>
	/// Returns the live list, which PopulateSlots clears and refills, so callers see every later
	/// rebuild.
	/// </summary>
	public List<ItemDataUiSlot> GetAllItemDataSlots() {
		return allItemDataSlots;
	}


	/// <summary>
	/// Clears the old slots before rebuilding, then sets up every child slot, inactive ones
	/// included, at the position GameSettings gives for it.
	/// </summary>
	void PopulateSlots() {
		slotPosition = 1;
		allItemDataSlots.ForEach(x => x.ClearSlot());
		allItemDataSlots.Clear();

		var itemSlots = transform.GetComponentsInChildren<ItemDataUiSlot>(true);
		foreach (var itemDataUiSlot in itemSlots) {
			itemDataUiSlot.Init();
			var thisItemsSlotPosition = Singleton<GameSettings>.instance.GetPlayerInventorySlotPositionFromSlot(itemDataUiSlot);
			itemDataUiSlot.Setup(thisItemsSlotPosition);
			allItemDataSlots.Add(itemDataUiSlot);
		}
	}


	/// <summary>
	/// Each inventory item goes to the slot with its saved slotPosition; otherwise it goes to the
	/// first empty slot of its type, and if none exists it is not shown.
	/// </summary>
	void PopuplateItems() {
		var playerItems = Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory);
		foreach (var itemData in playerItems) {
			if (allItemDataSlots.Exists(x => x.slotPosition == itemData.slotPosition)) {
				var itemDataUiSlot = allItemDataSlots.First(x => x.slotPosition == itemData.slotPosition);
				itemDataUiSlot.AddItemData(itemData);
			}
			else {
				AddItemToAvailableSlot(itemData);
			}
		}
	}


	void HandleToolbox() {
		transform.FindChild("Utilities/ToolsButton/wrench").gameObject.SetActive(!Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox));
		transform.FindChild("Utilities/ToolsButton/toolbox").gameObject.SetActive(Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox));		
		// Shows 0 of 14 pieces without the toolbox item and 1 of 14 with it.
		transform.FindChild("Utilities/ToolsPieces").GetComponent<Text>().text = string.Format("{0}/{1} pcs", !Singleton<GameDataController>.instance.HasFakeItem(FakeItemType.Toolbox) ? "0" : "1", 14);
	}


	public void UpdateSlotsLockedBySkills() {
		allItemDataSlots.ForEach(x => x.UpdateSlotLockedState());
	}


	void AddItemToAvailableSlot(ItemData itemData) {
		if (allItemDataSlots.Exists(x => !x.hasItem && x.slotItemType == itemData.itemStats.itemType)) {
			var itemDataUiSlot = allItemDataSlots.First(x => !x.hasItem && x.slotItemType == itemData.itemStats.itemType);
			itemDataUiSlot.AddItemData(itemData);
		}
	}
}
