/*
 * Drives one inventory, storage, trunk or crafting-recipe UI slot that shows either an ItemData
 * item or a JournalItemData clue, and keeps the bound data record in step with saved game data.
 * Adding an item writes the slot's location and position onto the record, may persist it, rebuilds
 * the quantity label and refreshes the skill-requirement overlay. In an Inventory slot it then
 * runs type-specific handlers that show and retype the linked bullet, attachment and sight slots,
 * pull matching Copper ammo in from the trunk, and move now-unusable items out to trunk or storage
 * through other slots' RemoveItemData and AddItemData. A CraftingRecipe slot instead reports its
 * contents as recipe progress and refreshes the crafting button. Init must run before
 * UpdateSlotLockedState, because LockSlotFromSkillRequirement uses the lock overlay Init creates,
 * and before ClearSlot can restore the background sprite.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemDataUiSlot :
    MonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerDownHandler
{
    /// <summary>
    /// True when the slot holds a journal clue rather than an item; AddJournalItemData sets it, and
    /// AddItemData and ClearSlot clear it.
    /// </summary>
    public bool isClue { get; private set; }

    /// <summary>
    /// Set only by SetIsClueSlot; no code in this class clears it.
    /// </summary>
    public bool isClueSlot { get; private set; }

    /// <summary>
    /// Set by SetupCraftingSlot and passed back to UpdateCraftingRecipeProgress whenever a
    /// CraftingRecipe slot's contents change.
    /// </summary>
    public CraftingRecipeStats craftingRecipe { get; private set; }

    public CraftingRecipeItemSlot craftingRecipeItemSlot { get; private set; }

    /// <summary>
    /// Child object that shows the icon; adding shows it, and ClearSlot hides it and returns it
    /// under this slot.
    /// </summary>
    public GameObject itemGo;

    public Image iconImage;

    public Image highlightImage;

    /// <summary>
    /// True after any Add call and false after ClearSlot; pointer hover and press do nothing while
    /// it is false.
    /// </summary>
    public bool hasItem { get; private set; }

    /// <summary>
    /// Recorded by ShowSlot so that DisableSlot does not make a hidden slot visible again.
    /// </summary>
    public bool isHidden { get; private set; }

    public bool isDisabled { get; private set; }

    public ItemData itemData { get; private set; }

    /// <summary>
    /// Set in Setup and written onto an added record when shouldChangeSlotPosition is true.
    /// </summary>
    public int slotPosition { get; private set; }

    /// <summary>
    /// For bullet slots this is overwritten at runtime with the owning gun's ammo type. For
    /// GunAttachment it selects the special branch in UpdateSlotLockedState.
    /// </summary>
    public ItemType slotItemType;

    /// <summary>
    /// Decides what happens after an add or remove: Inventory runs the attach and detach handlers,
    /// and CraftingRecipe reports recipe progress.
    /// </summary>
    public PlayerInventoryItemLocation itemLocation;

    public bool isSlotLockedFromSkillRequirement { get; private set; }

    public bool isAmmoAndAttachmentSlot;

    public int forcedSlotPosition;

    /// <summary>
    /// Linked child slots that the handlers below show, hide and retype when this slot holds a gun,
    /// sidearm, gun attachment or body gear.
    /// </summary>
    public ItemDataUiSlot bulletSlot;

    public ItemDataUiSlot attachmentSlot;

    public ItemDataUiSlot sightSlot;

    /// <summary>
    /// When assigned and not unlocked, UpdateSlotLockedState locks a slot whose type is not
    /// GunAttachment.
    /// </summary>
    public SkillUpgradeStats requiredSkill;

    /// <summary>
    /// Added lazily by ShowSlot or DisableSlot; its alpha handles both hiding (0) and dimming
    /// (0.5).
    /// </summary>
    private CanvasGroup canvasGroup;

    public GameObject quantityTextPrefab;

    /// <summary>
    /// Recreated from quantityTextPrefab on every add and destroyed by ClearSlot.
    /// </summary>
    private GameObject quantityTextGo;

    private Text quantityText;

    public JournalItemData journalItemData { get; private set; }

    /// <summary>
    /// May be assigned in the editor; otherwise it is instantiated on first use by the
    /// skill-requirement update methods.
    /// </summary>
    public ItemSkillRequirementImage itemSkillRequirementImage;

    private Image lockedBySkillImage;

    /// <summary>
    /// Captured in Init so ClearSlot can restore the background after a clue has replaced it with a
    /// clue-type sprite.
    /// </summary>
    private Sprite slotStartSprite;

    /// <summary>
    /// Marks an attachment created from a gun's WeaponryAttachment buff. When the gun is detached,
    /// that slot is cleared instead of its item being moved to the trunk or storage.
    /// </summary>
    public bool isAutoAttachmentItem { get; private set; }

    /// <summary>
    /// Static, so it is shared by every slot and outlives any one instance.
    /// </summary>
    private static List<GameObject> statsGos = new List<GameObject>();

    /// <summary>
    /// Replaces the shared list with a new empty one, so entries left over from earlier slots are
    /// dropped.
    /// </summary>
    public static void ResetStaticVariables()
    {
        ItemDataUiSlot.statsGos = new List<GameObject>();
    }

    /// <summary>
    /// Restores what the saved crafting data says is attached to this recipe slot. If both an item
    /// and a clue are flagged, the item wins. If the slot data is missing or neither flag is set,
    /// the slot is left as it is.
    /// </summary>
    public void SetupCraftingSlot(CraftingRecipeStats recipe, CraftingRecipeItemSlot recipeItemSlot)
    {
        this.craftingRecipe = recipe;
        this.craftingRecipeItemSlot = recipeItemSlot;
        CraftingRecipeItemSlotData craftingRecipeItemSlotData = Singleton<GameDataController>.instance.gameData.craftingData.GetCraftingRecipeItemSlotData(recipe, recipeItemSlot);
        if (craftingRecipeItemSlotData != null)
        {
            if (craftingRecipeItemSlotData.hasItemDataAttached)
            {
                // shouldChangeSlotPosition is false so the saved record keeps its own position.
                // Because this is a CraftingRecipe slot, AddItemData reports the same item back as
                // recipe progress.
                this.AddItemData(craftingRecipeItemSlotData.currentAttachedItemData, false, true);
            }
            else if (craftingRecipeItemSlotData.hasJournalItemDataAttached)
            {
                this.AddJournalItemData(craftingRecipeItemSlotData.currentAttachedJournalItemData, true);
            }
        }
    }

    /// <summary>
    /// Returns false for an empty slot. Emptiness is judged only by itemData, so a slot holding
    /// only a clue never counts as unusable.
    /// </summary>
    public bool IsSlotInCantUseState()
    {
        return !this.IsEmpty() && this.itemSkillRequirementImage.skillRequirementState == ItemSkillRequirementsState.CantUse;
    }

    private bool IsEmpty()
    {
        return this.itemData == null;
    }

    public void SetIsClueSlot()
    {
        this.isClueSlot = true;
    }

    /// <summary>
    /// Merges an incoming stack into this slot. With forcedQuantity &lt;= 0 the whole incoming
    /// quantity is added and the incoming record is deleted; otherwise only forcedQuantity is added
    /// and the incoming record is kept. For example, with 5 held and 3 incoming: -1 gives 8 and
    /// removes the source, while 2 gives 7 and leaves the source in place.
    /// </summary>
    public void StackItem(ItemData itemData, int forcedQuantity = -1)
    {
        this.itemData.quantity += ((forcedQuantity <= 0) ? itemData.quantity : forcedQuantity);
        this.quantityText.text = string.Format("x{0}", this.itemData.quantity);
        // The "xN" label is shown only when the quantity is above 1.
        this.quantityText.gameObject.SetActive(this.itemData.quantity > 1);
        if (forcedQuantity <= 0)
        {
            Singleton<GameDataController>.instance.RemoveItemData(itemData, 0);
        }
        Singleton<GameDataController>.instance.SaveGame();
    }

    /// <summary>
    /// Unlike StackItem, a clue stack is always merged whole and its source record is always
    /// removed.
    /// </summary>
    public void StackJournalItem(JournalItemData journalItemData)
    {
        this.journalItemData.quantity += journalItemData.quantity;
        this.quantityText.text = string.Format("x{0}", this.journalItemData.quantity);
        this.quantityText.gameObject.SetActive(this.journalItemData.quantity > 1);
        Singleton<GameDataController>.instance.RemoveJournalItemData(journalItemData, 0);
        Singleton<GameDataController>.instance.SaveGame();
    }

    /// <summary>
    /// Shows an item during character creation. It does not write the location or position, does
    /// not save, and runs no attachment handlers. It judges skill requirements against the given
    /// starting skills rather than the unlocked ones.
    /// </summary>
    public void AddItemDataForCharacterCreation(ItemData itemData, List<SkillUpgradeStats> startingSkills)
    {
        this.hasItem = true;
        this.isClue = false;
        this.itemData = itemData;
        this.itemGo.SetActive(true);
        this.itemGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        this.iconImage.sprite = this.itemData.itemStats.icon;
        this.iconImage.SetNativeSize();
        // The old label is destroyed first so that repeated adds do not pile up label objects.
        if (this.quantityTextGo != null)
        {
            UnityEngine.Object.Destroy(this.quantityTextGo);
        }
        this.quantityTextGo = UnityEngine.Object.Instantiate<GameObject>(this.quantityTextPrefab, base.transform);
        this.quantityTextGo.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        this.quantityText = this.quantityTextGo.GetComponentInChildren<Text>();
        this.quantityText.text = string.Format("x{0}", this.itemData.quantity);
        this.quantityText.gameObject.SetActive(this.itemData.quantity > 1);
        this.UpdateSkillRequirementStateCharacterCreation(itemData.itemStats, startingSkills);
    }

    /// <summary>
    /// Here the held gun is the item itself when it is a Gun, and null otherwise; it is not looked
    /// up in the saved inventory.
    /// </summary>
    private void UpdateSkillRequirementStateCharacterCreation(ItemStats itemStats, List<SkillUpgradeStats> startingSkills)
    {
        if (this.itemSkillRequirementImage == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Singleton<Prefabs>.instance.ItemSkillRequirementImage, base.transform);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            component.anchoredPosition = Vector3.zero;
            // The overlay is sized to match this slot's rect.
            component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
            this.itemSkillRequirementImage = gameObject.GetComponent<ItemSkillRequirementImage>();
        }
        this.itemSkillRequirementImage.UpdateItemSkillRequirementImageSize(true);
        GunStats itemHoldingGun = null;
        if (itemStats.itemType == ItemType.Gun)
        {
            itemHoldingGun = (GunStats)itemStats;
        }
        this.itemSkillRequirementImage.UpdateStateCharacterCreation(this.itemData.itemStats, itemHoldingGun, startingSkills);
    }

    /// <summary>
    /// autoAttachItems also controls whether UpdateItemData and SaveGame run. Passing false skips
    /// both, and also makes the gun and sidearm handlers neither fetch ammo nor evict items.
    /// </summary>
    public void AddItemData(ItemData itemData, bool shouldChangeSlotPosition = true, bool autoAttachItems = true)
    {
        this.hasItem = true;
        this.isClue = false;
        this.itemData = itemData;
        // On a location change the position is overwritten only on request, so a caller passing
        // false keeps the record's existing slotPosition.
        if (this.itemData.itemLocation != this.itemLocation)
        {
            this.itemData.itemLocation = this.itemLocation;
            if (shouldChangeSlotPosition)
            {
                this.itemData.slotPosition = this.slotPosition;
            }
        }
        else if (shouldChangeSlotPosition && this.itemData.slotPosition != this.slotPosition)
        {
            this.itemData.slotPosition = this.slotPosition;
        }
        if (autoAttachItems)
        {
            Singleton<GameDataController>.instance.UpdateItemData(itemData);
            Singleton<GameDataController>.instance.SaveGame();
        }
        this.itemGo.SetActive(true);
        this.itemGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        this.iconImage.sprite = this.itemData.itemStats.icon;
        this.iconImage.SetNativeSize();
        if (this.quantityTextGo != null)
        {
            UnityEngine.Object.Destroy(this.quantityTextGo);
        }
        this.quantityTextGo = UnityEngine.Object.Instantiate<GameObject>(this.quantityTextPrefab, base.transform);
        this.quantityTextGo.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        this.quantityText = this.quantityTextGo.GetComponentInChildren<Text>();
        this.quantityText.text = string.Format("x{0}", this.itemData.quantity);
        this.quantityText.gameObject.SetActive(this.itemData.quantity > 1);
        // This must come after itemData is assigned, because UpdateSkillRequirementState reads
        // itemData.itemStats.
        this.UpdateSkillRequirementState();
        if (this.itemLocation == PlayerInventoryItemLocation.Inventory)
        {
            this.HandleItemAttached(this.itemData.itemStats, autoAttachItems);
        }
        else if (this.itemLocation == PlayerInventoryItemLocation.CraftingRecipe)
        {
            Singleton<GameDataController>.instance.UpdateCraftingRecipeProgress(this.craftingRecipe, this.craftingRecipeItemSlot, itemData, null);
            Singleton<SafeHouseController>.instance.craftingTable.UpdateCraftingButtonState();
        }
    }

    /// <summary>
    /// Finds the first Gun-type item in the Inventory location and passes its stats as the held
    /// gun, or null when there is none. ItemSkillRequirementImage then decides this item's
    /// requirement state against that gun.
    /// </summary>
    public void UpdateSkillRequirementState()
    {
        if (this.itemSkillRequirementImage == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Singleton<Prefabs>.instance.ItemSkillRequirementImage, base.transform);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            component.anchoredPosition = Vector3.zero;
            component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
            this.itemSkillRequirementImage = gameObject.GetComponent<ItemSkillRequirementImage>();
        }
        this.itemSkillRequirementImage.UpdateItemSkillRequirementImageSize(true);
        ItemData itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.items
			where x.itemLocation == PlayerInventoryItemLocation.Inventory && x.itemStats.itemType == ItemType.Gun
			select x).FirstOrNull<ItemData>();
        GunStats itemHoldingGun = null;
        if (itemData != null)
        {
            itemHoldingGun = (GunStats)itemData.itemStats;
        }
        this.itemSkillRequirementImage.UpdateState(this.itemData.itemStats, itemHoldingGun);
    }

    /// <summary>
    /// Unlike AddItemData, this persists only when the clue's location or position actually
    /// changes, and it runs no attachment handlers.
    /// </summary>
    public void AddJournalItemData(JournalItemData journalItemData, bool shouldChangeSlotPosition = true)
    {
        this.hasItem = true;
        this.isClue = true;
        this.journalItemData = journalItemData;
        if (this.journalItemData.itemLocation != this.itemLocation)
        {
            this.journalItemData.itemLocation = this.itemLocation;
            if (shouldChangeSlotPosition)
            {
                this.journalItemData.slotPosition = this.slotPosition;
            }
            Singleton<GameDataController>.instance.UpdateJournalItemData(journalItemData);
            Singleton<GameDataController>.instance.SaveGame();
        }
        else if (shouldChangeSlotPosition && this.journalItemData.slotPosition != this.slotPosition)
        {
            this.journalItemData.slotPosition = this.slotPosition;
            Singleton<GameDataController>.instance.UpdateJournalItemData(journalItemData);
            Singleton<GameDataController>.instance.SaveGame();
        }
        this.itemGo.SetActive(true);
        // First throws if GameSettings has no background sprite for this clue type. The slot
        // background stays replaced until ClearSlot restores slotStartSprite.
        base.GetComponent<Image>().sprite = (from x in Singleton<GameSettings>.instance.JournalItemSlotBgSprites
			where x.clueType == this.journalItemData.clueStats.ClueType
			select x).First<JournalItemSlotBgContainer>().sprite;
        this.iconImage.sprite = this.journalItemData.clueStats.IconSprite;
        // The "Bg" child is optional; when present it gets the same clue-type sprite.
        Transform transform = this.itemGo.transform.FindChild("Bg");
        if (transform != null)
        {
            transform.GetComponent<Image>().sprite = (from x in Singleton<GameSettings>.instance.JournalItemSlotBgSprites
				where x.clueType == this.journalItemData.clueStats.ClueType
				select x).First<JournalItemSlotBgContainer>().sprite;
        }
        if (this.quantityTextGo != null)
        {
            UnityEngine.Object.Destroy(this.quantityTextGo);
        }
        this.quantityTextGo = UnityEngine.Object.Instantiate<GameObject>(this.quantityTextPrefab, base.transform);
        this.quantityTextGo.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        this.quantityText = this.quantityTextGo.GetComponentInChildren<Text>();
        this.quantityText.text = string.Format("x{0}", this.journalItemData.quantity);
        this.quantityText.gameObject.SetActive(this.journalItemData.quantity > 1);
        if (this.itemLocation == PlayerInventoryItemLocation.CraftingRecipe)
        {
            Singleton<GameDataController>.instance.UpdateCraftingRecipeProgress(this.craftingRecipe, this.craftingRecipeItemSlot, null, journalItemData);
            Singleton<SafeHouseController>.instance.craftingTable.UpdateCraftingButtonState();
        }
    }

    /// <summary>
    /// The detach handlers run before ClearSlot so that linked items can be moved out while this
    /// slot still knows what it held. An Inventory slot holding only a clue has a null itemData, so
    /// no handler runs for it.
    /// </summary>
    public void RemoveItemData()
    {
        if (this.itemLocation == PlayerInventoryItemLocation.Inventory)
        {
            if (this.itemData != null)
            {
                this.HandleItemDetached(this.itemData.itemStats);
            }
        }
        else if (this.itemLocation == PlayerInventoryItemLocation.CraftingRecipe)
        {
            // Passing null for both item and clue tells the recipe that this ingredient slot is
            // now empty.
            Singleton<GameDataController>.instance.UpdateCraftingRecipeProgress(this.craftingRecipe, this.craftingRecipeItemSlot, null, null);
            Singleton<SafeHouseController>.instance.craftingTable.UpdateCraftingButtonState();
        }
        this.ClearSlot();
    }

    /// <summary>
    /// Resets only the visuals and flags; it does not change saved data, so the caller must update
    /// the records itself.
    /// </summary>
    public void ClearSlot()
    {
        this.itemData = null;
        this.journalItemData = null;
        this.hasItem = false;
        this.isClue = false;
        this.isAutoAttachmentItem = false;
        base.GetComponent<Image>().sprite = this.slotStartSprite;
        this.itemGo.SetActive(false);
        // Returns itemGo under this slot in case it was reparented elsewhere, as
        // PutItemDataItemBack also does.
        this.itemGo.transform.SetParent(base.transform);
        this.itemGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        if (this.quantityTextGo != null)
        {
            // The reference is not nulled, but Unity's overloaded equality makes a destroyed
            // object compare equal to null, so later checks still pass.
            UnityEngine.Object.Destroy(this.quantityTextGo);
        }
        if (this.itemSkillRequirementImage != null)
        {
            this.itemSkillRequirementImage.SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
        }
        if (this.lockedBySkillImage != null)
        {
            this.lockedBySkillImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// First throws if no background sprite is configured for clueType.
    /// </summary>
    public void SetClueSlotBgImageTypeForCraftingRecipes(ClueType clueType)
    {
        base.GetComponent<Image>().sprite = (from x in Singleton<GameSettings>.instance.JournalItemSlotBgSprites
			where x.clueType == clueType
			select x).First<JournalItemSlotBgContainer>().sprite;
    }

    /// <summary>
    /// SetAsFirstSibling draws itemGo beneath later siblings, such as the quantity label and the
    /// overlays, because Unity UI renders earlier siblings first.
    /// </summary>
    public void PutItemDataItemBack()
    {
        this.itemGo.transform.SetParent(base.transform);
        this.itemGo.transform.SetAsFirstSibling();
        this.itemGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    /// <summary>
    /// Expects a quantity label to exist, so it needs an item added first. False removes the
    /// CanvasGroup entirely, which returns the label to full opacity.
    /// </summary>
    public void MakeQuantityTextShadowed(bool state)
    {
        if (state)
        {
            this.quantityText.gameObject.GetOrAddComponent<CanvasGroup>().alpha = Singleton<SafeHouseItemDragController>.instance.slotShadowedItemAlpha;
        }
        else
        {
            CanvasGroup component = this.quantityText.gameObject.GetComponent<CanvasGroup>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
            }
        }
    }

    /// <summary>
    /// For GunAttachment slots: if grenadeLaunchersDamageSkill is unlocked the slot is unlocked.
    /// Otherwise the first Inventory gun decides: a machine gun with machineGunAttachment2Skill or
    /// a rifle with rifleAttachment2Skill unlocks it, and any other gun locks it. If no gun is in
    /// the inventory, the lock state is left unchanged.
    /// </summary>
    public void UpdateSlotLockedState()
    {
        if (this.slotItemType == ItemType.GunAttachment)
        {
            if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.grenadeLaunchersDamageSkill))
            {
                this.LockSlotFromSkillRequirement(false);
            }
            else
            {
                ItemData itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.items
					where x.itemLocation == PlayerInventoryItemLocation.Inventory && x.itemStats.itemType == ItemType.Gun
					select x).FirstOrNull<ItemData>();
                GunStats gunStats = null;
                if (itemData != null)
                {
                    gunStats = (GunStats)itemData.itemStats;
                }
                if (gunStats != null)
                {
                    if ((gunStats.IsMachineGun() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill)) || (gunStats.IsRifle() && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill)))
                    {
                        this.LockSlotFromSkillRequirement(false);
                    }
                    else
                    {
                        this.LockSlotFromSkillRequirement(true);
                    }
                }
            }
        }
        else
        {
            // A null requiredSkill always unlocks the slot.
            this.LockSlotFromSkillRequirement(this.requiredSkill != null && !Singleton<GameDataController>.instance.IsSkillUnlocked(this.requiredSkill));
        }
    }

    /// <summary>
    /// A locked slot ignores OnPointerDown. This needs the overlay created by Init.
    /// </summary>
    private void LockSlotFromSkillRequirement(bool state)
    {
        this.isSlotLockedFromSkillRequirement = state;
        this.lockedBySkillImage.gameObject.SetActive(state);
    }

    /// <summary>
    /// Hiding only sets alpha to 0; the GameObject stays active and the CanvasGroup's raycast
    /// settings are untouched. Showing sets alpha to 1 even when isDisabled is set, although
    /// isDisabled still blocks presses.
    /// </summary>
    public void ShowSlot(bool state)
    {
        if (this.canvasGroup == null)
        {
            this.canvasGroup = base.gameObject.GetOrAddComponent<CanvasGroup>();
        }
        this.isHidden = !state;
        this.canvasGroup.alpha = ((!state) ? 0f : 1f);
    }

    /// <summary>
    /// The flag is recorded even while the slot is hidden, but the alpha is changed only when it is
    /// visible, so a hidden slot stays at 0.
    /// </summary>
    public void DisableSlot(bool state)
    {
        if (this.canvasGroup == null)
        {
            this.canvasGroup = base.gameObject.GetOrAddComponent<CanvasGroup>();
        }
        this.isDisabled = state;
        if (!this.isHidden)
        {
            this.canvasGroup.alpha = ((!state) ? 1f : 0.5f);
        }
    }

    /// <summary>
    /// A hover colour overrides the drop colours. Otherwise closestSlot picks the selected-slot
    /// colour over the can-drop colour. SetAsFirstSibling keeps the highlight drawn behind the
    /// item.
    /// </summary>
    public void ShowHighlightForDrop(bool state, bool closestSlot = false, bool isHover = false)
    {
        if (this.highlightImage == null || this.highlightImage.gameObject == null)
        {
            return;
        }
        this.highlightImage.transform.SetAsFirstSibling();
        this.highlightImage.gameObject.SetActive(state);
        if (!isHover)
        {
            this.highlightImage.color = ((!closestSlot) ? Singleton<SafeHouseItemDragController>.instance.itemCanDropSlotColor : Singleton<SafeHouseItemDragController>.instance.itemSelectedSlotColor);
        }
        else
        {
            this.highlightImage.color = Singleton<SafeHouseItemDragController>.instance.itemHoverSlotColor;
        }
    }

    /// <summary>
    /// Empty slots show nothing. The item popup's last argument is true only when the record's
    /// location is Inventory.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.hasItem)
        {
            if (this.isClue)
            {
                Singleton<SafeHouseItemDragController>.instance.MouseHoverClue(this);
                Singleton<MainMenuController>.instance.itemDataInfoPopup.Show(base.transform.position, this.journalItemData);
            }
            else
            {
                Singleton<SafeHouseItemDragController>.instance.MouseHoverItem(this);
                Singleton<MainMenuController>.instance.itemDataInfoPopup.Show(base.transform.position, this.itemData.itemStats, this.itemData.itemLocation == PlayerInventoryItemLocation.Inventory);
            }
        }
    }

    /// <summary>
    /// Runs even for empty slots, so the drag controller and popup are always told when the pointer
    /// leaves.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        Singleton<SafeHouseItemDragController>.instance.MouseExitItem(this);
        Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
    }

    /// <summary>
    /// Only the left button starts a drag, and only for a filled slot that is neither disabled nor
    /// skill-locked. Auto-attachment items are disabled when added, so they cannot be dragged.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (this.hasItem && !this.isDisabled && !this.isSlotLockedFromSkillRequirement)
        {
            Singleton<SafeHouseItemDragController>.instance.MouseDownOnItem(this);
            Singleton<MainMenuController>.instance.itemDataInfoPopup.Hide();
        }
    }

    public void SetAutoAttachmentItem()
    {
        this.isAutoAttachmentItem = true;
    }

    /// <summary>
    /// Captures the starting background, sizes the highlight to the slot, and builds the skill-lock
    /// overlay.
    /// </summary>
    public void Init()
    {
        this.slotStartSprite = base.GetComponent<Image>().sprite;
        this.highlightImage.GetComponent<RectTransform>().sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
        this.SetupLockedBySkillGo();
    }

    /// <summary>
    /// The overlay is instantiated without a parent and then reparented. Its scale is reset because
    /// SetParent keeps world scale by default. Anchoring at (0,1) with a zero position places it
    /// relative to the slot's top-left corner, with the same size as the slot.
    /// </summary>
    private void SetupLockedBySkillGo()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Singleton<Prefabs>.instance.InventorySlotLockedBySkill);
        this.lockedBySkillImage = gameObject.GetComponent<Image>();
        this.lockedBySkillImage.transform.SetParent(base.transform);
        this.lockedBySkillImage.gameObject.SetActive(false);
        RectTransform component = this.lockedBySkillImage.GetComponent<RectTransform>();
        component.anchorMin = new Vector2(0f, 1f);
        component.anchorMax = new Vector2(0f, 1f);
        component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
        component.anchoredPosition = Vector2.zero;
        component.transform.localScale = Vector3.one;
        // These attachment-type slots use a fainter overlay alpha than other slots.
        if (this.slotItemType == ItemType.GunAttachment || this.slotItemType == ItemType.GunSight || this.slotItemType == ItemType.Lense || this.slotItemType == ItemType.ArmourAttachment || this.slotItemType == ItemType.BootsAttachment)
        {
            this.lockedBySkillImage.SetAlpha(0.216f);
        }
    }

    /// <summary>
    /// Inventory slots start with their linked slots hidden; the attach handlers reveal them when a
    /// matching item is added. Unity's bool conversion treats both an unassigned and a destroyed
    /// reference as false.
    /// </summary>
    public void Setup(int slotPosition)
    {
        this.slotPosition = slotPosition;
        if (this.itemLocation == PlayerInventoryItemLocation.Inventory)
        {
            if (this.attachmentSlot)
            {
                this.attachmentSlot.ShowSlot(false);
            }
            if (this.bulletSlot)
            {
                this.bulletSlot.ShowSlot(false);
            }
            if (this.sightSlot)
            {
                this.sightSlot.ShowSlot(false);
            }
        }
    }

    /// <summary>
    /// Dispatches on item type; types not listed here trigger nothing. Only the gun and sidearm
    /// handlers honour autoAttachItems.
    /// </summary>
    private void HandleItemAttached(ItemStats itemStats, bool autoAttachItems)
    {
        if (itemStats.itemType == ItemType.Gun)
        {
            this.HandleGunAttached(itemStats, autoAttachItems);
        }
        else if (itemStats.itemType == ItemType.Sidearm)
        {
            this.HandleSidearmAttached(itemStats, autoAttachItems);
        }
        else if (itemStats.itemType == ItemType.GunAttachment)
        {
            this.HandleGunAttachmentAttached(itemStats);
        }
        else if (itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Boots)
        {
            this.HandleBodyGearAttached();
        }
    }

    private void HandleItemDetached(ItemStats itemStats)
    {
        if (itemStats.itemType == ItemType.Gun)
        {
            this.HandleGunDetached();
        }
        else if (itemStats.itemType == ItemType.Sidearm)
        {
            this.HandleSidearmDetached();
        }
        else if (itemStats.itemType == ItemType.GunAttachment)
        {
            this.HandleGunAttachmentDetached();
        }
        else if (itemStats.itemType == ItemType.Headgear || itemStats.itemType == ItemType.Armour || itemStats.itemType == ItemType.Boots)
        {
            this.HandleBodyGearDetached(itemStats);
        }
    }

    /// <summary>
    /// Moves whatever Inventory record sits at the given position to the trunk or storage, in both
    /// data and UI. If no record is there, nothing happens.
    /// </summary>
    private void TryRemoveItemFromPlayerInventory(int playerInventorySlotPosition)
    {
        ItemData itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory)
			where x.slotPosition == playerInventorySlotPosition
			select x).FirstOrNull<ItemData>();
		
        if (itemData != null)
        {
            ItemDataUiSlot itemDataUiSlot = (from x in Singleton<SafeHouseItemDragController>.instance.playerItems.GetAllItemDataSlots()
				where x.itemLocation == itemData.itemLocation && x.slotPosition == itemData.slotPosition
				select x).FirstOrNull<ItemDataUiSlot>();
				
            if (itemDataUiSlot != null)
            {
                // Clearing the old UI slot runs that slot's own detach handlers, so linked items
                // may be moved out first.
                itemDataUiSlot.RemoveItemData();
            }
			
            // This changes the record's itemLocation and slotPosition. The following lookups rely
            // on those new values and search trunk slots first, then storage slots.
            Singleton<GameDataController>.instance.gameData.playerData.MoveItemToTrunkOrStorage(itemData);
            itemDataUiSlot = (from x in Singleton<SafeHouseItemDragController>.instance.trunkItems.GetAllItemDataSlots()
				where x.itemLocation == itemData.itemLocation && x.slotPosition == itemData.slotPosition
				select x).FirstOrNull<ItemDataUiSlot>();
			
            if (itemDataUiSlot == null)
            {
                itemDataUiSlot = (from x in Singleton<SafeHouseItemDragController>.instance.storageItems.GetAllItemDataSlots()
					where x.itemLocation == itemData.itemLocation && x.slotPosition == itemData.slotPosition
					select x).FirstOrNull<ItemDataUiSlot>();
            }
			
            if (itemDataUiSlot != null)
            {
                // The destination is not an Inventory slot, so no attach handlers run there, but
                // autoAttachItems true saves the record.
                itemDataUiSlot.AddItemData(itemData, true, true);
            }
        }
    }

    /// <summary>
    /// The trunk slot must be found before the data move, because the lookup uses the record's
    /// current location and position; the same query afterwards finds the destination Inventory
    /// slot.
    /// </summary>
    private void AddItemFromTrunkToPlayerInventory(ItemData itemData, int playerInventorySlotPosition)
    {
        ItemDataUiSlot itemDataUiSlot = (from x in Singleton<SafeHouseItemDragController>.instance.trunkItems.GetAllItemDataSlots()
			where x.itemLocation == itemData.itemLocation && x.slotPosition == itemData.slotPosition
			select x).FirstOrNull<ItemDataUiSlot>();
			
        if (itemDataUiSlot != null)
        {
            itemDataUiSlot.RemoveItemData();
        }
		
        Singleton<GameDataController>.instance.gameData.playerData.ForceMoveItemToPlayerInventory(itemData, PlayerInventoryItemLocation.Inventory, playerInventorySlotPosition);
        itemDataUiSlot = (from x in Singleton<SafeHouseItemDragController>.instance.playerItems.GetAllItemDataSlots()
			where x.itemLocation == itemData.itemLocation && x.slotPosition == itemData.slotPosition
			select x).FirstOrNull<ItemDataUiSlot>();
			
        if (itemDataUiSlot != null)
        {
            itemDataUiSlot.AddItemData(itemData, true, true);
        }
    }

    /// <summary>
    /// The bullet slot is retyped to the gun's ammo. Any Inventory item at the gun bullet position
    /// with a different type is moved out, and if that position is then empty, the first matching
    /// Copper bullet in the trunk is moved in. With autoAttachItems, the attachment-bullet,
    /// attachment and sight positions are emptied unconditionally.
    /// </summary>
    private void HandleGunAttached(ItemStats itemStats, bool autoAttachItems)
    {
        if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(true);
            GunStats gunStats = (GunStats)itemStats;
            this.bulletSlot.slotItemType = gunStats.gunAmmoItemType;
            if (autoAttachItems)
            {
                ItemData itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory)
					where x.slotPosition == Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition
					select x).FirstOrNull<ItemData>();
					
                if (itemData != null && itemData.itemStats.itemType != this.bulletSlot.slotItemType)
                {
                    this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition);
                }
                // The position is queried again because the eviction above may have emptied it.
                itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory)
					where x.slotPosition == Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition
					select x).FirstOrNull<ItemData>();
					
                if (itemData == null)
                {
                    itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Trunk)
						where x.itemStats.itemType == this.bulletSlot.slotItemType && x.itemStats.IsBulletItemType() && ((BulletStats)x.itemStats).bulletType == BulletType.Copper
						select x).FirstOrNull<ItemData>();
						
                    if (itemData != null)
                    {
                        this.AddItemFromTrunkToPlayerInventory(itemData, Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition);
                    }
                }
            }
        }
        if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(true);
            if (autoAttachItems)
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentBulletSlotPosition);
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentSlotPosition);
            }
        }
        if (this.sightSlot)
        {
            this.sightSlot.ShowSlot(true);
            if (autoAttachItems)
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunSightSlotPosition);
            }
        }
        // A WeaponryAttachment buff creates a new one-quantity attachment record from the buff's
        // gun stats and places it in attachmentSlot. This assumes attachmentSlot and its
        // bulletSlot are assigned. The slot is marked auto and disabled, so the player cannot drag
        // it out.
        if (itemStats.buffs.Exists((BonusStat buff) => buff.bonusStatType == BonusStatType.WeaponryAttachment))
        {
            BonusStat bonusStat = (from buff in itemStats.buffs
				                   where buff.bonusStatType == BonusStatType.WeaponryAttachment
				                   select buff).First<BonusStat>();
            ItemData itemData = new ItemData();
            itemData.itemStats = bonusStat.gunStats;
            itemData.quantity = 1;
            itemData.itemLocation = PlayerInventoryItemLocation.Inventory;
            this.attachmentSlot.AddItemData(itemData, true, true);
            this.attachmentSlot.SetAutoAttachmentItem();
            this.attachmentSlot.DisableSlot(true);
            GunStats gunStats2 = (GunStats)itemData.itemStats;
            // The attachment's own bullet slot takes the ammo type of the buff's gun.
            this.attachmentSlot.bulletSlot.slotItemType = gunStats2.gunAmmoItemType;
            this.attachmentSlot.bulletSlot.ShowSlot(true);
        }
        else if (this.attachmentSlot)
        {
            // Without the buff the attachment slot is re-enabled, undoing a disable left by an
            // earlier buffed gun.
            this.attachmentSlot.DisableSlot(false);
        }
    }

    /// <summary>
    /// Uses the same ammo logic as HandleGunAttached with the sidearm bullet position, but does not
    /// empty the attachment positions on attach.
    /// </summary>
    private void HandleSidearmAttached(ItemStats itemStats, bool autoAttachItems)
    {
        if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(true);
            GunStats gunStats = (GunStats)itemStats;
            this.bulletSlot.slotItemType = gunStats.gunAmmoItemType;
            if (autoAttachItems)
            {
                ItemData itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory)
					where x.slotPosition == Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition
					select x).FirstOrNull<ItemData>();
					
                if (itemData != null && itemData.itemStats.itemType != this.bulletSlot.slotItemType)
                {
                    this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition);
                }
                itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Inventory)
					where x.slotPosition == Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition
					select x).FirstOrNull<ItemData>();
					
                if (itemData == null)
                {
                    itemData = (from x in Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Trunk)
						where x.itemStats.itemType == this.bulletSlot.slotItemType && x.itemStats.IsBulletItemType() && ((BulletStats)x.itemStats).bulletType == BulletType.Copper
						select x).FirstOrNull<ItemData>();
						
                    if (itemData != null)
                    {
                        this.AddItemFromTrunkToPlayerInventory(itemData, Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition);
                    }
                }
            }
        }
        if (itemStats.buffs.Exists((BonusStat buff) => buff.bonusStatType == BonusStatType.WeaponryAttachment))
        {
            BonusStat bonusStat = (from buff in itemStats.buffs
				                   where buff.bonusStatType == BonusStatType.WeaponryAttachment
				                   select buff).First<BonusStat>();
            ItemData itemData = new ItemData();
            itemData.itemStats = bonusStat.gunStats;
            itemData.quantity = 1;
            itemData.itemLocation = PlayerInventoryItemLocation.Inventory;
            this.attachmentSlot.AddItemData(itemData, true, true);
            this.attachmentSlot.SetAutoAttachmentItem();
            this.attachmentSlot.DisableSlot(true);
            // This explicit show is needed here because, without the buff, this handler hides the
            // attachment slot.
            this.attachmentSlot.ShowSlot(true);
            GunStats gunStats2 = (GunStats)itemData.itemStats;
            this.attachmentSlot.bulletSlot.slotItemType = gunStats2.gunAmmoItemType;
            this.attachmentSlot.bulletSlot.ShowSlot(true);
        }
        else if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(false);
            if (this.attachmentSlot.bulletSlot)
            {
                this.attachmentSlot.bulletSlot.ShowSlot(false);
            }
        }
    }

    /// <summary>
    /// Here this slot is the attachment slot. A WeaponryAttachment buff retypes and shows its
    /// bullet slot; otherwise the bullet slot is hidden. No ammo is fetched here.
    /// </summary>
    private void HandleGunAttachmentAttached(ItemStats itemStats)
    {
        if (itemStats.buffs.Exists((BonusStat buff) => buff.bonusStatType == BonusStatType.WeaponryAttachment))
        {
            BonusStat bonusStat = (from buff in itemStats.buffs
				                   where buff.bonusStatType == BonusStatType.WeaponryAttachment
				                   select buff).First<BonusStat>();
            this.bulletSlot.slotItemType = bonusStat.gunStats.gunAmmoItemType;
            this.bulletSlot.ShowSlot(true);
        }
        else if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(false);
        }
    }

    private void HandleBodyGearAttached()
    {
        if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(true);
        }
    }

    /// <summary>
    /// The checks use the UI slots' hasItem, but the moves go by the fixed Inventory positions from
    /// GameSettings. The attachment bullet is moved before the attachment itself. The linked slots
    /// are hidden last, after their contents have been moved.
    /// </summary>
    private void HandleGunDetached()
    {
        if (this.bulletSlot && this.bulletSlot.hasItem)
        {
            this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunBulletSlotPosition);
        }
        if (this.attachmentSlot && this.attachmentSlot.hasItem)
        {
            if (this.attachmentSlot.bulletSlot.hasItem)
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentBulletSlotPosition);
            }
            // An auto attachment is cleared instead of moved, so it never reaches the trunk or
            // storage.
            if (this.attachmentSlot.isAutoAttachmentItem)
            {
                this.attachmentSlot.RemoveItemData();
            }
            else
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentSlotPosition);
            }
        }
        if (this.sightSlot && this.sightSlot.hasItem)
        {
            this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunSightSlotPosition);
        }
        if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(false);
        }
        if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(false);
        }
        if (this.sightSlot)
        {
            this.sightSlot.ShowSlot(false);
        }
    }

    /// <summary>
    /// Mirrors HandleGunDetached with the sidearm positions. It has no sight slot, and it also
    /// hides the attachment's bullet slot.
    /// </summary>
    private void HandleSidearmDetached()
    {
        if (this.bulletSlot != null && this.bulletSlot.hasItem)
        {
            this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventorySidearmBulletSlotPosition);
        }
        if (this.attachmentSlot && this.attachmentSlot.hasItem)
        {
            if (this.attachmentSlot.bulletSlot.hasItem)
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventorySidearmAttachmentBulletSlotPosition);
            }
            if (this.attachmentSlot.isAutoAttachmentItem)
            {
                this.attachmentSlot.RemoveItemData();
            }
            else
            {
                this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventorySidearmAttachmentSlotPosition);
            }
        }
        if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(false);
        }
        if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(false);
            if (this.attachmentSlot.bulletSlot)
            {
                this.attachmentSlot.bulletSlot.ShowSlot(false);
            }
        }
    }

    /// <summary>
    /// Moves out the item at the gun attachment bullet position, then hides this attachment's
    /// bullet slot.
    /// </summary>
    private void HandleGunAttachmentDetached()
    {
        if (this.bulletSlot && this.bulletSlot.hasItem)
        {
            this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.PlayerInventoryGunAttachmentBulletSlotPosition);
        }
        if (this.bulletSlot)
        {
            this.bulletSlot.ShowSlot(false);
        }
    }

    /// <summary>
    /// Moves out the item at the Inventory position that GameSettings maps from this gear's item
    /// type, then hides the attachment slot.
    /// </summary>
    private void HandleBodyGearDetached(ItemStats itemStats)
    {
        if (this.attachmentSlot && this.attachmentSlot.hasItem)
        {
            this.TryRemoveItemFromPlayerInventory(Singleton<GameSettings>.instance.GetPlayerInventorySlotPositionFromItemType(itemStats.itemType));
        }
        if (this.attachmentSlot)
        {
            this.attachmentSlot.ShowSlot(false);
        }
    }
}
