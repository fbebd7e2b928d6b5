/*
 * A Unity UI inventory cell that holds at most one InventorySlotItem and draws a quantity label, a
 * glow and a skill-lock overlay over it. Initialize must run first, because it creates those child
 * objects and later methods use them without checks. Items arrive through SetupItem (new object
 * from data) or AttachItem (existing object), and both paths run HandleItemAttached. For Player
 * slots, attach and detach dispatch on the slot's own itemType and rewire the linked bullet,
 * attachment and sight slots. Displaced contents go to the trunk through the ItemDatabase
 * singleton, and skill checks read GameDataController to lock slots or tint items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour
{
	/// <summary>
	/// Only Player slots run the gun, sidearm, attachment and body-gear handlers; other inventory
	/// types just refresh the quantity and skill image.
	/// </summary>
	public InventoryType inventoryType;

	/// <summary>
	/// The type this slot takes, which selects the attach and detach handler. A bullet slot's value
	/// is rewritten at runtime to the ammo type of whichever gun or built-in weapon is attached.
	/// </summary>
	public ItemType itemType;

	public bool hasQuantity;

	public int forcedSlotPosition;

	public int index;

	/// <summary>
	/// Linked ammo slot. The gun, sidearm and gun-attachment handlers use it without a null check,
	/// so slots of those types need it assigned.
	/// </summary>
	public InventorySlot bulletInventorySlot;

	/// <summary>
	/// Linked attachment slot, used by the gun, sidearm and body-gear handlers and read by
	/// HasWeaponryAttachment.
	/// </summary>
	public InventorySlot attachmentInventorySlot;

	/// <summary>
	/// Linked sight slot; only the gun handlers show, empty or hide it.
	/// </summary>
	public InventorySlot sightInventorySlot;

	/// <summary>
	/// When set, Initialize deactivates the slot's GameObject at start.
	/// </summary>
	public bool hideSlot;

	public bool isAmmoAndAttachmentSlot;

	/// <summary>
	/// If set and not yet unlocked when Initialize runs, the slot starts locked behind the skill
	/// overlay.
	/// </summary>
	public SkillUpgradeStats requiredSkill;

	/// <summary>
	/// Instantiated once by Initialize; the first Text found under it becomes itemQuantityText.
	/// </summary>
	public GameObject quantityTextPrefab;

	/// <summary>
	/// Set together with slotPosition only through SetupSlot.
	/// </summary>
	public PlayerInventoryItemLocation itemLocation
	{
		get;
		private set;
	}

	public int slotPosition
	{
		get;
		private set;
	}

	/// <summary>
	/// Null means the slot is empty. CreateItem and AttachItem set it; DetachItem and
	/// RemoveInventoryItem clear it.
	/// </summary>
	public InventorySlotItem inventorySlotItem
	{
		get;
		protected set;
	}

	/// <summary>
	/// Mirrors the active state that the IsSlotShowing(bool) overload applies to the GameObject.
	/// </summary>
	private bool isSlotShowing = true;

	private bool isDisabled;

	private Text slotBackgroundNameText;

	private Image glowImage;

	private Image lockedBySkillImage;

	private bool isSlotLockedFromSkillRequirement;

	private Text itemQuantityText;

    /// <summary>
    /// Returns false whenever the attachment slot is missing or empty, even if this slot's own item
    /// has a built-in weapon. Otherwise it is true if either this item or the attached item carries
    /// one, and this slot must then hold an item.
    /// </summary>
    public bool HasWeaponryAttachment()
    {
        if (attachmentInventorySlot == null || attachmentInventorySlot.IsEmpty())
            return false;

        return inventorySlotItem.inventoryItem.itemStats.HasWeaponryAttachment() || attachmentInventorySlot.inventorySlotItem.inventoryItem.itemStats.HasWeaponryAttachment();
    }

    /// <summary>
    /// Checks only this slot's item, so the slot must be filled.
    /// </summary>
    public bool IsWeaponryAttachmentBuiltIn()
    {
        return inventorySlotItem.inventoryItem.itemStats.HasWeaponryAttachment();
    }

    public InventorySlot GetWeaponryAttachment()
    {
        return attachmentInventorySlot;
    }

    public bool HasBulletsInBulletSlot()
    {
        return bulletInventorySlot != null && !bulletInventorySlot.IsEmpty();
    }

    /// <summary>
    /// Call only after HasBulletsInBulletSlot returns true; on an empty bullet slot
    /// inventorySlotItem is null.
    /// </summary>
    public InventoryItem GetBulletsInBulletSlot()
    {
        return bulletInventorySlot.inventorySlotItem.inventoryItem;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public bool HasQuantity()
    {
        return this.hasQuantity;
    }

    public ItemType GetItemType()
    {
        return this.itemType;
    }

    public InventoryType GetInventoryType()
    {
        return this.inventoryType;
    }

    public bool IsSlotShowing()
    {
        return this.isSlotShowing;
    }

    /// <summary>
    /// Uses the removeCanvasGroup path of DisableSlot, so a locked slot is not faded to half alpha;
    /// the overlay image carries the visual instead. Needs lockedBySkillImage from Initialize.
    /// </summary>
    public void LockSlotFromSkillRequirement(bool state)
    {
        DisableSlot(state, true);
        this.isSlotLockedFromSkillRequirement = state;
        this.lockedBySkillImage.gameObject.SetActive(state);
    }

    /// <summary>
    /// Two modes. With removeCanvasGroup set, the flag is stored and any CanvasGroup is removed.
    /// Otherwise disabling adds or reuses a CanvasGroup at alpha 0.5, and enabling destroys it. For
    /// example, DisableSlot(true) fades the slot, and DisableSlot(false) restores full opacity.
    /// </summary>
    public void DisableSlot(bool state, bool removeCanvasGroup = false)
    {
        this.isDisabled = state;
        if (removeCanvasGroup)
        {
            CanvasGroup component = base.gameObject.GetComponent<CanvasGroup>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
            }
        }
        else
        {
            CanvasGroup orAddComponent = base.gameObject.GetOrAddComponent<CanvasGroup>();
            if (this.isDisabled)
            {
                orAddComponent.alpha = 0.5f;
            }
            else
            {
                UnityEngine.Object.Destroy(orAddComponent);
            }
        }
    }

    public bool IsSlotDisabled()
    {
        return this.isDisabled;
    }

	/// <summary>
	/// An empty slot is never in the CantUse state.
	/// </summary>
	public bool IsSlotInCantUseState()
	{
		return !IsEmpty() && inventorySlotItem.itemSkillRequirementImage.skillRequirementState == ItemSkillRequirementsState.CantUse;
	}

	/// <summary>
	/// Overload that both records the flag and activates or deactivates the whole slot GameObject,
	/// hiding its children too.
	/// </summary>
	public void IsSlotShowing(bool state)
	{
        this.isSlotShowing = state;
        base.gameObject.SetActive(this.isSlotShowing);
	}

	public bool IsEmpty()
	{
		return inventorySlotItem == null;
	}

	/// <summary>
	/// Does nothing until Initialize has created the glow image.
	/// </summary>
	public void ShowGlow(bool state, Color color)
	{
		if (this.glowImage != null)
		{
			this.glowImage.gameObject.SetActive(state);
			this.glowImage.color = color;
		}
	}

	/// <summary>
	/// Fades only the quantity label through its own CanvasGroup. Turning it off removes that group
	/// instead of resetting its alpha.
	/// </summary>
	public void MakeItemQuantityShadowed(bool state, float alpha = 0.5f)
	{
		if (state)
		{
			itemQuantityText.gameObject.GetOrAddComponent<CanvasGroup>().alpha = alpha;
		}
		else
		{
			CanvasGroup component = itemQuantityText.gameObject.GetComponent<CanvasGroup>();
			if (component != null)
			{
				UnityEngine.Object.Destroy(component);
			}
		}
	}

	/// <summary>
	/// When state is false, inventoryItem is never read, which is why RemoveInventoryItem can pass
	/// null.
	/// </summary>
	public void ShowItemQuantity(bool state, InventoryItem inventoryItem)
	{
		if (state)
		{
			UpdateItemQuantity(inventoryItem);
		}
		else
		{
			this.itemQuantityText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Chooses the label by the item's own type. Medkits and stimpacks show juiceLeft with no
	/// decimals and hide at 0. Bullets show the bare count. The listed equipment types never show a
	/// count. Anything else shows "x" plus the count when it is above 0, for example 3 gives "x3".
	/// </summary>
	public void UpdateItemQuantity(InventoryItem inventoryItem)
	{
		// Both item types are cast to MedkitStats here.
		if (inventoryItem.itemStats.itemType == ItemType.Medkit || inventoryItem.itemStats.itemType == ItemType.Stimpack)
		{
			this.itemQuantityText.gameObject.SetActive(((MedkitStats)inventoryItem.itemStats).juiceLeft > 0f);
			// The "0" format rounds to a whole number: juiceLeft 12.6 shows "13", and 0.4 shows
			// "0" while the label stays visible because 0.4 > 0.
			this.itemQuantityText.text = $"{((MedkitStats)inventoryItem.itemStats).juiceLeft:0}";
		}
		else if (inventoryItem.itemStats.IsBulletItemType())
		{
			this.itemQuantityText.gameObject.SetActive(true);
			// This second call sets the final visibility: a count of 0 still shows "0", and only
			// -1 or lower hides the label.
			this.itemQuantityText.gameObject.SetActive(inventoryItem.quantity > -1);
			this.itemQuantityText.text = string.Format("{0}", inventoryItem.quantity);
		}
		else if (inventoryItem.itemStats.itemType == ItemType.Armour || inventoryItem.itemStats.itemType == ItemType.ArmourAttachment || inventoryItem.itemStats.itemType == ItemType.Boots || inventoryItem.itemStats.itemType == ItemType.BootsAttachment || inventoryItem.itemStats.itemType == ItemType.Emf || inventoryItem.itemStats.itemType == ItemType.Gun || inventoryItem.itemStats.itemType == ItemType.GunAttachment || inventoryItem.itemStats.itemType == ItemType.GunSight || inventoryItem.itemStats.itemType == ItemType.Headgear || inventoryItem.itemStats.itemType == ItemType.Lense || inventoryItem.itemStats.itemType == ItemType.Parabolic || inventoryItem.itemStats.itemType == ItemType.Sidearm || inventoryItem.itemStats.itemType == ItemType.Thermal || inventoryItem.itemStats.itemType == ItemType.Unknown)
		{
			// Counts have no meaning for single-piece gear, so the label stays hidden.
			this.itemQuantityText.gameObject.SetActive(false);
		}
		else if (this.itemQuantityText != null)
		{
			// A quantity of 0 hides the "x0" text, which is still written.
			this.itemQuantityText.gameObject.SetActive(inventoryItem.quantity > 0);
			this.itemQuantityText.text = string.Format("x{0}", inventoryItem.quantity);
		}
		if (this.itemQuantityText != null)
		{
			// Moves the label's parent to the end of the slot's children so it draws above an item
			// object parented after it.
			this.itemQuantityText.transform.parent.SetAsLastSibling();
		}
	}

	public void SetupItem(InventoryItem inventoryItem)
	{
		CreateItem(inventoryItem);
	}

	/// <summary>
	/// Reuses an existing item object. It is reparented and reset to unit scale and zero anchored
	/// position. Any previous reference is replaced without running the detach handlers.
	/// </summary>
	public void AttachItem(InventorySlotItem slotItem)
	{
		this.inventorySlotItem = slotItem;
		this.inventorySlotItem.SetSlot(this);
		this.inventorySlotItem.transform.SetParent(base.transform);
		this.inventorySlotItem.transform.localScale = Vector3.one;
		this.inventorySlotItem.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		HandleItemAttached(slotItem);
	}

	/// <summary>
	/// Dispatch uses the slot's itemType, not the item's.
	/// </summary>
	private void HandleItemAttached(InventorySlotItem inventorySlotItem)
	{
		UpdateItemQuantity(inventorySlotItem.inventoryItem);
		inventorySlotItem.itemSkillRequirementImage.UpdateItemSkillRequirementImageSize();
		// Non-Player slots stop here, after the quantity and skill-image refresh.
		if (GetInventoryType() != InventoryType.Player)
		{
			return;
		}
		if (GetItemType() == ItemType.Gun)
		{
			HandleGunAttached(inventorySlotItem);
		}
		else if (GetItemType() == ItemType.Sidearm)
		{
			HandleSidearmAttached(inventorySlotItem);
		}
		else if (GetItemType() == ItemType.GunAttachment)
		{
			HandleGunAttachmentAttached(inventorySlotItem);
		}
		else if (GetItemType() == ItemType.Headgear || GetItemType() == ItemType.Armour || GetItemType() == ItemType.Boots)
		{
			HandleBodyGearAttached(inventorySlotItem);
		}
	}

	/// <summary>
	/// Deletes the item's database record and destroys its object. Unlike DetachItem, it runs no
	/// detach handlers, so linked slots keep their contents and visibility.
	/// </summary>
	public void RemoveInventoryItem()
	{
		if (inventorySlotItem != null)
		{
			Singleton<ItemDatabase>.instance.RemoveItem(inventorySlotItem.inventoryItem);
			ShowItemQuantity(false, null);
			UnityEngine.Object.Destroy(inventorySlotItem.gameObject);
			inventorySlotItem = null;
		}
	}

	/// <summary>
	/// The handlers must run while inventorySlotItem is still set, because the gun and sidearm
	/// handlers read its stats to leave the holster. With destroyInventorySlotItem false, only the
	/// reference is dropped and the item object stays wherever it is. isFromUtility keeps the
	/// database record but still destroys the object.
	/// </summary>
	public void DetachItem(bool destroyInventorySlotItem = false, bool isFromUtility = false)
	{
		bool gunDetached = false;
		if (GetInventoryType() == InventoryType.Player)
		{
			if (GetItemType() == ItemType.Gun)
			{
				gunDetached = true;
				HandleGunDetached();
			}
			else if (GetItemType() == ItemType.Sidearm)
			{
				HandleSidearmDetached();
			}
			else if (GetItemType() == ItemType.GunAttachment)
			{
				HandleGunAttachmentDetached();
			}
			else if (GetItemType() == ItemType.Headgear || GetItemType() == ItemType.Armour || GetItemType() == ItemType.Boots)
			{
				HandleBodyGearDetached();
			}
		}
		if (destroyInventorySlotItem)
		{
			if (!isFromUtility)
			{
				// Needs a filled slot when destroying.
				Singleton<ItemDatabase>.instance.RemoveItem(inventorySlotItem.inventoryItem);
			}
			UnityEngine.Object.Destroy(inventorySlotItem.gameObject);
		}
		inventorySlotItem = null;
		if (this.itemQuantityText != null)
		{
			this.itemQuantityText.gameObject.SetActive(false);
		}
		// The attachment skill recheck for a detached gun runs only after this slot is cleared and
		// its label hidden.
		if (gunDetached)
		{
			Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().CheckSkillRequirementsForAllGunAttachments();
			Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().CheckSkillRequirementsForAllGunAttachments();
		}
	}

	/// <summary>
	/// Shows all three linked slots and retypes the bullet slot to the gun's ammo. It then
	/// auto-loads Copper bullets from the trunk and builds any built-in weapon into the attachment
	/// slot. After that it holsters the gun and rechecks attachment skills on both panels.
	/// </summary>
	private void HandleGunAttached(InventorySlotItem attachedSlotItem)
	{
		bulletInventorySlot.IsSlotShowing(true);
        attachmentInventorySlot.IsSlotShowing(true);
        sightInventorySlot.IsSlotShowing(true);
		GunStats gunStats = (GunStats)attachedSlotItem.inventoryItem.itemStats;
		bulletInventorySlot.itemType = gunStats.gunAmmoItemType;
		List<InventorySlot> trunkItemsOfType = Singleton<ItemDatabase>.instance.GetTrunkItemsOfType(bulletInventorySlot.itemType);
		if (trunkItemsOfType.Count > 0)
		{
			// Every returned trunk item is cast to BulletStats. Given a Steel stack and a Copper
			// stack of the ammo type, the Copper one moves in. If no stack is Copper, nothing
			// moves.
			InventorySlot inventorySlot = trunkItemsOfType.FirstOrNull((InventorySlot x) => ((BulletStats)x.inventorySlotItem.inventoryItem.itemStats).bulletType == BulletType.Copper);
			if (inventorySlot != null)
			{
				Singleton<ItemDatabase>.instance.MoveItem(inventorySlot.inventorySlotItem, bulletInventorySlot);
			}
		}
		if (attachedSlotItem.inventoryItem.itemStats.buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment))
		{
            BonusStat bonusAmmoBuff = attachedSlotItem.inventoryItem.itemStats.buffs.First(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);
            // The built-in weapon becomes a new item built from the buff's gunStats, with index
            // -1, quantity 0 and an empty string.
            InventoryItem inventoryItem = new InventoryItem(InventoryType.Player, -1, bonusAmmoBuff.gunStats, string.Empty, 0, PlayerInventoryItemLocation.Inventory, true);
			attachmentInventorySlot.SetupItem(inventoryItem);
			// Fades the attachment slot to half alpha through DisableSlot's CanvasGroup mode once
			// the built-in item is in place.
			attachmentInventorySlot.DisableSlot(true);
			GunStats stats = (GunStats)inventoryItem.itemStats;
			// The ammo slot linked to the slot holding the new item is retyped to the built-in
			// weapon's ammo and shown. It is not auto-loaded here, unlike the sidearm path.
			InventorySlot slotFromInventoryItem = Singleton<ItemDatabase>.instance.GetSlotFromInventoryItem(inventoryItem);
			slotFromInventoryItem.bulletInventorySlot.itemType = stats.gunAmmoItemType;
			slotFromInventoryItem.bulletInventorySlot.IsSlotShowing(true);
		}
		else
		{
			// Without a built-in weapon, re-enabling removes any fade left by a previous gun.
			attachmentInventorySlot.DisableSlot(false);
		}
		Singleton<PlayerController>.instance.GetInventory().AttachGunToHolster(gunStats);
		Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().CheckSkillRequirementsForAllGunAttachments();
		Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().CheckSkillRequirementsForAllGunAttachments();
	}

	/// <summary>
	/// Follows the gun path, with these differences. There is no sight slot. The attachment slot is
	/// shown only for a built-in weapon and hidden otherwise. The built-in weapon's ammo slot is
	/// also auto-loaded with Copper. No skill recheck runs.
	/// </summary>
	private void HandleSidearmAttached(InventorySlotItem attachedSlotItem)
	{
		bulletInventorySlot.IsSlotShowing(true);
		GunStats gunStats = (GunStats)attachedSlotItem.inventoryItem.itemStats;
		bulletInventorySlot.itemType = gunStats.gunAmmoItemType;
		List<InventorySlot> trunkItemsOfType = Singleton<ItemDatabase>.instance.GetTrunkItemsOfType(bulletInventorySlot.itemType);
		if (trunkItemsOfType.Count > 0)
		{
			InventorySlot inventorySlot = trunkItemsOfType.FirstOrNull((InventorySlot x) => ((BulletStats)x.inventorySlotItem.inventoryItem.itemStats).bulletType == BulletType.Copper);
			if (inventorySlot != null)
			{
				Singleton<ItemDatabase>.instance.MoveItem(inventorySlot.inventorySlotItem, bulletInventorySlot);
			}
		}
		if (attachedSlotItem.inventoryItem.itemStats.buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment))
		{
            BonusStat bonusAmmoBuff = attachedSlotItem.inventoryItem.itemStats.buffs.First(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);
            InventoryItem inventoryItem = new InventoryItem(InventoryType.Player, -1, bonusAmmoBuff.gunStats, string.Empty, 0, PlayerInventoryItemLocation.Inventory, true);
			attachmentInventorySlot.SetupItem(inventoryItem);
			attachmentInventorySlot.IsSlotShowing(true);
			attachmentInventorySlot.DisableSlot(true);
			GunStats gunStats2 = (GunStats)inventoryItem.itemStats;
			InventorySlot slotFromInventoryItem = Singleton<ItemDatabase>.instance.GetSlotFromInventoryItem(inventoryItem);
			slotFromInventoryItem.bulletInventorySlot.itemType = gunStats2.gunAmmoItemType;
			slotFromInventoryItem.bulletInventorySlot.IsSlotShowing(true);
			// Second auto-load, this time for the built-in weapon's own ammo type.
			List<InventorySlot> trunkItemsOfType2 = Singleton<ItemDatabase>.instance.GetTrunkItemsOfType(slotFromInventoryItem.bulletInventorySlot.itemType);
			if (trunkItemsOfType2.Count > 0)
			{
				InventorySlot inventorySlot2 = trunkItemsOfType2.FirstOrNull((InventorySlot x) => ((BulletStats)x.inventorySlotItem.inventoryItem.itemStats).bulletType == BulletType.Copper);
				if (inventorySlot2 != null)
				{
					Singleton<ItemDatabase>.instance.MoveItem(inventorySlot2.inventorySlotItem, slotFromInventoryItem.bulletInventorySlot);
				}
			}
		}
		else
		{
			attachmentInventorySlot.IsSlotShowing(false);
			attachmentInventorySlot.DisableSlot(false);
		}
		Singleton<PlayerController>.instance.GetInventory().AttachGunToHolster(gunStats);
	}

	/// <summary>
	/// An attachment that carries a weaponry buff opens its ammo slot retyped to that weapon's
	/// ammo. Plain attachments hide the slot. Nothing is pulled from the trunk here.
	/// </summary>
	private void HandleGunAttachmentAttached(InventorySlotItem attachedSlotItem)
	{
		if (attachedSlotItem.inventoryItem.itemStats.buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment))
		{
            BonusStat bonusAmmoBuff = attachedSlotItem.inventoryItem.itemStats.buffs.First(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);
            bulletInventorySlot.itemType = bonusAmmoBuff.gunStats.gunAmmoItemType;
			bulletInventorySlot.IsSlotShowing(true);
		}
		else
		{
			bulletInventorySlot.IsSlotShowing(false);
		}
	}

	/// <summary>
	/// Headgear, armour and boots expose their attachment slot once equipped.
	/// </summary>
	private void HandleBodyGearAttached(InventorySlotItem attachedSlotItem)
	{
		attachmentInventorySlot.IsSlotShowing(true);
	}

	/// <summary>
	/// Unholsters the gun and sends bullets to the first empty trunk slot that accepts them. A
	/// built-in attachment is cleared in place, while a separate one sends its own ammo and then
	/// itself to the trunk. The sight goes to the trunk next, and finally all three linked slots
	/// are hidden.
	/// </summary>
	private void HandleGunDetached()
	{
		Singleton<PlayerController>.instance.GetInventory().DetachGunFromHolster((GunStats)inventorySlotItem.inventoryItem.itemStats);
		if (!bulletInventorySlot.IsEmpty())
		{
			InventorySlot firstEmptyItemSlot = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, bulletInventorySlot.inventorySlotItem.inventoryItem);
			Singleton<ItemDatabase>.instance.MoveItem(bulletInventorySlot.inventorySlotItem, firstEmptyItemSlot);
		}
		if (!attachmentInventorySlot.IsEmpty())
		{
			if (attachmentInventorySlot.inventorySlotItem.inventoryItem.isChildOfItem)
			{
				attachmentInventorySlot.inventorySlotItem.Clear();
				// Detaches without destroying. When that slot's itemType is GunAttachment, this
				// nested call runs HandleGunAttachmentDetached, which also empties its bullet
				// slot.
				attachmentInventorySlot.DetachItem();
			}
			else
			{
				// The attachment's ammo is moved first, while the attachment is still in this
				// slot's linked chain.
				if (!attachmentInventorySlot.bulletInventorySlot.IsEmpty())
				{
					InventorySlot firstEmptyItemSlot2 = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, attachmentInventorySlot.bulletInventorySlot.inventorySlotItem.inventoryItem);
					Singleton<ItemDatabase>.instance.MoveItem(attachmentInventorySlot.bulletInventorySlot.inventorySlotItem, firstEmptyItemSlot2);
				}
				InventorySlot firstEmptyItemSlot3 = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, attachmentInventorySlot.inventorySlotItem.inventoryItem);
				Singleton<ItemDatabase>.instance.MoveItem(attachmentInventorySlot.inventorySlotItem, firstEmptyItemSlot3);
			}
		}
        if (!sightInventorySlot.IsEmpty())
        {
            InventorySlot firstEmptyItemSlot4 = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, sightInventorySlot.inventorySlotItem.inventoryItem);
            Singleton<ItemDatabase>.instance.MoveItem(this.sightInventorySlot.inventorySlotItem, firstEmptyItemSlot4);
        }
        bulletInventorySlot.IsSlotShowing(false);
		attachmentInventorySlot.IsSlotShowing(false);
        sightInventorySlot.IsSlotShowing(false);
	}

	/// <summary>
	/// The gun-detach sequence minus the sight slot.
	/// </summary>
	private void HandleSidearmDetached()
	{
		Singleton<PlayerController>.instance.GetInventory().DetachGunFromHolster((GunStats)inventorySlotItem.inventoryItem.itemStats);
		if (!bulletInventorySlot.IsEmpty())
		{
			InventorySlot firstEmptyItemSlot = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, bulletInventorySlot.inventorySlotItem.inventoryItem);
			Singleton<ItemDatabase>.instance.MoveItem(bulletInventorySlot.inventorySlotItem, firstEmptyItemSlot);
		}
		if (!attachmentInventorySlot.IsEmpty())
		{
			if (attachmentInventorySlot.inventorySlotItem.inventoryItem.isChildOfItem)
			{
				attachmentInventorySlot.inventorySlotItem.Clear();
				attachmentInventorySlot.DetachItem();
			}
			else
			{
				if (!attachmentInventorySlot.bulletInventorySlot.IsEmpty())
				{
					InventorySlot firstEmptyItemSlot2 = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, attachmentInventorySlot.bulletInventorySlot.inventorySlotItem.inventoryItem);
					Singleton<ItemDatabase>.instance.MoveItem(attachmentInventorySlot.bulletInventorySlot.inventorySlotItem, firstEmptyItemSlot2);
				}
				InventorySlot firstEmptyItemSlot3 = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, attachmentInventorySlot.inventorySlotItem.inventoryItem);
				Singleton<ItemDatabase>.instance.MoveItem(attachmentInventorySlot.inventorySlotItem, firstEmptyItemSlot3);
			}
		}
		bulletInventorySlot.IsSlotShowing(false);
		attachmentInventorySlot.IsSlotShowing(false);
	}

	/// <summary>
	/// Returns the attachment's ammo to the trunk and hides its ammo slot.
	/// </summary>
	private void HandleGunAttachmentDetached()
	{
		if (!bulletInventorySlot.IsEmpty())
		{
			InventorySlot firstEmptyItemSlot = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, bulletInventorySlot.inventorySlotItem.inventoryItem);
			Singleton<ItemDatabase>.instance.MoveItem(bulletInventorySlot.inventorySlotItem, firstEmptyItemSlot);
		}
		bulletInventorySlot.IsSlotShowing(false);
	}

	/// <summary>
	/// Returns any gear attachment to the trunk, then hides the attachment slot.
	/// </summary>
	private void HandleBodyGearDetached()
	{
		if (!attachmentInventorySlot.IsEmpty())
		{
			InventorySlot firstEmptyItemSlot = Singleton<ItemDatabase>.instance.GetFirstEmptyItemSlot(InventoryType.Trunk, attachmentInventorySlot.inventorySlotItem.inventoryItem);
			Singleton<ItemDatabase>.instance.MoveItem(attachmentInventorySlot.inventorySlotItem, firstEmptyItemSlot);
		}
		attachmentInventorySlot.IsSlotShowing(false);
	}

	/// <summary>
	/// A filled slot with item data refreshes the skill state and quantity. A filled slot whose
	/// data is null calls the item's own DetachItem. An empty slot hides the quantity label.
	/// </summary>
	public void UpdateSlot()
	{
		if (!IsEmpty())
		{
			if (this.inventorySlotItem.inventoryItem != null)
			{
				this.inventorySlotItem.UpdateSkillRequirementState();
				this.inventorySlotItem.UpdateItemQuantity();
			}
			else
			{
				this.inventorySlotItem.DetachItem();
			}
		}
		else
		{
			this.itemQuantityText.gameObject.SetActive(false);
		}
	}

	public void HideItemStatsWindow()
	{
		if (!IsEmpty())
		{
			this.inventorySlotItem.HideStatsWindow();
		}
	}

	/// <summary>
	/// Builds a new item object from the Prefabs singleton and places it like AttachItem does. The
	/// item is linked back to this slot through its SetupItem rather than SetSlot.
	/// </summary>
	private void CreateItem(InventoryItem inventoryItem)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Singleton<Prefabs>.instance.InventorySlotItem);
		gameObject.transform.SetParent(base.transform);
		gameObject.transform.localScale = Vector3.one;
		gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		this.inventorySlotItem = gameObject.GetComponent<InventorySlotItem>();
		this.inventorySlotItem.SetupItem(inventoryItem, this);
		HandleItemAttached(this.inventorySlotItem);
	}

	/// <summary>
	/// Stores location and position without touching the item or visuals.
	/// </summary>
	public void SetupSlot(PlayerInventoryItemLocation itemLocation, int slotPosition)
	{
		this.itemLocation = itemLocation;
		this.slotPosition = slotPosition;
	}

	/// <summary>
	/// Needs a child named "Text" and a Button on this object. Clearing highlightedSprite stops
	/// sprite swaps on hover. The lock check must follow SetupLockedBySkillGo, because locking
	/// activates lockedBySkillImage.
	/// </summary>
	public virtual void Initialize()
	{
		this.slotBackgroundNameText = base.transform.FindChild("Text").GetComponent<Text>();
		GameObject gameObject = UnityEngine.Object.Instantiate(quantityTextPrefab, base.transform);
		gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		this.itemQuantityText = gameObject.GetComponentInChildren<Text>();
		this.itemQuantityText.gameObject.SetActive(false);
		SpriteState spriteState = base.GetComponent<Button>().spriteState;
		spriteState.highlightedSprite = null;
		base.GetComponent<Button>().spriteState = spriteState;
		SetupGlowGo();
		SetupLockedBySkillGo();
		if (requiredSkill != null && !Singleton<GameDataController>.instance.IsSkillUnlocked(requiredSkill))
		{
			LockSlotFromSkillRequirement(true);
		}
		if (hideSlot)
		{
			IsSlotShowing(false);
		}
	}

	/// <summary>
	/// Sets the held item's skill graphic and needs a filled slot. An attachment with its own
	/// weapon follows that weapon's required skill. A plain attachment is None without a gun; with
	/// a gun, it is None only for machine guns or rifles whose attachment skill is unlocked, else
	/// CantUse. Sights follow gunAttachment1Skill, and other types are left untouched.
	/// </summary>
	public void CheckGunAttachmentItemsForSkills(InventoryItem gunInventoryItem)
	{
		if (this.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunAttachment)
		{
			if (this.inventorySlotItem.inventoryItem.itemStats.HasWeaponryAttachment())
			{
				if (this.inventorySlotItem.inventoryItem.itemStats.HasSkillRequirement())
				{
					if (Singleton<GameDataController>.instance.IsSkillUnlocked(this.inventorySlotItem.inventoryItem.itemStats.requiredSkill))
					{
						this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
					}
					else
					{
						// A missing skill gives CantUse only when the item needs the skill to be
						// used; otherwise it gives HasDebuffs.
						this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState((!this.inventorySlotItem.inventoryItem.itemStats.HasSkillRequirementToUse()) ? ItemSkillRequirementsState.HasDebuffs : ItemSkillRequirementsState.CantUse);
					}
				}
				else
				{
					this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
				}
			}
			else if (gunInventoryItem == null)
			{
				this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
			}
			else
			{
				GunStats gunStats = (GunStats)gunInventoryItem.itemStats;
				if (gunStats.IsMachineGun() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill))
				{
					this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
				}
				else if (gunStats.IsRifle() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill))
				{
					this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
				}
				else
				{
					this.inventorySlotItem.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.CantUse);
				}
			}
        } 
		else if (this.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunSight)
		{
			ItemSkillRequirementImage itemSkillRequirementImage = this.inventorySlotItem.itemSkillRequirementImage;
			ItemSkillRequirementsState state;
			if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gunAttachment1Skill))
			{
				state = ItemSkillRequirementsState.None;
			}
			else
			{
				state = ItemSkillRequirementsState.CantUse;
			}
			itemSkillRequirementImage.SetGraphicsBasedOnState(state);
		}
	}

	/// <summary>
	/// Locks or unlocks the slot itself, judged by the slot's itemType. For GunAttachment slots,
	/// grenadeLaunchersDamageSkill unlocks the slot whatever the gun. With a gun, machine guns and
	/// rifles unlock on their attachment skills and others lock. A GunSight slot locks exactly when
	/// gunAttachment1Skill is not unlocked.
	/// </summary>
	public void CheckGunAttachmentSlotsForSkillLocks(InventoryItem gunInventoryItem)
	{
		if (itemType == ItemType.GunAttachment)
		{
			if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.grenadeLaunchersDamageSkill))
			{
				LockSlotFromSkillRequirement(false);
			}
			else if (gunInventoryItem != null)
			{
				GunStats gunStats = (GunStats)gunInventoryItem.itemStats;
				if (gunStats.IsMachineGun() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill))
				{
					LockSlotFromSkillRequirement(false);
				}
				else if (gunStats.IsRifle() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill))
				{
					LockSlotFromSkillRequirement(false);
				}
				else
				{
					LockSlotFromSkillRequirement(true);
				}
			}
		}
		else if (itemType == ItemType.GunSight)
		{
			LockSlotFromSkillRequirement(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gunAttachment1Skill));
		}
	}

	/// <summary>
	/// Overlay sized to the slot's sizeDelta, anchored at the slot's top-left corner with zero
	/// offset, so the prefab's pivot sets where it lands. It starts hidden until a lock activates
	/// it.
	/// </summary>
	private void SetupLockedBySkillGo()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Singleton<Prefabs>.instance.InventorySlotLockedBySkill);
		this.lockedBySkillImage = gameObject.GetComponent<Image>();
		this.lockedBySkillImage.transform.SetParent(base.transform);
		this.lockedBySkillImage.gameObject.SetActive(false);
		RectTransform component = this.lockedBySkillImage.GetComponent<RectTransform>();
		component.anchorMin = new Vector2(0f, 1f);
		component.anchorMax = new Vector2(0f, 1f);
		component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
		component.anchoredPosition = Vector2.zero;
		component.transform.localScale = Vector3.one;
		if (itemType == ItemType.GunAttachment || itemType == ItemType.GunSight || itemType == ItemType.Lense || itemType == ItemType.ArmourAttachment || itemType == ItemType.BootsAttachment)
		{
			// These five attachment-style slot types get alpha 0.216; other types keep the
			// prefab's alpha.
			MyExtensions.SetAlpha(lockedBySkillImage, 0.216f);
		}
	}

	/// <summary>
	/// Same layout as the lock overlay. The glow is created first, so the overlay, parented later,
	/// draws above it.
	/// </summary>
	private void SetupGlowGo()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Singleton<Prefabs>.instance.InventorySlotGlow);
		glowImage = gameObject.GetComponent<Image>();
		glowImage.transform.SetParent(base.transform);
		glowImage.gameObject.SetActive(false);
		RectTransform component = glowImage.GetComponent<RectTransform>();
		component.anchorMin = new Vector2(0f, 1f);
		component.anchorMax = new Vector2(0f, 1f);
		component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
		component.anchoredPosition = Vector2.zero;
		component.transform.localScale = Vector3.one;
	}
}
