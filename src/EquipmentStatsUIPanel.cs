/*
 * Drives the HUD panel that shows stats for the equipped item, plus the quick-slot row and the EMF
 * and parabolic-mic gadget displays. Start subscribes to static item events and the item database,
 * then looks up UI elements through the UIController singleton and fills three stat containers
 * (misc, gun, gun attachment) with their child texts and transforms. The public methods and event
 * handlers use those fields, so they need Start to have run first. When an item is equipped,
 * EquippedItem picks which container is shown by item type, refreshes the quick slots and marks
 * the matching ones selected. Other methods toggle the gadget displays, set their opacity from two
 * volumes, or flag them disrupted for a set time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentStatsUIPanel : UIPanel
{
	private UiFadeOld equippedItemGo;

	private Image mainIconImage;

	private UiFadeOld quickSlotsFade;

	private ShaderGlobals shaderGlobals;

	/// <summary>
	/// Filled field by field in Start; its texts and colors are unset until then.
	/// </summary>
	private MiscStatsContainer miscStatsContainer = default(MiscStatsContainer);

	private GunStatsContainer gunStatsContainer = default(GunStatsContainer);

	/// <summary>
	/// Same layout as the gun container, but rooted at the gun stats object's "Attachment" child.
	/// </summary>
	private GunStatsContainer gunWeaponryAttachmentStatsContainer = default(GunStatsContainer);

	private UiGadgetAudio parabolicMicGadgetAudio;

	private UiGadgetGauge emfGadgetGauge;

	private List<QuickSlotUI> quickSlots = new List<QuickSlotUI>();

	public UiGadgetGauge GetEmfGadgetGauge()
	{
		return emfGadgetGauge;
	}

	/// <summary>
	/// Sound plays only when the gauge is active and an event is given, but the disruption flag is
	/// set either way. After the delay the flag is cleared and any started source is stopped.
	/// </summary>
	public void DisruptEmf(MyAudioEventData audioEvent, float duration, float intensity)
	{
		AudioSource audioSource = null;
		if (emfGadgetGauge.gameObject.activeSelf && audioEvent != null)
		{
			audioSource = MyEventController.PlayAudioEvent(audioEvent, default(Vector3));
		}
		emfGadgetGauge.disruption = true;
		this.ExecuteAfter(duration, () =>
		{
			emfGadgetGauge.disruption = false;
			// Unity's bool conversion is false for a null or destroyed object, so a call that
			// never started audio is skipped here.
			if ((bool)audioSource)
			{
				audioSource.Stop();
			}
		});
	}

	/// <summary>
	/// Same flow as DisruptEmf, applied to the parabolic-mic display.
	/// </summary>
	public void DisruptParabolicMic(MyAudioEventData audioEvent, float duration, float intensity)
	{
		AudioSource audioSource = null;
		if (parabolicMicGadgetAudio.gameObject.activeSelf && audioEvent != null)
		{
			audioSource = MyEventController.PlayAudioEvent(audioEvent, default(Vector3));
		}
		parabolicMicGadgetAudio.disruption = true;
		this.ExecuteAfter(duration, () =>
		{
			parabolicMicGadgetAudio.disruption = false;
			if ((bool)audioSource)
			{
				audioSource.Stop();
			}
		});
	}

	public void ShowEmfScanner(bool state)
	{
		emfGadgetGauge.gameObject.SetActive(state);
		// The misc container is hidden whether the gauge is being shown or hidden.
		miscStatsContainer.Hide();
	}

	public void ShowThermalScanner(bool state)
	{
		// Thermal has no display of its own here; this only hides the misc container.
		miscStatsContainer.Hide();
	}

	public void ShowParabolicMicScanner(bool state)
	{
		parabolicMicGadgetAudio.gameObject.SetActive(state);
		miscStatsContainer.Hide();
	}

	/// <summary>
	/// Static volume maps into [0, midpoint] and cursor volume into [0, 1 - midpoint]; Mathf.Lerp
	/// clamps each volume to [0,1]. For example, midpoint 0.4, static 0.5 and cursor 1 give 0.2 +
	/// 0.6 = 0.8 opacity.
	/// </summary>
	public void UpdateEmfScanner(float staticVolume, float cursorVolume)
	{
		float staticOpacity = Mathf.Lerp(0f, emfGadgetGauge.midpoint, staticVolume);
		float cursorOpacity = Mathf.Lerp(0f, 1f - emfGadgetGauge.midpoint, cursorVolume);
		float totalOpacity = staticOpacity + cursorOpacity;
		emfGadgetGauge.opacity = Mathf.Clamp01(totalOpacity);
	}

	/// <summary>
	/// Same mapping as UpdateEmfScanner: background volume fills up to midpoint, cursor volume
	/// fills the rest.
	/// </summary>
	public void UpdateParabolicMicScanner(float backgroundVolume, float cursorVolume)
	{
		float backgroundOpacity = Mathf.Lerp(0f, parabolicMicGadgetAudio.midpoint, backgroundVolume);
		float cursorOpacity = Mathf.Lerp(0f, 1f - parabolicMicGadgetAudio.midpoint, cursorVolume);
		float totalOpacity = backgroundOpacity + cursorOpacity;
		parabolicMicGadgetAudio.opacity = Mathf.Clamp01(totalOpacity);
	}

	private void EquippedItem(BaseItem item)
	{
		// The exact GetType match means stats of a subclass of ExtraGearStats skip the throwable
		// check. Throwables and stimpacks return before any UI changes, so the panel keeps showing
		// the previous item.
		if (item != null && item.inventoryItem.itemStats.itemType == ItemType.ExtraGear && item.inventoryItem.itemStats.GetType() == typeof(ExtraGearStats))
		{
			ExtraGearStats extraGearStats = (ExtraGearStats)item.inventoryItem.itemStats;
			if (extraGearStats.IsThrowable())
			{
				return;
			}
		}
		if (item != null && item.inventoryItem.itemStats.itemType == ItemType.Stimpack)
		{
			return;
		}
		// The checks above skip a null item, so it reaches this test and hides the panel.
		if (item == null || item.inventoryItem.itemStats.itemType == ItemType.None || item.inventoryItem.itemStats.itemType == ItemType.Headgear || item.inventoryItem.itemStats.itemType == ItemType.Armour || item.inventoryItem.itemStats.itemType == ItemType.Boots)
		{
			// These types only fade the panel out by alpha; the containers and quick slots are
			// left as they were.
			equippedItemGo.GetComponent<CanvasGroup>().alpha = 0f;
			return;
		}
		// Equipping re-activates the slot row and resets its fade timing before the slot graphics
		// are refreshed.
		quickSlotsFade.gameObject.SetActive(true);
		quickSlotsFade.ResetLapsedTime();
		UpdateQuickSlotDisplays();
		equippedItemGo.GetComponent<CanvasGroup>().alpha = 1f;
		// HideStatsPanel turns this fade component back on; meanwhile the panel's alpha is forced
		// to 1.
		equippedItemGo.enabled = false;
		mainIconImage.sprite = item.inventoryItem.itemStats.hudIcon;
		if (item.inventoryItem.itemStats.itemType == ItemType.Gun || item.inventoryItem.itemStats.itemType == ItemType.Sidearm)
		{
			miscStatsContainer.Hide();
			gunStatsContainer.Show();
			gunWeaponryAttachmentStatsContainer.Hide();
			// The cast assumes Gun and Sidearm items are GunItem instances; anything else throws
			// InvalidCastException.
			GunItem gunItem = (GunItem)item;
			GunItemRuntimeStats gunItemRuntimeStats = gunItem.GetGunItemRuntimeStats(gunItem.inventoryItem);
			gunStatsContainer.UpdateAmmo(gunItemRuntimeStats);
			// The attachment container was hidden above and only reappears when an attachment
			// exists.
			if (gunItem.HasWeaponryGunAttachment())
			{
				GunItemRuntimeStats gunItemRuntimeStats2 = gunItem.GetGunItemRuntimeStats(gunItem.GetWeaponryGunAttachment());
				gunWeaponryAttachmentStatsContainer.Show();
				gunWeaponryAttachmentStatsContainer.UpdateAmmo(gunItemRuntimeStats2);
			}
		}
		else if (item.inventoryItem.itemStats.itemType == ItemType.None || item.inventoryItem.itemStats.itemType == ItemType.Emf || item.inventoryItem.itemStats.itemType == ItemType.Parabolic || item.inventoryItem.itemStats.itemType == ItemType.Thermal)
		{
			// Gadget items show none of the three containers; their own displays are toggled by
			// the Show...Scanner methods.
			gunStatsContainer.Hide();
			gunWeaponryAttachmentStatsContainer.Hide();
			miscStatsContainer.Hide();
		}
		else if (item.inventoryItem.itemStats.itemType == ItemType.Medkit || item.inventoryItem.itemStats.itemType == ItemType.Stimpack)
		{
			gunStatsContainer.Hide();
			gunWeaponryAttachmentStatsContainer.Hide();
			miscStatsContainer.Show();
			miscStatsContainer.ShowQuantity(true);
			// The stats are cast to MedkitStats and juiceLeft is truncated toward zero, so 2.7
			// displays as 2.
			float juiceLeft = ((MedkitStats)item.inventoryItem.itemStats).juiceLeft;
			miscStatsContainer.SetQuantity((int)juiceLeft);
		}
		else if (item.inventoryItem.quantity > -1)
		{
			gunStatsContainer.Hide();
			gunWeaponryAttachmentStatsContainer.Hide();
			miscStatsContainer.Show();
			// The count is written for 0 and 1 too but stays hidden; it is shown only above 1. A
			// quantity of -1 or lower falls through to the branch with no count.
			miscStatsContainer.ShowQuantity(item.inventoryItem.quantity > 1);
			miscStatsContainer.SetQuantity(item.inventoryItem.quantity);
		}
		else
		{
			gunStatsContainer.Hide();
			gunWeaponryAttachmentStatsContainer.Hide();
			miscStatsContainer.Show();
			miscStatsContainer.ShowQuantity(false);
		}
		// Every path that gets this far updates selection; the early returns leave the slot states
		// alone.
		UpdateQuickSlotSelectedStates(item);
	}

	public void UnequippedItem(BaseItem item)
	{
		// Null items and every non-stimpack item hide the panel, while stimpacks leave it
		// untouched, mirroring the stimpack early return in EquippedItem.
		if (!(item != null) || item.inventoryItem.itemStats.itemType != ItemType.Stimpack)
		{
			HideStatsPanel();
		}
	}

	public void HideStatsPanel()
	{
		equippedItemGo.enabled = true;
		foreach (QuickSlotUI quickSlot in quickSlots)
		{
			quickSlot.Selected(false);
		}
	}

	private void Start()
	{
		// The handlers are hooked before the element lookups below.
		GunItem.onUpdateAmmo += UpdateGunAmmo;
		BaseItem.onEquippedCallback += EquippedItem;
		BaseItem.onUnequippedCallback += UnequippedItem;
		BaseItem.onUpdateQuantity += UsedItem;
		TorchItem.OnToggleTorch += ToggledTorch;
		Singleton<ItemDatabase>.instance.OnPlayerItemChanged += OnPlayerItemChanged;
		// The FindChild paths must match the hierarchy names; a missing child returns null, and
		// the GetComponent call on it throws NullReferenceException.
		equippedItemGo = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.EquippedItem).GetComponent<UiFadeOld>();
		mainIconImage = equippedItemGo.transform.FindChild("icon").GetComponent<Image>();
		GameObject gameObject = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.StatsMisc).gameObject;
		miscStatsContainer.go = gameObject;
		miscStatsContainer.quantity = gameObject.transform.FindChild("Quantity").GetComponent<Text>();
		miscStatsContainer.quantityLeft = gameObject.transform.FindChild("Quantity_left").GetComponent<Text>();
		// normalColor is taken from the text as authored; zeroColor is one fixed RGB value shared
		// by all three containers.
		miscStatsContainer.normalColor = miscStatsContainer.quantity.color;
		miscStatsContainer.zeroColor = new Color(0.54117650f, 0.25490198f, 0.11372549f);
		GameObject gameObject2 = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.StatsGun).gameObject;
		gunStatsContainer.go = gameObject2;
		gunStatsContainer.quantity = gameObject2.transform.FindChild("Quantity").GetComponent<Text>();
		// In the gun layout the remaining-count text is nested under Quantity, unlike the misc
		// layout.
		gunStatsContainer.quantityLeft = gameObject2.transform.FindChild("Quantity/Quantity_left").GetComponent<Text>();
		gunStatsContainer.ammoTypeText = gameObject2.transform.FindChild("AmmoType").GetComponent<Text>();
		gunStatsContainer.ammoCountRectTransform = gameObject2.transform.FindChild("AmmoCount_pistol_full").GetComponent<RectTransform>();
		gunStatsContainer.ammoBgCountRectTransform = gameObject2.transform.FindChild("AmmoCount_pistol_empty").GetComponent<RectTransform>();
		gunStatsContainer.normalColor = gunStatsContainer.quantity.color;
		gunStatsContainer.zeroColor = new Color(0.54117650f, 0.25490198f, 0.11372549f);
		// The attachment container lives inside the gun stats object, so hiding the gun object
		// hides it visually as well.
		gameObject2 = gameObject2.transform.FindChild("Attachment").gameObject;
		gunWeaponryAttachmentStatsContainer.go = gameObject2;
		gunWeaponryAttachmentStatsContainer.quantity = gameObject2.transform.FindChild("Quantity").GetComponent<Text>();
		gunWeaponryAttachmentStatsContainer.quantityLeft = gameObject2.transform.FindChild("Quantity/Quantity_left").GetComponent<Text>();
		gunWeaponryAttachmentStatsContainer.ammoTypeText = gameObject2.transform.FindChild("AmmoType").GetComponent<Text>();
		gunWeaponryAttachmentStatsContainer.ammoCountRectTransform = gameObject2.transform.FindChild("AmmoCount_pistol_full").GetComponent<RectTransform>();
		gunWeaponryAttachmentStatsContainer.ammoBgCountRectTransform = gameObject2.transform.FindChild("AmmoCount_pistol_empty").GetComponent<RectTransform>();
		gunWeaponryAttachmentStatsContainer.normalColor = gunWeaponryAttachmentStatsContainer.quantity.color;
		gunWeaponryAttachmentStatsContainer.zeroColor = new Color(0.54117650f, 0.25490198f, 0.11372549f);
		// The panel starts invisible until an item is equipped.
		equippedItemGo.GetComponent<CanvasGroup>().alpha = 0f;
		quickSlotsFade = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.SlotsList).GetComponent<UiFadeOld>();
		// This manual enumerate-and-dispose loop is what a foreach over Transform expands to. Only
		// direct children that carry a QuickSlotUI are collected, in sibling order.
		IEnumerator enumerator = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.SlotsList).transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				if ((bool)transform.GetComponent<QuickSlotUI>())
				{
					quickSlots.Add(transform.GetComponent<QuickSlotUI>());
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
		// The lookup is by object name and throws here if no "_GAME" object exists.
		shaderGlobals = GameObject.Find("_GAME").GetComponent<ShaderGlobals>();
		emfGadgetGauge = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.StatsEMF).GetComponent<UiGadgetGauge>();
		parabolicMicGadgetAudio = Singleton<UIController>.instance.GetElement<UIElement>(EquipmentStatsElementEnum.GameObject.StatsAudio).GetComponent<UiGadgetAudio>();
		foreach (QuickSlotUI quickSlot in quickSlots)
		{
			quickSlot.Selected(false);
		}
		UpdateQuickSlotDisplays();
	}

	private void UpdateGunAmmo(GunItemRuntimeStats gunRuntimeStats)
	{
		// Routing relies on the runtime stats flag rather than on which item raised the event.
		if (gunRuntimeStats.isMainGun)
		{
			gunStatsContainer.UpdateAmmo(gunRuntimeStats);
		}
		else
		{
			gunWeaponryAttachmentStatsContainer.UpdateAmmo(gunRuntimeStats);
		}
	}

	private void UsedItem(int quantity, int startingQuantity = -1)
	{
		// Always writes to the misc container, whichever item type raised the event.
		miscStatsContainer.SetQuantity(quantity);
	}

	private void ToggledTorch(bool isFlashlight)
	{
		// Flashlight mode passes hue 0; any other torch state passes 1.
		shaderGlobals.UiHue((!isFlashlight) ? 1 : 0);
	}

	private void UpdateQuickSlotDisplays()
	{
		foreach (QuickSlotUI quickSlot in quickSlots)
		{
			quickSlot.UpdateGraphics();
		}
	}

	/// <summary>
	/// The item must be non-null, since its stats are read for every slot. Non-ExtraGear slots
	/// match on item type alone, so several slots of one type would all be selected. ExtraGear
	/// slots compare the equipped inventory item with the player's first ExtraGear item for the
	/// ExtraGear1 binding, and with the second for any other binding.
	/// </summary>
	private void UpdateQuickSlotSelectedStates(BaseItem item)
	{
		foreach (QuickSlotUI quickSlot in quickSlots)
		{
			bool isSelected = false;
			if (quickSlot.GetItemType() != ItemType.ExtraGear)
			{
				if (quickSlot.GetItemType() == item.inventoryItem.itemStats.itemType)
				{
					isSelected = true;
				}
			}
			else if (quickSlot.GetKeyBinding() == KeyBindingType.ExtraGear1)
			{
				// A null result, such as an empty first slot, leaves this slot unselected.
				InventoryItem playerItemByIndex = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(quickSlot.GetItemType(), 0);
				if (playerItemByIndex != null && item.inventoryItem == playerItemByIndex)
				{
					isSelected = true;
				}
			}
			else
			{
				InventoryItem playerItemByIndex2 = Singleton<ItemDatabase>.instance.GetPlayerItemByIndex(quickSlot.GetItemType(), 1);
				if (playerItemByIndex2 != null && item.inventoryItem == playerItemByIndex2)
				{
					isSelected = true;
				}
			}
			quickSlot.Selected(isSelected);
		}
	}

	private void OnPlayerItemChanged()
	{
		// Only the slot graphics are refreshed here; the selected states are left as they were.
		UpdateQuickSlotDisplays();
	}
}
