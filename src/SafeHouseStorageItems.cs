/*
 * Runs the safe house storage window, which splits stored items into weaponry, misc and clue tabs
 * of fixed-count slot objects built from player data. Show(true) rebuilds in a set order: it
 * cleans stale storage slot positions in player data, recreates every slot object, places stored
 * items (optionally narrowed to a list of item types), then places storage clues. Tab handlers
 * switch which scroll view and dropdown are active. RefreshItems and the dropdown handlers read
 * that active view and the dropdown index to call Show again with the matching type list. Skill
 * unlock and unlearn events rebuild the window only while isShowing is true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SafeHouseStorageItems : MonoBehaviour
{
    [SerializeField] 
    public Button exitButton = null, weaponryTabButton, miscTabButton, clueTabButton;

    [SerializeField]
    public GameObject weaponryScrollviewGo = null, miscScrollviewGo = null, cluesScrollviewGo = null;

    [SerializeField]
    public ItemDataUiSlot weaponryItemSlotPrefab = null, miscItemSlotPrefab = null, clueSlotPrefab = null;

    [SerializeField]
    public Dropdown weaponryItemDropdown, miscItemDropdown;

    /// <summary>
    /// Each is fetched with GetComponentInChildren the first time its tab is clicked and kept
    /// afterwards; CanMoveScrollviews instead reads the ScrollRect on the view object itself with
    /// GetComponent.
    /// </summary>
    private ScrollRect weaponryScrollRect, miscScrollRect, cluesScrollRect;
    /// <summary>
    /// One counter shared by the three slot loops in PopulateSlots; it is reset to 1 before each
    /// loop, so every category numbers its slots 1..max on its own.
    /// </summary>
    private int slotPosition = 1;
    /// <summary>
    /// Refilled in creation order, which is ascending slot position, so First(x =&gt; !x.hasItem)
    /// on these lists finds the lowest-numbered free slot.
    /// </summary>
    private List<ItemDataUiSlot> weaponryItemDataSlots = new List<ItemDataUiSlot>();
    private List<ItemDataUiSlot> miscItemDataSlots = new List<ItemDataUiSlot>();
    private List<ItemDataUiSlot> clueItemDataSlots = new List<ItemDataUiSlot>();
    /// <summary>
    /// Set by Show; while false, RefreshItemsFromSkillChanges does nothing.
    /// </summary>
    private bool isShowing;
    /// <summary>
    /// Maps a dropdown option index to the item types it selects, filled once in Awake. Index 0 is
    /// "ANY" with an empty list; it is never used as a filter because IsUsingWeaponryItemFilter and
    /// IsUsingMiscItemFilter treat value 0 as no filter.
    /// </summary>
    private Dictionary<int, List<ItemType>> weaponryDropdownItemTypes = new Dictionary<int, List<ItemType>>();
    private Dictionary<int, List<ItemType>> miscDropdownItemTypes = new Dictionary<int, List<ItemType>>();

    /// <summary>
    /// Each call adds another subscription to the static events, so calling it twice makes every
    /// skill change rebuild the window twice.
    /// </summary>
    public void RegisterDataCallbacks()
    {
        PlayerData.onPlayerSkillUnlocked += RefreshItemsFromSkillChanges;
        PlayerData.onPlayerUnlearntSkill += RefreshItemsFromSkillChanges;
    }

    private void RefreshItemsFromSkillChanges()
    {
        // This path passes null types, so all storage items are placed whatever the dropdown
        // shows. It also skips the slot-position cleanup that Show runs first.
        if (isShowing)
        {
            this.PopulateSlots();
            this.PopuplateItems(null);
            this.PopulateClues();
        }
    }

    public List<ItemDataUiSlot> GetAllItemDataSlots()
    {
        // A new list holding weaponry slots then misc slots; clue slots are left out. The slot
        // objects are shared with the internal lists.
        var slots = new List<ItemDataUiSlot>();
        slots.AddRange(weaponryItemDataSlots);
        slots.AddRange(miscItemDataSlots);
        return slots;
    }

    public List<ItemDataUiSlot> GetMiscItemDataSlots()
    {
        // Returns the internal list itself. PopulateSlots clears and refills this same object, so
        // a held reference sees later rebuilds.
        return miscItemDataSlots;
    }

    public void CanMoveScrollviews(bool state)
    {
        weaponryScrollviewGo.GetComponent<ScrollRect>().enabled = state;
        miscScrollviewGo.GetComponent<ScrollRect>().enabled = state;
        cluesScrollviewGo.GetComponent<ScrollRect>().enabled = state;
    }

    public void RefreshItems()
    {
        // Re-shows only the visible view and keeps the current tab by passing selectWeaponryTab
        // false. For example, if the misc view is visible and its dropdown is on index 4, the
        // lookup gives the list stored for the "HEADGEAR ATTACHMENTS" option, that is Lense.
        // withTabOptions keeps its default of false here, so the "WithoutTabs" layout is shown
        // even with a filter on. If no view is active, nothing happens.
        if (this.weaponryScrollviewGo.gameObject.activeSelf)
        {
            if (IsUsingWeaponryItemFilter())
            {
                this.Show(true, false, this.weaponryDropdownItemTypes[this.weaponryItemDropdown.value]);
            }
            else
            {
                this.Show(true, false);
            }
        }
        else if (this.miscScrollviewGo.gameObject.activeSelf)
        {
            if (IsUsingMiscItemFilter())
            {
                this.Show(true, false, this.miscDropdownItemTypes[this.miscItemDropdown.value]);
            }
            else
            {
                this.Show(true, false);
            }
        }
        else if (this.cluesScrollviewGo.gameObject.activeSelf)
        {
            this.Show(true, false);
        }
    }

    public void Show(bool state, bool selectWeaponryTab = true, List<ItemType> itemTypes = null, bool withTabOptions = false)
    {
        if (state)
        {
            // Player data is cleaned before any slot is built, so items are matched against valid
            // positions. Slots must exist before PopuplateItems and PopulateClues, which only fill
            // slots already in the lists.
            CheckAnyStorageItemsWhereSlotPositionsDontExist();
            this.PopulateSlots();
            this.PopuplateItems(itemTypes);
            this.PopulateClues();
        }
        else
        {
            // In Unity UI, assigning a different Dropdown.value raises onValueChanged. When a
            // filter was on, this runs the dropdown handler and a full Show(true) rebuild before
            // the lines below hide the window again.
            this.weaponryItemDropdown.value = 0;
            this.miscItemDropdown.value = 0;
        }

        // Needs direct children named exactly "WithTabs" and "WithoutTabs"; exactly one of them is
        // active after this.
        this.transform.FindChild("WithTabs").gameObject.SetActive(withTabOptions);
        this.transform.FindChild("WithoutTabs").gameObject.SetActive(!withTabOptions);

        this.isShowing = state;
        this.gameObject.SetActive(state);

        // The default true resets the view to the weaponry tab, scrolled to the top. This also
        // happens when hiding, so a click sound plays then too. Refresh and filter calls pass
        // false to stay on the current tab.
        if (selectWeaponryTab)
        {
            this.OnWeaponryTabClicked();
        }
    }

    private void CheckAnyStorageItemsWhereSlotPositionsDontExist()
    {
        Singleton<GameDataController>.instance.gameData.playerData.CleanStorageItemSlotPositionsThatDontExist();
    }

    public List<ItemDataUiSlot> GetDroppableItemDataSlots(ItemDataUiSlot itemDataUiSlot)
    {
        // Gives the slots a dragged slot may be dropped on. The whole category list is returned
        // only when that category's view is visible and, for weaponry and misc, no filter is set.
        // Otherwise the result is a one-element list holding the slot itself. Clue slots ignore
        // the filters.
        if (itemDataUiSlot.isClue)
        {
            return this.cluesScrollviewGo.activeSelf ? clueItemDataSlots : new List<ItemDataUiSlot>() { itemDataUiSlot };
        }

        if (itemDataUiSlot.itemData.itemStats.itemType == ItemType.Gun || itemDataUiSlot.itemData.itemStats.itemType == ItemType.Sidearm || itemDataUiSlot.itemData.itemStats.itemType == ItemType.BossTrap)
        {
            return this.weaponryScrollviewGo.activeSelf && !this.IsUsingWeaponryItemFilter() ? weaponryItemDataSlots : new List<ItemDataUiSlot>() { itemDataUiSlot };
        }
        else
        {
            return this.miscScrollviewGo.activeSelf && !this.IsUsingMiscItemFilter() ? miscItemDataSlots : new List<ItemDataUiSlot>() { itemDataUiSlot };
        }
    }

    private void PopulateSlots()
    {
        // Unity destroys these objects at the end of the frame, but each list is cleared at once,
        // so the code below never sees old slots.
        this.weaponryItemDataSlots.ForEach(x => Destroy(x.gameObject));
        this.weaponryItemDataSlots.Clear();
        this.miscItemDataSlots.ForEach(x => Destroy(x.gameObject));
        this.miscItemDataSlots.Clear();
        this.clueItemDataSlots.ForEach(x => Destroy(x.gameObject));
        this.clueItemDataSlots.Clear();

        //Create weaponry item slots
        this.slotPosition = 1;
        // The maximum is read again on every pass. With a maximum of 3, slots get positions 1, 2
        // and 3.
        for (int i = 0; i < Singleton<GameSettings>.instance.GetStorageWeaponItemsMaxSlots(); i++)
        {
            // Each copy goes under the prefab's own parent and is activated. Slot type and
            // location are set before Init and Setup run.
            var itemDataUiSlot = Instantiate(this.weaponryItemSlotPrefab, this.weaponryItemSlotPrefab.transform.parent);
            itemDataUiSlot.gameObject.SetActive(true);
            itemDataUiSlot.slotItemType = ItemType.Gun;
            itemDataUiSlot.itemLocation = PlayerInventoryItemLocation.Storage;
            itemDataUiSlot.Init();

            itemDataUiSlot.Setup(this.slotPosition++);
            this.weaponryItemDataSlots.Add(itemDataUiSlot);
        }

        //Create misc item slots
        this.slotPosition = 1;
        for (int i = 0; i < Singleton<GameSettings>.instance.GetStorageMiscItemsMaxSlots(); i++)
        {
            var itemDataUiSlot = Instantiate(this.miscItemSlotPrefab, this.miscItemSlotPrefab.transform.parent);
            itemDataUiSlot.gameObject.SetActive(true);
            itemDataUiSlot.slotItemType = ItemType.Misc;
            itemDataUiSlot.itemLocation = PlayerInventoryItemLocation.Storage;
            itemDataUiSlot.Init();

            itemDataUiSlot.Setup(this.slotPosition++);
            this.miscItemDataSlots.Add(itemDataUiSlot);
        }

        //Create clue slots
        this.slotPosition = 1;
        for (int i = 0; i < Singleton<GameSettings>.instance.GetStorageClueItemsMaxSlots(); i++)
        {
            var itemDataUiSlot = Instantiate(this.clueSlotPrefab, this.clueSlotPrefab.transform.parent);
            itemDataUiSlot.gameObject.SetActive(true);
            // Clue slots are marked with SetIsClueSlot instead of a slotItemType.
            itemDataUiSlot.SetIsClueSlot();
            itemDataUiSlot.itemLocation = PlayerInventoryItemLocation.Storage;
            itemDataUiSlot.Init();

            itemDataUiSlot.Setup(this.slotPosition++);
            this.clueItemDataSlots.Add(itemDataUiSlot);
        }
    }

    private void PopuplateItems(List<ItemType> itemTypes)
    {
        // With a type list, only items whose itemType is in the list are kept. An empty list would
        // keep nothing, but index 0 never reaches here as a filter.
        var items = Singleton<GameDataController>.instance.gameData.playerData.GetItems(PlayerInventoryItemLocation.Storage);
        if(itemTypes != null)
        {
            items = items.Where(x => itemTypes.Exists(i => i == x.itemStats.itemType)).ToList();
        }

        // Gun, Sidearm and BossTrap go to weaponry slots; every other type goes to misc.
        foreach (var itemData in items)
        {
            //Check if weaponry item
            if (itemData.itemStats.itemType == ItemType.Gun
                    || itemData.itemStats.itemType == ItemType.Sidearm
                    || itemData.itemStats.itemType == ItemType.BossTrap)
            {
                //Check if item is within the same slot position as before
                if (this.weaponryItemDataSlots.Exists(x => x.slotPosition == itemData.slotPosition))
                {
                    // This match checks slot position only, not hasItem. Unlike
                    // AddItemToNextAvailableSlot, two items saved with the same position are both
                    // handed to that one slot.
                    this.weaponryItemDataSlots.First(x => x.slotPosition == itemData.slotPosition).AddItemData(itemData, true);
                }
                else
                {
                    // Reached when the saved position has no slot, for example position 40 when
                    // weaponry has 30 slots. A filter sends the item straight to the first free
                    // slot.
                    this.AddItemToNextAvailableSlot(itemData, itemTypes != null);
                }
            }
            else
            {
                if (this.miscItemDataSlots.Exists(x => x.slotPosition == itemData.slotPosition))
                {
                    this.miscItemDataSlots.First(x => x.slotPosition == itemData.slotPosition).AddItemData(itemData, true);
                }
                else
                {
                    this.AddItemToNextAvailableSlot(itemData, itemTypes != null);
                }
            }
        }
    }

    private void PopulateClues()
    {
        // Only journal items located in Storage are shown; each goes through the same placement as
        // a newly added clue.
        var journalItemDatas = Singleton<GameDataController>.instance.gameData.playerData.journalItems.Where(x => x.itemLocation == PlayerInventoryItemLocation.Storage).ToList();
        foreach (var journalItemData in journalItemDatas)
        {
            this.AddJournalItemToNextAvailableSlot(journalItemData);
        }
    }

    public void AddJournalItemToNextAvailableSlot(JournalItemData journalItemData)
    {
        // The saved position is used only if that slot is still empty. Otherwise the clue takes
        // the lowest free slot, and with no free slot it is not shown.
        if (clueItemDataSlots.Exists(x => !x.hasItem && x.slotPosition == journalItemData.slotPosition))
        {
            clueItemDataSlots.First(x => !x.hasItem && x.slotPosition == journalItemData.slotPosition).AddJournalItemData(journalItemData, true);
        }
        else
        {
            if (clueItemDataSlots.Exists(x => !x.hasItem))
            {
                clueItemDataSlots.First(x => !x.hasItem).AddJournalItemData(journalItemData, true);
            }
        }        
    }

    public void AddItemToNextAvailableSlot(ItemData itemData, bool isUsingFilter = false)
    {
        if (itemData.itemStats.itemType == ItemType.Gun
                || itemData.itemStats.itemType == ItemType.Sidearm
                || itemData.itemStats.itemType == ItemType.BossTrap)
        {

            //Check if weaponry item can slot into storage slot position
            if (!isUsingFilter)
            {
                if (this.weaponryItemDataSlots.Exists(x => !x.hasItem && x.slotPosition == itemData.slotPosition))
                {
                    this.weaponryItemDataSlots.First(x => !x.hasItem && x.slotPosition == itemData.slotPosition).AddItemData(itemData, true);
                }
                else
                {
                    this.AddItemToNextAvailableWeaponrySlot(itemData, isUsingFilter);
                }
            }
            else
            {
                this.AddItemToNextAvailableWeaponrySlot(itemData, isUsingFilter);
            }
        }
        else
        {
            if (!isUsingFilter)
            {
                //Check if misc item can slot into storage slot position
                if (this.miscItemDataSlots.Exists(x => !x.hasItem && x.slotPosition == itemData.slotPosition))
                {
                    this.miscItemDataSlots.First(x => !x.hasItem && x.slotPosition == itemData.slotPosition).AddItemData(itemData, true);
                }
                else
                {
                    this.AddItemToNextAvailableMiscSlot(itemData, isUsingFilter);
                }
            }
            else
            {
                this.AddItemToNextAvailableMiscSlot(itemData, isUsingFilter);
            }            
        }
    }

    private void AddItemToNextAvailableWeaponrySlot(ItemData itemData, bool isUsingFilter)
    {
        // If every slot is taken, nothing happens and the item is not shown. The second argument
        // to AddItemData is false while a filter is on.
        if (this.weaponryItemDataSlots.Exists(x => !x.hasItem))
        {
            this.weaponryItemDataSlots.First(x => !x.hasItem).AddItemData(itemData, !isUsingFilter);
        }
    }

    private void AddItemToNextAvailableMiscSlot(ItemData itemData, bool isUsingFilter)
    {
        // Same rule as the weaponry version, applied to misc slots.
        if (this.miscItemDataSlots.Exists(x => !x.hasItem))
        {
            this.miscItemDataSlots.First(x => !x.hasItem).AddItemData(itemData, !isUsingFilter);
        }
    }

    private void OnExitButtonClicked()
    {
        // Closes through SafeHouseController, not by calling Show(false) here, so dropdown reset
        // and isShowing depend on that controller.
        Singleton<SafeHouseController>.instance.HideAllWindows();
    }

    private void OnWeaponryTabClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, Vector3.zero);
        // Each tab button needs a child named "Selected" that acts as its highlight; only the
        // clicked tab's highlight stays on.
        weaponryTabButton.transform.FindChild("Selected").gameObject.SetActive(true);
        miscTabButton.transform.FindChild("Selected").gameObject.SetActive(false);
        clueTabButton.transform.FindChild("Selected").gameObject.SetActive(false);

        if (weaponryScrollRect == null)
        {
            weaponryScrollRect = weaponryScrollviewGo.GetComponentInChildren<ScrollRect>();
        }

        // A verticalNormalizedPosition of 1 scrolls to the top. It is set just before the view is
        // activated.
        weaponryScrollRect.verticalNormalizedPosition = 1f;
        weaponryScrollviewGo.SetActive(true);
        this.miscScrollviewGo.SetActive(false);
        this.cluesScrollviewGo.SetActive(false);
        // Only the dropdown for the visible view is shown. The clues tab hides both, as it has no
        // filter.
        this.weaponryItemDropdown.gameObject.SetActive(true);
        this.miscItemDropdown.gameObject.SetActive(false);
    }

    private void OnMiscTabClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, Vector3.zero);
        miscTabButton.transform.FindChild("Selected").gameObject.SetActive(true);
        weaponryTabButton.transform.FindChild("Selected").gameObject.SetActive(false);
        clueTabButton.transform.FindChild("Selected").gameObject.SetActive(false);

        if (miscScrollRect == null)
        {
            miscScrollRect = miscScrollviewGo.GetComponentInChildren<ScrollRect>();
        }

        miscScrollRect.verticalNormalizedPosition = 1f;
        miscScrollviewGo.SetActive(true);
        this.weaponryScrollviewGo.SetActive(false);
        this.cluesScrollviewGo.SetActive(false);
        this.miscItemDropdown.gameObject.SetActive(true);
        this.weaponryItemDropdown.gameObject.SetActive(false);
    }

    private void OnCluesTabClicked()
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, Vector3.zero);
        clueTabButton.transform.FindChild("Selected").gameObject.SetActive(true);
        miscTabButton.transform.FindChild("Selected").gameObject.SetActive(false);
        weaponryTabButton.transform.FindChild("Selected").gameObject.SetActive(false);

        if (cluesScrollRect == null)
        {
            cluesScrollRect = cluesScrollviewGo.GetComponentInChildren<ScrollRect>();
        }

        cluesScrollRect.verticalNormalizedPosition = 1f;
        cluesScrollviewGo.SetActive(true);
        miscScrollviewGo.SetActive(false);
        weaponryScrollviewGo.SetActive(false);
        this.miscItemDropdown.gameObject.SetActive(false);
        this.weaponryItemDropdown.gameObject.SetActive(false);
    }

    public bool IsUsingWeaponryItemFilter()
    {
        // Index 0 is the "ANY" option, so any other index counts as filtering.
        return this.weaponryItemDropdown.value != 0;
    }

    public bool IsUsingMiscItemFilter()
    {
        return this.miscItemDropdown.value != 0;
    }

    private void PopulateWeaponryItemDropdown()
    {
        var typeActions = new Dictionary<string, List<ItemType>>()
        {
            { "ANY", new List<ItemType>() {} },
            { "PRIMARY GUNS", new List<ItemType>() { ItemType.Gun} },
            { "SIDEARMS", new List<ItemType>() { ItemType.Sidearm} },
            { "TRAPS", new List<ItemType>() { ItemType.BossTrap} }
        };

        // Option labels come from the keys, and each option index is mapped back by looking up its
        // text. The dropdown must start with no options whose text is not a key, or the lookup
        // throws KeyNotFoundException; a second call would throw on the duplicate index keys.
        this.weaponryItemDropdown.AddOptions(typeActions.Keys.ToList());
        for (int i = 0; i < this.weaponryItemDropdown.options.Count; i++)
        {
            this.weaponryDropdownItemTypes.Add(i, typeActions[this.weaponryItemDropdown.options[i].text]);
        }
    }

    private void PopulateMiscItemDropdown()
    {
        var typeActions = new Dictionary<string, List<ItemType>>()
        {
            { "ANY", new List<ItemType>() {} },
            { "BULLETS", new List<ItemType>() 
                {
                    ItemType.CarbineAmmo,
                    ItemType.FlameThrowerAmmo,
                    ItemType.GrenadeLauncherAmmo,
                    ItemType.NailGunAmmo,
                    ItemType.PocketHandgunAmmo,
                    ItemType.PistolAmmo,
                    ItemType.RevolverAmmo,
                    ItemType.RocketLauncherAmmo,
                    ItemType.ShotgunAmmo,
                    ItemType.SmgAmmo,
                    ItemType.HighCaliberRifleAmmo,
                    ItemType.MinigunAmmo
                }
            },
            { "GUN ATTACHMENTS", new List<ItemType>() { ItemType.GunAttachment, ItemType.GunSight} },
            { "HEADGEAR", new List<ItemType>() { ItemType.Headgear} },
            { "HEADGEAR ATTACHMENTS", new List<ItemType>() { ItemType.Lense} },
            { "ARMOR", new List<ItemType>() { ItemType.Armour} },
            { "ARMOR ATTACHMENTS", new List<ItemType>() { ItemType.ArmourAttachment} },
            { "BOOTS", new List<ItemType>() { ItemType.Boots} },
            { "BOOT ATTACHMENTS", new List<ItemType>() { ItemType.BootsAttachment} },
            { "MEDKITS", new List<ItemType>() { ItemType.Medkit} },
            { "STIMS", new List<ItemType>() { ItemType.Stimpack} },
            { "GADGETS", new List<ItemType>() { ItemType.Torch, ItemType.Emf, ItemType.Parabolic, ItemType.Thermal} },
            { "COUNTER-MEASURES", new List<ItemType>() { ItemType.Countermeasure} },
            { "EXTRA GEAR", new List<ItemType>() { ItemType.ExtraGear} },
        };

        // Misc types not listed in any option, such as ones outside these lists, only appear under
        // "ANY".
        this.miscItemDropdown.AddOptions(typeActions.Keys.ToList());
        for(int i = 0; i < this.miscItemDropdown.options.Count; i++)
        {
            this.miscDropdownItemTypes.Add(i, typeActions[this.miscItemDropdown.options[i].text]);
        }
    }

    private void OnChangedWeaponryItemDropdown(int value)
    {
        // A filtered Show passes true for withTabOptions, so the "WithTabs" layout is shown. Going
        // back to index 0 rebuilds unfiltered with the "WithoutTabs" layout.
        if(this.IsUsingWeaponryItemFilter())
            this.Show(true, false, this.weaponryDropdownItemTypes[value], true);
        else
        {
            this.Show(true, false);
        }
    }

    private void OnChangedMiscItemDropdown(int value)
    {
        // Mirrors the weaponry handler using the misc mapping.
        if(this.IsUsingMiscItemFilter())
            this.Show(true, false, this.miscDropdownItemTypes[value], true);
        else
        {
            this.Show(true, false);
        }
    }

    void Awake()
    {
        this.exitButton.onClick.AddListener(OnExitButtonClicked);
        this.weaponryTabButton.onClick.AddListener(OnWeaponryTabClicked);
        this.miscTabButton.onClick.AddListener(OnMiscTabClicked);
        this.clueTabButton.onClick.AddListener(OnCluesTabClicked);

        // The dropdowns are filled before their onValueChanged listeners are added, so adding
        // options cannot start a rebuild during Awake.
        this.PopulateWeaponryItemDropdown();
        this.PopulateMiscItemDropdown();
        this.weaponryItemDropdown.onValueChanged.AddListener(OnChangedWeaponryItemDropdown);
        this.miscItemDropdown.onValueChanged.AddListener(OnChangedMiscItemDropdown);
    }
}
