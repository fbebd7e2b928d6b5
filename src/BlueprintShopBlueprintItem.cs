/*
 * Fills one blueprint shop entry from a CraftingRecipeStats, showing its name, icon, price, lock
 * state and purchased state. A recipe producing a fake item counts as purchased when the player
 * owns that fake item, any other when crafting data says the recipe is owned; purchased entries
 * fade to half alpha. ShowSelected toggles a child object named "Selected".
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueprintShopBlueprintItem : MonoBehaviour {

	public Text nameText;
	public Image iconImage;
	public Text costText;
	public GameObject hasPurchasedGo;
	public GameObject isLockedGo;

	public CraftingRecipeStats craftingRecipeStats {
		get;
		private set;
	}

	public void Setup(CraftingRecipeStats craftingRecipeStats) {
		this.craftingRecipeStats = craftingRecipeStats;

		nameText.text = craftingRecipeStats.name;
		iconImage.sprite = craftingRecipeStats.icon;
		costText.text = string.Format("${0}", craftingRecipeStats.price);

		// Locked when a lock item is set and the player lacks it; a locked entry hides its price
		// and shows isLockedGo.
		bool itemLocked = craftingRecipeStats.lockedByFakeItem != null && !Singleton<GameDataController>.instance.HasFakeItem(craftingRecipeStats.lockedByFakeItem.fakeItemType);

		bool purchasedItem = false;
		if (craftingRecipeStats.itemProduced.itemType == ItemType.FakeItem) {
			purchasedItem = Singleton<GameDataController>.instance.HasFakeItem(((FakeItemStats) craftingRecipeStats.itemProduced).fakeItemType);
		} else {
			purchasedItem = Singleton<GameDataController>.instance.gameData.craftingData.PlayerOwnsCraftingRecipe(craftingRecipeStats);
		}
		
		hasPurchasedGo.SetActive(purchasedItem);
		GetComponent<CanvasGroup>().alpha = purchasedItem ? 0.5f : 1f;
		
		costText.gameObject.SetActive(!itemLocked);
		isLockedGo.SetActive(itemLocked);
		
	}

	public void ShowSelected(bool state) {
		transform.FindChild("Selected").gameObject.SetActive(state);
	}
}
