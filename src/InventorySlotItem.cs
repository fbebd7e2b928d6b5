/*
 * UI item shown in an inventory slot that links an inventory entry to its slot and handles hover
 * popups and drag and drop. While being dragged, it moves onto the canvas and follows the mouse,
 * leaving a faded copy in the original slot; on release, the player inventory panel decides
 * whether to accept the drop, and if not, the item snaps back. A static flag shared by all slot
 * items marks a drag in progress and also suppresses hover popups.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventorySlotItem : MonoBehaviour
{
	private static bool draggingItem;

	public ItemSkillRequirementImage itemSkillRequirementImage;
	protected InventorySlot currentSlot;

	private Image iconImage;
	private Text quantityText;

	private Transform activeWindowTrans;

	private Vector3 beforeDragPosition;
	private Transform beforeDragParent;

	private GameObject iconImageShadowGo;
	private InventorySlot shadowedInventorySlot;

	public InventoryItem inventoryItem { get; protected set; }

	/// <summary>
	/// Clears the shared drag flag, which otherwise outlives any single item.
	/// </summary>
	public static void ResetStaticVariables() {
		draggingItem = false;
	}

	public InventorySlot GetSlot()
	{
		return currentSlot;
	}

	/// <summary>
	/// Links the entry and the slot in both directions and relies on Awake having found the icon
	/// image; the item is resized to match the slot.
	/// </summary>
	public virtual void SetupItem(InventoryItem inventoryItem, InventorySlot slot)
	{
		this.inventoryItem = inventoryItem;
		this.inventoryItem.SetSlot(slot);
		currentSlot = slot;
		iconImage.sprite = inventoryItem.itemStats.icon;
		iconImage.SetNativeSize();
		GetComponent<RectTransform>().sizeDelta = slot.GetComponent<RectTransform>().sizeDelta;
		UpdateItemQuantity();
		UpdateSkillRequirementState();
	}

	/// <summary>
	/// Passes the player's equipped gun stats, or null when no gun is equipped, to the requirement
	/// check.
	/// </summary>
	public void UpdateSkillRequirementState() {
		// This is not exactly great implementation, but it works
		InventoryItem playerGun = ItemDatabase.instance.GetPlayerItem(ItemType.Gun);
		GunStats playerGunStats = null;
		if(playerGun != null) {
			playerGunStats = (GunStats)playerGun.itemStats;
		}
		itemSkillRequirementImage.UpdateState(inventoryItem.itemStats, playerGunStats);
	}

	public void Clear()
	{
		Destroy(gameObject);
	}

	public void UpdateItemQuantity()
	{
		currentSlot.UpdateItemQuantity(inventoryItem);
		// Only slots that show a quantity are checked, and only once the count reaches zero.
		if (currentSlot.HasQuantity() && inventoryItem.quantity <= 0) {
			// This is a trap that should be detached from inventory slot when the last item
			// is removed from the inventory but the trap prefab still exists.
			if(inventoryItem.itemStats.itemType == ItemType.BossTrap || (inventoryItem.itemStats.itemType == ItemType.ExtraGear && inventoryItem.itemStats.GetType() == typeof(TrapStats))) {
				// Detach and destroy only if no placed trap that has not yet been activated still
				// refers to this inventory entry.
				if(!TrapItem.AllTraps.Exists(trap => trap != null && trap.item != null && trap.item.inventoryItem != null && trap.item.inventoryItem == currentSlot.inventorySlotItem.inventoryItem && !trap.hasBeenActivated)) {
					currentSlot.DetachItem(destroyInventorySlotItem: true);
				}
			}
		}
	}

	public void HideStatsWindow()
	{
		UIController.instance.itemDataInfoPopup.Hide();
	}

	public virtual void SetSlot(InventorySlot slot)
	{
		currentSlot = slot;
		UpdateItemQuantity();
	}

	public void DetachItem()
	{
		currentSlot.DetachItem();
	}

	public void OnPointerEnter()
	{
		if (draggingItem == false) {
			var localPosition = CameraController.instance.GetCamera().ScreenToViewportPoint(transform.position);
			UIController.instance.itemDataInfoPopup.Show(transform.position, inventoryItem.itemStats, inventoryItem.inventoryType == InventoryType.Player);
			UIController.instance.GetPanel<PlayerInventoryUIPanel>().IsDraggingItem(this, true);
		}
	}

	public void OnPointerExit()
	{
		HideStatsWindow();
		UIController.instance.GetPanel<PlayerInventoryUIPanel>().RemoveGlowFromAllSlots();
	}

	public void OnBeginDrag()
	{
		// A disabled slot can't be dragged; the flag stays false, so OnDrag and OnEndDrag do
		// nothing.
		if (GetSlot().IsSlotDisabled()) {
			return;
		}

		draggingItem = true;

		MyEventController.PlayAudioEvent(AudioEventData.instance.PickupItemFromInventorySlot, Vector3.zero);

		// Position and parent are saved so a rejected drop can restore them.
		beforeDragPosition = transform.position;
		beforeDragParent = transform.parent;
		CreateShadowedOriginalItem();
		// Reparenting to the canvas as the last sibling draws the item above the other UI.
		transform.SetParent(GameObject.FindGameObjectWithTag(Tags.Canvas).transform);
		transform.SetAsLastSibling();
		transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z);
	}

	public void OnDrag()
	{
		if (draggingItem == true) {
			transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z);
			UIController.instance.GetPanel<PlayerInventoryUIPanel>().IsDraggingItem(this, false, true);
		}
	}

	public void OnEndDrag()
	{
		if (draggingItem == true) {
			draggingItem = false;

			// A false result means the drop was rejected, and the item returns to where it
			// started.
			if (UIController.instance.GetPanel<PlayerInventoryUIPanel>().DroppedItem(this) == false) {
				transform.SetParent(beforeDragParent);
				transform.position = beforeDragPosition;
			}

			RemoveShadowedOriginalItem();

			// NOTE: Quantity gets hidden when setting off to a different slot parent
			currentSlot.ShowItemQuantity(!currentSlot.IsEmpty(), inventoryItem);

			itemSkillRequirementImage.UpdateItemSkillRequirementImageSize(false);
		}
	}

	private void CreateShadowedOriginalItem()
	{
		iconImageShadowGo = Instantiate(iconImage.gameObject, iconImage.transform.parent.parent) as GameObject;
		var shadowAlpha = UIController.instance.GetPanel<PlayerInventoryUIPanel>().slotShadowedItemAlpha;
		var shadowedGroup = iconImageShadowGo.AddComponent<CanvasGroup>();
		shadowedGroup.alpha = shadowAlpha;

		shadowedInventorySlot = currentSlot;
		shadowedInventorySlot.MakeItemQuantityShadowed(true, shadowAlpha);
	}

	private void RemoveShadowedOriginalItem()
	{
		if (iconImageShadowGo != null) {
			Destroy(iconImageShadowGo);
		}
		// Turns off the quantity shadow set up when the drag began.
		shadowedInventorySlot.MakeItemQuantityShadowed(false, 0.5f);
	}

	void Awake()
	{
		// Expects child objects named Icon and Quantity.
		iconImage = transform.FindChild("Icon").GetComponent<Image>();
		quantityText = transform.FindChild("Quantity").GetComponent<Text>();

		// Need to do this to avoid tiny item skill requirement size for first startup
		itemSkillRequirementImage.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;
	}
}
