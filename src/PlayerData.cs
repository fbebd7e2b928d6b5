/*
 * Holds one player's saved state: profile, level and experience, skill points, gold, lifetime
 * counters, and lists of items, clues, unlocked skills and fake-item flags, together with the
 * rules that change them. Every placement of a new or displaced item goes through
 * GetNextAvailableItemLocation, which tries the equipped inventory slots first, then the trunk,
 * then storage, and returns an ItemLocationAndSlotPosition whose status says whether a place was
 * found. Buying, crafting, selling, splitting and quest turn-ins edit the lists and raise static
 * delegates that are shared by every instance. Stats references are converted to ids by
 * SaveAllScriptableObjectIds and resolved back by LoadAllScriptableObjectIds. Experience gains
 * level the player through AddExperience, which repeats CheckExperience.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The public fields make up the serialized state. The stats objects referenced from the list
/// entries are rebuilt from their stored ids by LoadAllScriptableObjectIds.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public float totalPlayTime;
    public string nickname;
    public bool isMale;
    /// <summary>
    /// This is matched by name against CharacterCreationConfigs.so.playerPortraits. If no sprite
    /// has this name, First throws in both GetPortrait and LoadAllObjectsFromStrings.
    /// </summary>
    public string portraitSpriteString;
    public string className;
    /// <summary>
    /// Starts at the int default of 0. CheckExperience raises it one step at a time up to
    /// RpgDataConfigs.so.maxPlayerLevel, and TotalExperienceInCurrentLevel treats 0 as a special
    /// case.
    /// </summary>
    public int level;
    /// <summary>
    /// A running total across all levels, not the progress within the current level. It is compared
    /// against the cumulative thresholds from GetExperienceNeededForLevel.
    /// </summary>
    public int experience;
    /// <summary>
    /// Gains skillPointsPerLevel on each level-up. UnlockSkill spends pointsRequired when hasCost
    /// is true, and UnlearnSkill refunds it.
    /// </summary>
    public int skillPoints;
    /// <summary>
    /// AddGold keeps this at 0 or above after every change.
    /// </summary>
    public int gold;
    /// <summary>
    /// Holds every real item, whether equipped, in the trunk or in storage. The itemLocation and
    /// slotPosition of each entry decide where it sits, not its order in this list.
    /// </summary>
    public List<ItemData> items;
    /// <summary>
    /// Clue entries. AddJournalItems always files new ones under Storage, and
    /// CleanStorageItemSlotPositionsThatDontExist keeps their slot numbers within the clue
    /// capacity.
    /// </summary>
    public List<JournalItemData> journalItems;
    public List<SkillUpgradeData> skills;
    /// <summary>
    /// A purchase whose stats are of type FakeItem is recorded here as a flag instead of as an
    /// ItemData. BoughtItem appends without checking, so the same type can appear more than once.
    /// </summary>
    public List<FakeItemType> fakeItemTypes;
    public bool cheatModeEnabled;

    /// <summary>
    /// Counts calls to UnlearnSkill, one per call.
    /// </summary>
    public int numSkillPointsRedistributed;

    /// <summary>
    /// Lifetime counters. Each AddToTotal method below adds exactly one to its own counter.
    /// </summary>
    public int totalDeaths;
    /// <summary>
    /// Only positive amounts passed to AddGold are added here, so spending or losing gold never
    /// lowers it.
    /// </summary>
    public int totalGoldEarnt;
    /// <summary>
    /// Grows only while the player is below max level, because AddExperience ignores the whole gain
    /// at max level.
    /// </summary>
    public int totalExperienceEarnt;
    public int totalSignsFound;
    public int totalEnemiesKilled;
    public int totalBossesKilled;
    public int totalAmmoUsed;
    public int totalDodgeRolls;

    // NOT SAVED!
    Sprite portraitSprite;

    /// <summary>
    /// Creates the lists here so that a new instance can accept items, clues and skills at once,
    /// for example during CreatePlayer.
    /// </summary>
    public PlayerData ()
    {
        items = new List<ItemData>();
        journalItems = new List<JournalItemData>();
        skills = new List<SkillUpgradeData>();
        fakeItemTypes = new List<FakeItemType>();
    }

    /// <summary>
    /// Each event delegate starts as an empty anonymous delegate, so it can be invoked without a
    /// null check. Because the fields are static, subscribers hear changes from any PlayerData
    /// instance.
    /// </summary>
    public delegate void OnPlayerGoldChangedEvent(int gold);
    public static OnPlayerGoldChangedEvent onPlayerGoldChanged = delegate { };
    /// <summary>
    /// The two flags tell listeners whether the change came from a purchase or a sale. BoughtItem
    /// always passes fromBuyingItem true, including for free starting items and crafted products.
    /// </summary>
    public delegate void OnPlayerItemsChangedEvent(List<ItemData> items, bool fromBuyingItem = false, bool fromSellingItem = false);
    public static OnPlayerItemsChangedEvent onPlayerItemsChanged = delegate { };
    public delegate void OnPlayerExperienceChangedEvent();
    public static OnPlayerExperienceChangedEvent onPlayerExperienceChanged = delegate { };
    public delegate void OnPlayerLeveledUpEvent();
    public static OnPlayerLeveledUpEvent onPlayerLeveledUp = delegate { };
    public delegate void OnPlayerSkillUnlockedEvent();
    public static OnPlayerSkillUnlockedEvent onPlayerSkillUnlocked = delegate { };
    public delegate void OnPlayerUnlearntSkillEvent();
    public static OnPlayerUnlearntSkillEvent onPlayerUnlearntSkill = delegate { };
    /// <summary>
    /// Raised only by BoughtItem, and only for FakeItem stats, after the flag has been added to
    /// fakeItemTypes.
    /// </summary>
    public delegate void OnGotFakeItemEvent(FakeItemType fakeItemType);
    public static OnGotFakeItemEvent onGotFakeItem = delegate { };

    /// <summary>
    /// Meant to be called once per event. None of these counters has an upper bound or any
    /// checking.
    /// </summary>
    public void AddToTotalDeaths()
    {
        totalDeaths++;
    }

    public void AddToTotalSignsFound()
    {
        totalSignsFound++;
    }

    public void AddToTotalEnemiesKilled()
    {
        totalEnemiesKilled++;
    }

    public void AddToTotalBossesKilled()
    {
        totalBossesKilled++;
    }

    public void AddToTotalAmmoUsed()
    {
        totalAmmoUsed++;
    }

    public void AddToTotalDodgeRolls()
    {
        totalDodgeRolls++;
    }

    /// <summary>
    /// When portraitSprite is unset, the sprite is looked up by name on every call and the result
    /// is not stored. Once LoadAllObjectsFromStrings has run, the stored sprite is returned
    /// instead.
    /// </summary>
    public Sprite GetPortrait()
    {
        if (portraitSprite == null)
        {
            var portraits = CharacterCreationConfigs.so.playerPortraits;
            return portraits.First(x => x.name == portraitSpriteString);
        }
        else
        {
            return portraitSprite;
        }
    }

    /// <summary>
    /// The order matters. Skills are unlocked first (class skills, then default skills) so that
    /// starting items with skill requirements can pass the IsSkillUnlocked checks and be placed
    /// into equipped inventory slots. After that come the default journals, then the starting
    /// items.
    /// </summary>
    public void CreatePlayer (string portraitName, CharacterCreationClassStats classStats, bool skippedTutorials)
    {
        portraitSpriteString = portraitName;
        className = classStats.className;

        // This resolves portraitSprite now that portraitSpriteString is set, so later GetPortrait
        // calls return the stored sprite.
        LoadAllObjectsFromStrings();

        foreach (var startingSkill in classStats.startingSkills)
        {
            // hasCost is false, so starting skills cost no skill points.
            UnlockSkill(startingSkill, false);
        }

        HandlePlayerDefaultStartingStats();

        foreach (var playerItem in classStats.startingItems)
        {
            // Each starting item is wrapped as a store entry with cost 0 and required level 1, so
            // the purchase path can place and stack it.
            StoreItemData storeItemData = new StoreItemData();
            storeItemData.cost = 0;
            storeItemData.quantity = playerItem.quantity;
            storeItemData.requiredLevel = 1;
            storeItemData.itemStats = playerItem.itemStats;

            // hasCost is false, so gold is left alone. Each call still raises onPlayerItemsChanged
            // with fromBuyingItem true.
            BoughtItem(storeItemData, false);
        }

        // When tutorials are played, the first EMF found in the equipped inventory is moved out to
        // the trunk or storage. The null check covers a class that starts without one.
        if (!skippedTutorials)
        {
            var emf = GetItems(PlayerInventoryItemLocation.Inventory).FirstOrNull(x => x.itemStats.itemType == ItemType.Emf);
            if(emf != null)
            {
                MoveItemToTrunkOrStorage(emf);
            }
        }
    }

    /// <summary>
    /// Changes only the entry's location and slot and raises no event. The trunk is tried first,
    /// then storage, and the storage lookup always reports success, even when the slot it returns
    /// is 0 because storage is full.
    /// </summary>
    public void MoveItemToTrunkOrStorage(ItemData itemData)
    {
        var newItemLocationData = GetNextAvailableItemLocationInPlayerTrunkOrStorage(itemData.itemStats, itemData.quantity);
        itemData.itemLocation = newItemLocationData.itemLocation;
        itemData.slotPosition = newItemLocationData.slotPosition;
    }

    /// <summary>
    /// Writes the target location and slot directly. It does not check whether the slot is taken or
    /// whether the item's skill requirement is met.
    /// </summary>
    public void ForceMoveItemToPlayerInventory(ItemData itemData, PlayerInventoryItemLocation itemLocation, int slotPosition)
    {
        itemData.itemLocation = itemLocation;
        itemData.slotPosition = slotPosition;
    }

    /// <summary>
    /// Storage slots are numbered separately for three groups: weapons (Gun, Sidearm, BossTrap),
    /// misc items, and clues. Each group runs from 1 up to its maximum from GameSettings. An entry
    /// numbered above its group's current maximum is moved down to the highest free slot in that
    /// group. For example, with a maximum of 10, slots 10 and 9 taken and an item at 12, the item
    /// moves to 8. If the group has no free slot, the entry keeps its position.
    /// </summary>
    public void CleanStorageItemSlotPositionsThatDontExist()
    {
        // Handle Weapon Items
        var storageMaxWeaponSlots = GameSettings.instance.GetStorageWeaponItemsMaxSlots();
        // Called with a specific location, GetItems returns a new filtered list. The entries in it
        // are the same objects, so changing their slotPosition changes the stored items.
        var inStorage = GetItems(PlayerInventoryItemLocation.Storage);
        var weaponItems = inStorage.Where(x => x.itemStats.itemType == ItemType.Gun || x.itemStats.itemType == ItemType.Sidearm || x.itemStats.itemType == ItemType.BossTrap).ToList();
        foreach (ItemData itemData in weaponItems)
        {
            // Only positions above the maximum are moved. Positions inside the range, including
            // duplicates, are left as they are.
            if (itemData.slotPosition > storageMaxWeaponSlots)
            {
                for (int i = storageMaxWeaponSlots; i >= 1; i--)
                {
                    // The search uses the same list being looped over, so an entry moved earlier
                    // already counts as filling its new slot, and two out-of-range entries will
                    // not be given the same spot.
                    if (!weaponItems.Exists(x => x.slotPosition == i))
                    {
                        itemData.slotPosition = i;
                        break;
                    }
                }
            }
        }

        // Handle Misc Items
        var storageMaxMiscSlots = GameSettings.instance.GetStorageMiscItemsMaxSlots();           
        var miscItems = inStorage.Where(x => x.itemStats.itemType != ItemType.Gun && x.itemStats.itemType != ItemType.Sidearm && x.itemStats.itemType != ItemType.BossTrap).ToList();
        foreach (ItemData itemData in miscItems)
        {
            if (itemData.slotPosition > storageMaxMiscSlots)
            {
                for (int i = storageMaxMiscSlots; i >= 1; i--)
                {
                    if (!miscItems.Exists(x => x.slotPosition == i))
                    {
                        itemData.slotPosition = i;
                        break;
                    }
                }
            }
        }

        // Handle Clue Items
        var storageMaxClueSlots = GameSettings.instance.GetStorageClueItemsMaxSlots();
        // This is the same list as journalItems, not a copy. Every clue is checked whatever its
        // itemLocation.
        var allJournalItems = journalItems;
        foreach (JournalItemData journalItemData in allJournalItems)
        {
            if (journalItemData.slotPosition > storageMaxClueSlots)
            {
                for (int i = storageMaxClueSlots; i >= 1; i--)
                {
                    if (!allJournalItems.Exists(x => x.slotPosition == i))
                    {
                        journalItemData.slotPosition = i;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs in two passes. The first pass finds pairs of items in the same location and slot and
    /// re-places the second item of each pair. The second pass re-places any item still marked Any
    /// or with slot -1. Only fields of the entries change, never the list itself, so the foreach
    /// loops are not disturbed.
    /// </summary>
    public void CleanItemsSoTheyAreInCorrectLocationsAndPositions()
    {
        foreach (ItemData item in items)
        {
            foreach (ItemData otherItem in items)
            {
                // Skips comparing an item with itself, which would always match.
                if(item == otherItem) { continue; }

                // In Storage, weapons and misc items each have their own numbering from 1. A
                // shared number therefore only counts as a clash when both items are in the same
                // group.
                if(item.itemLocation == otherItem.itemLocation && item.slotPosition == otherItem.slotPosition
                   && (item.itemLocation != PlayerInventoryItemLocation.Storage || IsStorageWeaponryItem(item) == IsStorageWeaponryItem(otherItem)))
                {
                    // They share a slot so move otherItem to a new location
                    var newItemLocation = GetNextAvailableItemLocation(otherItem.itemStats, otherItem.quantity);
                    otherItem.itemLocation = newItemLocation.itemLocation;
                    otherItem.slotPosition = newItemLocation.slotPosition;
                }
            }
        }

        foreach (ItemData item in items)
        {
            // Any and -1 mark items that have no real place, for example after a placement attempt
            // failed.
            if(item.itemLocation == PlayerInventoryItemLocation.Any || item.slotPosition == -1)
            {
                // Item has no valid location so find it a new spot
                var newItemLocation = GetNextAvailableItemLocation(item.itemStats, item.quantity);
                item.itemLocation = newItemLocation.itemLocation;
                item.slotPosition = newItemLocation.slotPosition;
            }
        }
    }

    /// <summary>
    /// This weapon grouping (Gun, Sidearm, BossTrap) has to match the filters in
    /// CleanStorageItemSlotPositionsThatDontExist and GetNextSlotPositionForStorageItem, or storage
    /// numbering will disagree between them.
    /// </summary>
    private bool IsStorageWeaponryItem(ItemData itemData)
    {
        var itemType = itemData.itemStats.itemType;
        return itemType == ItemType.Gun || itemType == ItemType.Sidearm || itemType == ItemType.BossTrap;
    }

    /// <summary>
    /// Grants the default skills for free, then three journal fake items. Each journal is found as
    /// the product of a crafting recipe that yields that FakeItemType. First throws if no recipe
    /// produces it.
    /// </summary>
    private void HandlePlayerDefaultStartingStats()
    {
        foreach (var defaultStartingSkill in SkillUpgradeConfigs.so.defaultStartingSkills)
        {
            UnlockSkill(defaultStartingSkill, false);
        }

        // Add default journals
        StoreItemData storeItemData1 = new StoreItemData();
        // The && short-circuit means the FakeItemStats cast is only reached for products whose
        // itemType is FakeItem.
        storeItemData1.itemStats = CraftingTableConfigs.so.recipes.First(x => x.itemProduced.itemType == ItemType.FakeItem 
                                                                              && ((FakeItemStats)x.itemProduced).fakeItemType == FakeItemType.JournalSpiderlingEntry).itemProduced;
        // Because the product is a FakeItem, BoughtItem only adds the flag to fakeItemTypes. No
        // inventory slot is used.
        BoughtItem(storeItemData1, false);

        StoreItemData storeItemData2 = new StoreItemData();
        storeItemData2.itemStats = CraftingTableConfigs.so.recipes.First(x => x.itemProduced.itemType == ItemType.FakeItem
                                                                              && ((FakeItemStats)x.itemProduced).fakeItemType == FakeItemType.JournalBansheePage).itemProduced;
        BoughtItem(storeItemData2, false);

        StoreItemData storeItemData3 = new StoreItemData();
        storeItemData3.itemStats = CraftingTableConfigs.so.recipes.First(x => x.itemProduced.itemType == ItemType.FakeItem
                                                                              && ((FakeItemStats)x.itemProduced).fakeItemType == FakeItemType.JournalKelpiePage).itemProduced;
        BoughtItem(storeItemData3, false);
    }

    /// <summary>
    /// Copies each referenced stats object's id into the matching id field so the reference can be
    /// rebuilt after loading. Every entry must have its stats reference set when this runs.
    /// </summary>
    public void SaveAllScriptableObjectIds()
    {
        items.ForEach(item => { item.itemStatsId = item.itemStats.id; });
        journalItems.ForEach(journalItem => { journalItem.clueStatsId = journalItem.clueStats.id; });
        skills.ForEach(skill => { skill.skillUpgradeStatsId = skill.skillUpgradeStats.id; });
    }

    /// <summary>
    /// Resolves each stored id against the config lists. Entries whose id no longer matches any
    /// config are removed, so a save that mentions a deleted item, clue or skill loads without it.
    /// </summary>
    public void LoadAllScriptableObjectIds()
    {
        items.ForEach(item => { item.itemStats = ItemConfigs.so.allItemStats.FirstOrNull(x => x.id == item.itemStatsId); });
        items.RemoveAll(item => item.itemStats == null);
        journalItems.ForEach(journalItem => { journalItem.clueStats = ClueConfigs.so.allClueStats.FirstOrNull(x => x.id == journalItem.clueStatsId); });
        journalItems.RemoveAll(journalItem => journalItem.clueStats == null);
        skills.ForEach(skill => { skill.skillUpgradeStats = SkillUpgradeConfigs.so.skillUpgrades.FirstOrNull(x => x.id == skill.skillUpgradeStatsId); });
        skills.RemoveAll(skill => skill.skillUpgradeStats == null);
    }

    /// <summary>
    /// Stores the sprite for portraitSpriteString in the private portraitSprite field, which
    /// GetPortrait then returns directly.
    /// </summary>
    public void LoadAllObjectsFromStrings()
    {
        var portraits = CharacterCreationConfigs.so.playerPortraits;
        portraitSprite = portraits.First(x => x.name == portraitSpriteString);
    }

    /// <summary>
    /// With Any, this returns the live items list, so changes to the result change the player's
    /// items. Any other location returns a new filtered list.
    /// </summary>
    public List<ItemData> GetItems(PlayerInventoryItemLocation itemDataLocation)
    {   
        if(itemDataLocation == PlayerInventoryItemLocation.Any) // Give em all
        {
            return items;
        }
        else
        {
            return items.Where(x => x.itemLocation == itemDataLocation).ToList();
        }
    }

    /// <summary>
    /// Always returns a new list with one stats entry per item entry. Two stacks of the same item
    /// give two entries.
    /// </summary>
    public List<ItemStats> GetAllItemStats(PlayerInventoryItemLocation itemDataLocation)
    {
        var all = new List<ItemStats>();

        if (itemDataLocation == PlayerInventoryItemLocation.Any) // Give em all
        {
            foreach (ItemData itemData in items)
            {
                all.Add(itemData.itemStats);
            }
        }
        else
        {
            foreach (ItemData itemData in items.Where(x => x.itemLocation == itemDataLocation))
            {
                all.Add(itemData.itemStats);
            }
        }

        return all;
    }

    /// <summary>
    /// Grants the recipe's product, then handles the inputs attached in the recipe's slots. For
    /// each slot, ShouldRecycleClue is asked again: a slot it approves is queued for recycling,
    /// otherwise the attached item or clue is deleted from the player's lists. Recycled inputs lead
    /// to the recycle popup and a partial reset of the recipe; otherwise the whole recipe state is
    /// reset.
    /// </summary>
    public void CraftedItem(CraftingRecipeStats craftingRecipe)
    {
        // Remove items with itemData that needs to be destryoed from crafting
        StoreItemData storeItemData = new StoreItemData();
        storeItemData.cost = 0;
        storeItemData.quantity = 1;
        storeItemData.requiredLevel = 1;
        storeItemData.itemStats = craftingRecipe.itemProduced;

        // hasCost keeps its default of true, but the cost is 0, so AddGold(0) runs and still
        // raises onPlayerGoldChanged with the unchanged total.
        BoughtItem(storeItemData);
        var craftingRecipeData = GameDataController.instance.gameData.craftingData.GetCraftingRecipeData(craftingRecipe);
        var recycleCluesItems = new List<CraftingRecipeItemSlotData>();

        foreach (CraftingRecipeItemSlotData itemSlotData in craftingRecipeData.itemSlotData)
        {
            if(itemSlotData.hasItemDataAttached)
            {
                if (SkillUpgradeConfigs.so.ShouldRecycleClue())
                {
                    recycleCluesItems.Add(itemSlotData);
                }
                else
                {
                    // The item is matched by uid and location. If nothing matches, FirstOrDefault
                    // returns null and List.Remove(null) removes nothing.
                    var actualItem = items.FirstOrDefault(x => x.uid == itemSlotData.currentAttachedItemData.uid && x.itemLocation == itemSlotData.currentAttachedItemData.itemLocation);
                    items.Remove(actualItem);
                }
            }
            else if(itemSlotData.hasJournalItemDataAttached)
            {
                if (SkillUpgradeConfigs.so.ShouldRecycleClue())
                {
                    recycleCluesItems.Add(itemSlotData);
                }
                else
                {
                    // Clues are matched by their clueStats reference and location rather than by
                    // uid, so the first clue with those stats at that location is the one removed.
                    var actualItem = journalItems.FirstOrDefault(x => x.clueStats == itemSlotData.currentAttachedJournalItemData.clueStats && x.itemLocation == itemSlotData.currentAttachedJournalItemData.itemLocation);
                    journalItems.Remove(actualItem);
                }
            }
        }

        // The popup gets the recycled slots before the recipe data is partially reset.
        if(recycleCluesItems.Count > 0)
        {
            MainMenuController.instance.popupController.recycleSkillPopupController.Show(recycleCluesItems);
            GameDataController.instance.gameData.craftingData.PartiallyResetCraftingRecipeData(craftingRecipe, recycleCluesItems);
        }
        else
        {
            GameDataController.instance.gameData.craftingData.ResetCraftingRecipeData(craftingRecipe);
        }
    }

    /// <summary>
    /// Stackable purchases first fill existing stacks that equal the bought stats, and any
    /// remainder becomes a new entry. For example, with a stack limit of 10, stacks of 8 and 10,
    /// and 5 bought: the 8 rises to 10 using 2, the full stack is skipped, and a new entry of 3 is
    /// placed through GetNextAvailableItemLocation. A quantity of 0 or less counts as 1.
    /// </summary>
    public void BoughtItem(StoreItemData storeItemData, bool hasCost = true)
    {
        if(hasCost)
        {
            // The cost goes through AddGold as a negative amount, so the total stops at 0. Nothing
            // here checks whether the player can afford the item.
            AddGold(-storeItemData.cost);
        }
        
        // Fake items never become ItemData. They only set a flag and raise onGotFakeItem, but
        // onPlayerItemsChanged below still fires.
        if(storeItemData.itemStats.itemType == ItemType.FakeItem)
        {
            fakeItemTypes.Add(((FakeItemStats)storeItemData.itemStats).fakeItemType);
            onGotFakeItem(((FakeItemStats)storeItemData.itemStats).fakeItemType);
        }
        else
        {
            bool addToExistingStack = false;

            // Stacks are compared with IsEqualTo rather than by reference, so any entry with equal
            // stats can take the purchase.
            var itemDatas = items.Where(x => x.itemStats.IsEqualTo(storeItemData.itemStats)).ToList();
            if (itemDatas.Count > 0)
            {
                foreach (var itemData in itemDatas)
                {
                    // Looks for at least one stack with room. If none has room, the else branch
                    // creates a new entry for the whole quantity.
                    if (itemData != null && itemData.CanStackInInventory() && itemData.quantity < itemData.GetStackLimit())
                    {
                        addToExistingStack = true;
                        break;
                    }
                }
            }

            if (addToExistingStack)
            {

                int remainingQuantity = storeItemData.quantity > 0 ? storeItemData.quantity : 1;

                // First, try to fill up existing stacks
                foreach (ItemData itemData in itemDatas)
                {
                    // Stops as soon as the purchase is used up, so stacks later in the list are
                    // left unchanged.
                    if (remainingQuantity <= 0) break;

                    if (itemData != null && itemData.CanStackInInventory() && itemData.quantity < itemData.GetStackLimit())
                    {
                        int spaceLeft = itemData.GetStackLimit() - itemData.quantity;
                        int amountToAdd = Mathf.Min(spaceLeft, remainingQuantity);
                        itemData.quantity += amountToAdd;
                        remainingQuantity -= amountToAdd;
                    }
                }

                // If there's still quantity left, create a new item
                if (remainingQuantity > 0)
                {
                    ItemData newItemData = new ItemData();
                    newItemData.itemStats = storeItemData.itemStats;
                    newItemData.quantity = remainingQuantity;

                    var newItemLocation = GetNextAvailableItemLocation(storeItemData.itemStats, remainingQuantity);
                    newItemData.itemLocation = newItemLocation.itemLocation;
                    newItemData.slotPosition = newItemLocation.slotPosition;

                    items.Add(newItemData);
                }
            }
            else
            {
                ItemData newItemData = new ItemData();
                newItemData.itemStats = storeItemData.itemStats;
                newItemData.quantity = storeItemData.quantity > 0 ? storeItemData.quantity : 1;

                var newItemLocation = GetNextAvailableItemLocation(storeItemData.itemStats, storeItemData.quantity);
                newItemData.itemLocation = newItemLocation.itemLocation;
                newItemData.slotPosition = newItemLocation.slotPosition;

                items.Add(newItemData);
            }
        }

        // Passes the live items list with fromBuyingItem true for every path, including fake
        // items.
        onPlayerItemsChanged(items, true);
    }

    // Returns true if only one of a stack was sold and the rest remains
    public bool SoldItem(StoreItemData storeItemData, bool soldAll)
    {
        // Gold is the unit sell price times the quantity when selling the whole stack, or one unit
        // otherwise, floored. For example, at a price of 12.5 and a quantity of 3, selling all
        // gives 37 and selling one gives 12.
        int amountToAddGold = 0;
        if(soldAll)
        {
            amountToAddGold = Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(storeItemData.itemStats) * storeItemData.quantity);
        }
        else
        {
            amountToAddGold = Mathf.FloorToInt(BlackMarketStoreItemConfigs.so.GetSellPriceOfItem(storeItemData.itemStats)); // Dont times by quantity as it should only sell one item at a time
        }
        AddGold(amountToAddGold);

        // The sold entry is found by its uid. The code below assumes the entry exists.
        var itemDataOfSold = items.FirstOrNull(x => x.uid == storeItemData.itemDataUid);
        bool calledLessItem = false;
        if (soldAll)
        {
            // Selling something equipped first moves the items in its dependent slots to the trunk
            // or storage, so they are not left attached to an empty weapon or gear slot.
            if (itemDataOfSold.itemLocation == PlayerInventoryItemLocation.Inventory)
            {
                MoveSoldItemsAttachmentsToTrunkOrStorage(itemDataOfSold);
            }
            items.Remove(itemDataOfSold); // all
        }
        else
        {
            // A stack of more than one only loses one unit and stays where it is. That is the only
            // case in which the method returns true.
            if(itemDataOfSold.quantity > 1)
            {
                itemDataOfSold.quantity -= 1;
                calledLessItem = true;
            }
            else
            {
                if (itemDataOfSold.itemLocation == PlayerInventoryItemLocation.Inventory)
                {
                    MoveSoldItemsAttachmentsToTrunkOrStorage(itemDataOfSold);
                }
                items.Remove(itemDataOfSold);
            }
        }

        // Raised with fromSellingItem true whether the whole entry or a single unit was sold.
        onPlayerItemsChanged(items, false, true);
        return calledLessItem;
    }

    /// <summary>
    /// Removes a whole randomly chosen stack, ignoring its quantity. The candidates exclude Gun,
    /// Sidearm, Emf, Parabolic and Torch. Returns the removed item's stats, or null when no
    /// candidate exists.
    /// </summary>
    public ItemStats RemoveRandomUnimportantItem()
    {
        var allItems = items.Where(x => x.itemStats.itemType != ItemType.Gun && x.itemStats.itemType != ItemType.Sidearm
                                        && x.itemStats.itemType != ItemType.Emf && x.itemStats.itemType != ItemType.Parabolic
                                        && x.itemStats.itemType != ItemType.Torch).ToList();

        if (allItems.Count > 0)
        {
            var randomItem = allItems.RandomElement();
            
            // The entry removed is the first one with the same stats reference and location as the
            // chosen one. When several stacks share both, this can be a different stack of the
            // same item.
            var itemDataOfSold = items.FirstOrDefault(x => x.itemStats == randomItem.itemStats && x.itemLocation == randomItem.itemLocation);
            items.Remove(itemDataOfSold);

            onPlayerItemsChanged(items);

            return itemDataOfSold.itemStats;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Equipped dependents are found by their slot position only, not by their type. Whatever sits
    /// in the slots tied to the sold equipment type is moved to the trunk or storage. The inventory
    /// snapshot is taken once, and moving an item only changes its fields, so later lookups still
    /// see the original slot contents.
    /// </summary>
    private void MoveSoldItemsAttachmentsToTrunkOrStorage(ItemData soldItemData)
    {
        var inventoryItems = GetItems(PlayerInventoryItemLocation.Inventory);

        if (soldItemData.itemStats.itemType == ItemType.Gun)
        {
            var youngerBulletItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryGunBulletSlotPosition);
            if (youngerBulletItem != null)
            {
                MoveItemToTrunkOrStorage(youngerBulletItem);
            }

            // An attachment's own bullet slot is emptied before the attachment itself is moved.
            var attachmentItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryGunAttachmentSlotPosition);
            if(attachmentItem != null)
            {
                var attachmentBulletItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryGunAttachmentBulletSlotPosition);
                if (attachmentBulletItem != null)
                {
                    MoveItemToTrunkOrStorage(attachmentBulletItem);
                }

                MoveItemToTrunkOrStorage(attachmentItem);
            }
            
            var sightItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryGunSightSlotPosition);
            if (sightItem != null)
            {
                MoveItemToTrunkOrStorage(sightItem);
            }
        }
        else if (soldItemData.itemStats.itemType == ItemType.Sidearm)
        {
            var youngerBulletItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventorySidearmBulletSlotPosition);
            if (youngerBulletItem != null)
            {
                MoveItemToTrunkOrStorage(youngerBulletItem);
            }

            var attachmentItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventorySidearmAttachmentSlotPosition);
            if (attachmentItem != null)
            {
                var attachmentBulletItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventorySidearmAttachmentBulletSlotPosition);
                if (attachmentBulletItem != null)
                {
                    MoveItemToTrunkOrStorage(attachmentBulletItem);
                }

                MoveItemToTrunkOrStorage(attachmentItem);
            }
        }
        else if(soldItemData.itemStats.itemType == ItemType.Headgear)
        {
            // The lens slot comes from the general type-to-slot mapping in GameSettings, and so do
            // the armour and boots attachment slots below.
            var lenseItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.GetPlayerInventorySlotPositionFromItemType(ItemType.Lense));
            if (lenseItem != null)
            {
                MoveItemToTrunkOrStorage(lenseItem);
            }
        }
        else if(soldItemData.itemStats.itemType == ItemType.Armour)
        {
            var armourAttachmentItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.GetPlayerInventorySlotPositionFromItemType(ItemType.ArmourAttachment));
            if (armourAttachmentItem != null)
            {
                MoveItemToTrunkOrStorage(armourAttachmentItem);
            }
        }
        else if(soldItemData.itemStats.itemType == ItemType.Boots)
        {
            var bootsAttachmentItem = inventoryItems.FirstOrNull(x => x.slotPosition == GameSettings.instance.GetPlayerInventorySlotPositionFromItemType(ItemType.BootsAttachment));
            if (bootsAttachmentItem != null)
            {
                MoveItemToTrunkOrStorage(bootsAttachmentItem);
            }
        }
    }

    /// <summary>
    /// Consumes what each completed objective asked for. Clue objectives take the lowest-value
    /// matching clues first, where value is SellValue times the rarity multiplier times the mission
    /// multiplier, the same formula SellJournalItemData pays out. If fewer clues match than are
    /// required, Take removes all that match.
    /// </summary>
    public void RemoveItemsFromQuestCompletion(List<QuestObjective> questObjectives)
    {
        foreach(QuestObjective questObjective in questObjectives)
        {
            if(questObjective.questObjectiveType == QuestObjectiveType.Clue)
            {
                var acceptableClues = journalItems.Where(x => x.clueStats.ClueType == questObjective.requiredClueType);
                // OrderBy is ascending, so the cheapest clues are spent and the more valuable ones
                // stay with the player.
                var allowedClues = acceptableClues.OrderBy(x => (x.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(x.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(x.missionTypeClueIsFrom))).Take(questObjective.requiredAmount).ToList();
                // ToList above fixes the selection before RemoveAll changes journalItems.
                // Otherwise the lazy Where would be walking the list while it is being modified.
                allowedClues.ForEach(itemToRemove => journalItems.RemoveAll(x => x.uid == itemToRemove.uid));
            }
            else if(questObjective.questObjectiveType == QuestObjectiveType.ListOfItems)
            {
                foreach(var requiredItemStats in questObjective.requiredItems)
                {
                    // Fake items live in fakeItemTypes, not in items, so there is nothing to
                    // remove for them here.
                    if (requiredItemStats.itemType == ItemType.FakeItem) { continue; }

                    // Every stack equal to the required stats is removed, in any location, however
                    // many the objective needed.
                    var allowedItems = items.Where(x => x.itemStats.IsEqualTo(requiredItemStats)).ToList();
                    allowedItems.ForEach(itemToRemove => items.RemoveAll(x => x.uid == itemToRemove.uid));
                }
            }
            else if(questObjective.questObjectiveType == QuestObjectiveType.CluesFromEnemy)
            {
                foreach (var requiredClueStatsFromEnemy in questObjective.requiredCluesFromEnemy)
                {
                    var acceptableClues = journalItems.Where(x => x.clueStats.IsEqualTo(requiredClueStatsFromEnemy.clueStats));
                    var allowedClues = acceptableClues.OrderBy(x => (x.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(x.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(x.missionTypeClueIsFrom))).Take(requiredClueStatsFromEnemy.requiredAmount).ToList();
                    allowedClues.ForEach(itemToRemove => journalItems.RemoveAll(x => x.uid == itemToRemove.uid));
                }
            }
            else if(questObjective.questObjectiveType == QuestObjectiveType.ClueFamilyType)
            {
                // Accepts family clues of the required family, or any EVP evidence. In both cases
                // the clue must come from the required mission type.
                var acceptableClues = journalItems.Where(x => (x.clueStats.ClueType == ClueType.Clue && x.clueStats.FamilyType == questObjective.requiredClueFamilyType
                                                               || (x.clueStats.ClueType == ClueType.Evidence && x.clueStats.IsEvpEvidence))
                                                               && x.missionTypeClueIsFrom == questObjective.requiredMissionType);
                var allowedClues = acceptableClues.OrderBy(x => (x.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(x.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(x.missionTypeClueIsFrom))).Take(questObjective.requiredAmount).ToList();
                allowedClues.ForEach(itemToRemove => journalItems.RemoveAll(x => x.uid == itemToRemove.uid));
            }
        }
    }

    public void AddJournalItems (List<JournalItem> inGameJournalItems)
    {   
        foreach(JournalItem journalItem in inGameJournalItems)
        {
            // Skip story clues (the level's keys); quest items are kept for the NPCs who ask for them
            if(journalItem.clueMono.ClueStats.ClueType == ClueType.Item 
               && journalItem.clueMono.ClueStats.ClueItemType == ClueItemType.Key) { continue; }

            // Each accepted clue becomes a separate entry of quantity 1 filed under Storage. No
            // event is raised.
            JournalItemData journalItemData = new JournalItemData();
            journalItemData.clueStats = journalItem.clueMono.ClueStats;
            journalItemData.clueRarity = journalItem.clueMono.clueRarity;
            journalItemData.missionTypeClueIsFrom = journalItem.clueMono.missionTypeClueIsFrom;
            journalItemData.quantity = 1;
            journalItemData.itemLocation = PlayerInventoryItemLocation.Storage;

            journalItems.Add(journalItemData);
        }
    }

    /// <summary>
    /// Adds the split-off entry as given and raises onPlayerItemsChanged. Lowering the quantity of
    /// the source stack is left to the caller.
    /// </summary>
    public void AddItemDataFromSplit (ItemData itemData)
    {   
        items.Add(itemData);
        onPlayerItemsChanged(items);
    }

    /// <summary>
    /// A positive quantity lowers the stack, and the entry is removed once the quantity reaches or
    /// passes the stack size. For example, removing 2 from 5 leaves 3, while removing 5 or more
    /// deletes it. A quantity of 0 or less removes the entry outright. The event fires even when no
    /// entry matched.
    /// </summary>
    public void RemoveItemData(ItemData itemData, int quantity)
    {
        if(quantity > 0)
        {
            if (items.Exists(x => x.uid == itemData.uid))
            {
                var itemDataFound = items.First(x => x.uid == itemData.uid);
                if (itemDataFound.quantity > quantity)
                {
                    itemDataFound.quantity -= quantity;
                }
                else
                {
                    items.RemoveAll(x => x.uid == itemData.uid);
                }
            }
        }
        else
        {
            if (items.Exists(x => x.uid == itemData.uid))
            {
                items.RemoveAll(x => x.uid == itemData.uid);
            }
        }
        
        onPlayerItemsChanged(items);
    }

    /// <summary>
    /// An entry is updated only when both its stats reference and its uid match. Location, slot and
    /// quantity are copied in, and the event fires only when a match was updated.
    /// </summary>
    public void UpdateItemData(ItemData itemData)
    {
        if (items.Exists(x => x.itemStats == itemData.itemStats && x.uid == itemData.uid))
        {
            var itemDataFound = items.FirstOrDefault(x => x.itemStats == itemData.itemStats && x.uid == itemData.uid);
            itemDataFound.itemLocation = itemData.itemLocation;
            itemDataFound.slotPosition = itemData.slotPosition;
            itemDataFound.quantity = itemData.quantity;

            onPlayerItemsChanged(items);
        }
    }

    public bool HasFakeItem(FakeItemType fakeItemType)
    {
        // Checks the flag list only. Each purchase of the same fake type adds another flag.
        return fakeItemTypes.Exists(x => x == fakeItemType);
    }

    public bool HasItem(ItemStats itemStats)
    {
        // Looks in every location, using IsEqualTo rather than reference equality.
        return items.Exists(x => x.itemStats.IsEqualTo(itemStats));
    }

    /// <summary>
    /// Unlike AddItemDataFromSplit, this raises no event.
    /// </summary>
    public void AddJournalItemDataFromSplit(JournalItemData journalItemData)
    {
        journalItems.Add(journalItemData);
    }

    /// <summary>
    /// Pays the floored value of one clue. For example, a SellValue of 10, a rarity multiplier of
    /// 1.5 and a mission multiplier of 2 pay 30. With recycleItem true the gold is paid but the
    /// clue is kept.
    /// </summary>
    public void SellJournalItemData(JournalItemData journalItemData, bool recycleItem = false)
    {
        AddGold(Mathf.FloorToInt(journalItemData.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(journalItemData.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(journalItemData.missionTypeClueIsFrom)));
        
        if(!recycleItem)
        {
            RemoveJournalItemData(journalItemData, 1);
        }
    }

    /// <summary>
    /// Same quantity rules as RemoveItemData, but for clues and without raising any event.
    /// </summary>
    public void RemoveJournalItemData(JournalItemData journalItemData, int quantity)
    {
        if(quantity > 0)
        {
            if (journalItems.Exists(x => x.uid == journalItemData.uid))
            {
                var journalItemDataFound = journalItems.First(x => x.uid == journalItemData.uid);
                if (journalItemDataFound.quantity > quantity)
                {
                    journalItemDataFound.quantity -= quantity;
                }
                else
                {
                    journalItems.RemoveAll(x => x.uid == journalItemData.uid);
                }
            }
        }
        else
        {
            if (journalItems.Exists(x => x.uid == journalItemData.uid))
            {
                journalItems.RemoveAll(x => x.uid == journalItemData.uid);
            }
        }
    }

    public void UpdateJournalItemData(JournalItemData journalItemData)
    {
        // Like UpdateItemData, this needs both the clueStats reference and the uid to match, but
        // it copies only the location.
        if (journalItems.Exists(x => x.clueStats == journalItemData.clueStats && x.uid == journalItemData.uid))
        {
            var journalItemDataFound = journalItems.FirstOrDefault(x => x.clueStats == journalItemData.clueStats && x.uid == journalItemData.uid);
            journalItemDataFound.itemLocation = journalItemData.itemLocation;
        }
    }

    /// <summary>
    /// A negative amount spends gold, and the total never drops below 0. For example, 30 gold after
    /// AddGold(-50) becomes 0. Only positive amounts count toward totalGoldEarnt. The event fires
    /// on every call, including for 0.
    /// </summary>
    public void AddGold(int amount)
    {
        if(amount > 0)
        {
            totalGoldEarnt += amount;
        }
        
        gold += amount;
        gold = Mathf.Max(0, gold);

        onPlayerGoldChanged(gold);
    }

    /// <summary>
    /// The whole gain is ignored once the player is at or above max level. The loop repeats
    /// CheckExperience, so one large gain can grant several levels in one call.
    /// </summary>
    public void AddExperience(int experience)
    {
        if (level < RpgDataConfigs.so.maxPlayerLevel)
        {
            totalExperienceEarnt += experience;

            this.experience += experience;
            onPlayerExperienceChanged.Invoke();

            while (CheckExperience());
        }
    }

    /// <summary>
    /// Lowers the running total directly. It does not change level, raise an event or apply a
    /// floor.
    /// </summary>
    public void RemoveExperience(int experience)
    {
        this.experience -= experience;
    }

    /// <summary>
    /// Returns the first slot in the inclusive range that no entry at this location uses, or 0 when
    /// all are used. Every range starts at 1 or higher, so 0 never names a real slot.
    /// </summary>
    int GetNextSlotPositionForItem(PlayerInventoryItemLocation itemLocation, int minPosition, int maxPosition)
    {
        var itemsInLocation = GetItems(itemLocation);
        for (int i = minPosition; i <= maxPosition; i++)
        {
            if(!itemsInLocation.Exists(x => x.slotPosition == i))
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Storage weapons and misc items both number their slots from 1. Only entries of the same
    /// group count as filling a slot.
    /// </summary>
    int GetNextSlotPositionForStorageItem(PlayerInventoryItemLocation itemLocation, bool isWeaponryItem, int minPosition, int maxPosition)
    {
        var itemsInLocation = GetItems(itemLocation);
        for (int i = minPosition; i <= maxPosition; i++)
        {
            if(isWeaponryItem)
            {
                if (!itemsInLocation.Exists(x => (x.itemStats.itemType == ItemType.Gun || x.itemStats.itemType == ItemType.Sidearm || x.itemStats.itemType == ItemType.BossTrap) && x.slotPosition == i))
                {
                    return i;
                }
            }
            else
            {
                if (!itemsInLocation.Exists(x => x.itemStats.itemType != ItemType.Gun && x.itemStats.itemType != ItemType.Sidearm && x.itemStats.itemType != ItemType.BossTrap && x.slotPosition == i))
                {
                    return i;
                }
            }                
        }

        return 0;
    }

    /// <summary>
    /// Trunk ranges follow each other without overlap. For example, with capacities of 3 weapons, 2
    /// traps, 4 misc and 5 ammo, the slots are 1–3, 4–5, 6–9 and 10–14. Storage uses two ranges
    /// that both start at 1. Any other location gives 0.
    /// </summary>
    int GetNextEmptySlotPositionForTrunkOrStorage(ItemStats itemStats, PlayerInventoryItemLocation itemLocation)
    {
        if (itemLocation == PlayerInventoryItemLocation.Trunk)
        {
            int weaponSubSlot1 = 1;
            int weaponSubSlot2 = weaponSubSlot1 + GameSettings.instance.TrunkWeaponItemsMaxSlots - 1;
            int traps1 = weaponSubSlot2 + 1;
            int traps2 = traps1 + GameSettings.instance.TrunkTrapItemsMaxSlots - 1;
            int misc1 = traps2 + 1;
            int misc2 = misc1 + GameSettings.instance.TrunkMiscItemsMaxSlots - 1;
            int ammoSubSlot1 = misc2 + 1;
            int ammoSubSlot2 = ammoSubSlot1 + GameSettings.instance.TrunkAmmoAndAttachmentItemsMaxSlots - 1;

            if (itemStats.itemType == ItemType.Medkit || itemStats.itemType == ItemType.Stimpack)
            {
                return 0; // Signals that we dont need to place in a slot position in trunk as its supposed to stack or remain a flat count.
            }
            else
            {
                int nextPosition = 0;

                if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.Sidearm)
                {
                    nextPosition = GetNextSlotPositionForItem(itemLocation, weaponSubSlot1, weaponSubSlot2);
                }
                else if (itemStats.itemType == ItemType.BossTrap)
                {
                    nextPosition = GetNextSlotPositionForItem(itemLocation, traps1, traps2);
                }
                else if (itemStats.IsBulletItemType() || itemStats.IsAttachmentItemType())
                {
                    nextPosition = GetNextSlotPositionForItem(itemLocation, ammoSubSlot1, ammoSubSlot2);
                }
                else
                {
                    nextPosition = GetNextSlotPositionForItem(itemLocation, misc1, misc2);
                }

                return nextPosition;
            }
        }
        else if(itemLocation == PlayerInventoryItemLocation.Storage)
        {
            int weaponSubSlot1 = 1;
            int weaponSubSlot2 = weaponSubSlot1 + GameSettings.instance.GetStorageWeaponItemsMaxSlots() - 1;
            int misc1 = 1;
            int misc2 = misc1 + GameSettings.instance.GetStorageMiscItemsMaxSlots() - 1;

            int nextPosition = 0;

            if(itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.Sidearm || itemStats.itemType == ItemType.BossTrap)
            {
                nextPosition = GetNextSlotPositionForStorageItem(itemLocation, true, weaponSubSlot1, weaponSubSlot2);
            }
            else
            {
                nextPosition = GetNextSlotPositionForStorageItem(itemLocation, false, misc1, misc2);
            }

            return nextPosition;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Tries equipped inventory slots first, then the trunk, then storage. The storage lookup
    /// always reports success, so this never returns a failed status, although the slot can be 0
    /// when storage is full.
    /// </summary>
    ItemLocationAndSlotPosition GetNextAvailableItemLocation(ItemStats itemStats, int quantity)
    {
        var inventory = GetNextAvailableItemLocationInPlayerInventory(itemStats, quantity);
        if (!inventory.status)
        {
            inventory = GetNextAvailableItemLocationInPlayerTrunkOrStorage(itemStats, quantity);
        }

        return inventory;
    }

    /// <summary>
    /// Decides whether the item can go straight into its equipped slot. Adding to a stack there
    /// needs the whole quantity to fit, and an empty slot needs any skill requirement to be met.
    /// Otherwise the result is status false and the caller moves on to the trunk.
    /// </summary>
    ItemLocationAndSlotPosition GetNextAvailableItemLocationInPlayerInventory(ItemStats itemStats, int quantity)
    {
        var inventoryList = GetItems(PlayerInventoryItemLocation.Inventory);

        // Check the inventory slot position that would make sense for this particular Bullet Item
        if (itemStats.IsBulletItemType())
        {
            // Only Copper bullets are sent to an equipped weapon's bullet slot. Other bullet types
            // reach the failed status at the end.
            if (((BulletStats)itemStats).bulletType == BulletType.Copper)
            {
                var gunItemData = inventoryList.FirstOrNull(x => x.itemStats.itemType == ItemType.Gun);
                if (gunItemData != null)
                {
                    var gunStats = (GunStats)gunItemData.itemStats;
                    if (gunStats.gunAmmoItemType == itemStats.itemType)
                    {
                        var gunBulletItemData = inventoryList.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryGunBulletSlotPosition);
                        if(gunBulletItemData != null)
                        {
                            // Partial stacking does not happen here. If the bullets would overflow
                            // the gun's bullet stack, the sidearm slot is tried next.
                            if (gunBulletItemData.itemStats.IsEqualTo(itemStats) && gunBulletItemData.CanStackInInventory() && gunBulletItemData.quantity + quantity <= gunBulletItemData.GetStackLimit())
                            {
                                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, gunBulletItemData.slotPosition);
                            }
                        }
                        else
                        {
                            return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventoryGunBulletSlotPosition);
                        }                       
                    }
                }

                var sidearmItemData = inventoryList.FirstOrNull(x => x.itemStats.itemType == ItemType.Sidearm);
                if (sidearmItemData != null)
                {
                    var sidearmStats = (GunStats)sidearmItemData.itemStats;
                    if (sidearmStats.gunAmmoItemType == itemStats.itemType)
                    {
                        var sidearmBulletItemData = inventoryList.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventorySidearmBulletSlotPosition);
                        if (sidearmBulletItemData != null)
                        {
                            if (sidearmBulletItemData.itemStats.IsEqualTo(itemStats) && sidearmBulletItemData.CanStackInInventory() && sidearmBulletItemData.quantity + quantity <= sidearmBulletItemData.GetStackLimit())
                            {
                                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, sidearmBulletItemData.slotPosition);
                            }
                        }
                        else
                        {
                            return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventorySidearmBulletSlotPosition);
                        }
                    }
                }
            }
        }
        else if (itemStats.itemType == ItemType.ExtraGear)
        {
            // ExtraGear tries the first extra-gear slot and then the second. Each one is either
            // stacked into or taken when empty.
            var nextItemData = inventoryList.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryExtraGear1SlotPosition);            
            if (nextItemData != null)
            {
                if (nextItemData.itemStats.IsEqualTo(itemStats) && nextItemData.CanStackInInventory() && nextItemData.quantity + quantity <= nextItemData.GetStackLimit())
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, nextItemData.slotPosition);
                }
            }
            else
            {
                // A requirement counts only when both HasSkillRequirement and
                // HasSkillRequirementToUse are true. Otherwise the empty slot is taken without
                // checking skills.
                if(itemStats.HasSkillRequirement() && itemStats.HasSkillRequirementToUse())
                {
                    if(IsSkillUnlocked(itemStats.requiredSkill))
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventoryExtraGear1SlotPosition);
                    }
                }
                else
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventoryExtraGear1SlotPosition);
                }
            }

            nextItemData = inventoryList.FirstOrNull(x => x.slotPosition == GameSettings.instance.PlayerInventoryExtraGear2SlotPosition);
            if (nextItemData != null)
            {
                if (nextItemData.itemStats.IsEqualTo(itemStats) && nextItemData.CanStackInInventory() && nextItemData.quantity + quantity <= nextItemData.GetStackLimit())
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, nextItemData.slotPosition);
                }
            }
            else
            {
                if (itemStats.HasSkillRequirement() && itemStats.HasSkillRequirementToUse())
                {
                    if (IsSkillUnlocked(itemStats.requiredSkill))
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventoryExtraGear2SlotPosition);
                    }
                }
                else
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, GameSettings.instance.PlayerInventoryExtraGear2SlotPosition);
                }
            }
        }
        else if(itemStats.IsAttachmentItemType() && (itemStats.itemType == ItemType.GunAttachment || itemStats.itemType == ItemType.GunSight))
        {
            // Gun attachments and sights need an equipped gun, an item without
            // HasWeaponryAttachment, and an empty target slot. They never stack.
            var gunItemData = inventoryList.FirstOrNull(x => x.itemStats.itemType == ItemType.Gun);
            var targetSlotPosition = itemStats.itemType == ItemType.GunAttachment ? GameSettings.instance.PlayerInventoryGunAttachmentSlotPosition : GameSettings.instance.PlayerInventoryGunSightSlotPosition;
            if (gunItemData != null && !itemStats.HasWeaponryAttachment())
            {
                var secondaryAttachmentItemData = inventoryList.FirstOrNull(x => x.slotPosition == targetSlotPosition);
                if (secondaryAttachmentItemData == null)
                {
                    if (itemStats.HasSkillRequirement())
                    {
                        // Better rifle and machine gun attachments need the skill matching the equipped gun
                        if (itemStats.requiredSkill == SkillUpgradeConfigs.so.rifleAttachment2Skill || itemStats.requiredSkill == SkillUpgradeConfigs.so.machineGunAttachment2Skill)
                        {
                            // The second-tier requirement depends on the equipped gun. For
                            // example, a rifle with only the machine gun skill unlocked does not
                            // accept either second-tier attachment.
                            var gunStats = (GunStats)gunItemData.itemStats;
                            var machineGunRequirementMet = gunStats.IsMachineGun() && IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill);
                            var rifleGunRequirementMet = gunStats.IsRifle() && IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill);
                            if (machineGunRequirementMet || rifleGunRequirementMet)
                            {
                                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, targetSlotPosition);
                            }
                        }
                        else if (IsSkillUnlocked(itemStats.requiredSkill))
                        {
                            return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, targetSlotPosition);
                        }
                    }
                    else
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, targetSlotPosition);
                    }
                }
            }
        }
        else
        {
            // Any other type goes to its fixed slot from GameSettings. The slot can be stacked
            // into when the whole quantity fits, or taken when empty.
            int targetSlotPosition = GameSettings.instance.GetPlayerInventorySlotPositionFromItemType(itemStats.itemType);
            var nextItemData = inventoryList.FirstOrNull(x => x.slotPosition == targetSlotPosition);

            if (nextItemData != null)
            {
                if (nextItemData.itemStats.IsEqualTo(itemStats) && nextItemData.CanStackInInventory() && nextItemData.quantity + quantity <= nextItemData.GetStackLimit())
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, nextItemData.slotPosition);
                }
            }
            else
            {
                if (itemStats.HasSkillRequirement() && itemStats.HasSkillRequirementToUse())
                {
                    if (IsSkillUnlocked(itemStats.requiredSkill))
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, targetSlotPosition);
                    }
                }
                else
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Inventory, targetSlotPosition);
                }
            }
        }

        // Status false tells GetNextAvailableItemLocation to try the trunk and then storage.
        return new ItemLocationAndSlotPosition(false);
    }

    /// <summary>
    /// Falls back to storage whenever the trunk has no room.
    /// </summary>
    ItemLocationAndSlotPosition GetNextAvailableItemLocationInPlayerTrunkOrStorage(ItemStats itemStats, int quantity)
    {       
        var trunk = GetNextAvailableItemLocationInPlayerTrunk(itemStats, quantity);
        if (!trunk.status)
        {
            trunk = GetNextAvailableItemLocationInPlayerStorage(itemStats, quantity);
        }

        return trunk;
    }

    ItemLocationAndSlotPosition GetNextAvailableItemLocationInPlayerTrunk(ItemStats itemStats, int quantity)
    {
        // Guns and sidearms never stack in the trunk. A new slot is offered only while fewer
        // weapons than TrunkWeaponItemsMaxSlots are stored there.
        if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.Sidearm)
        {
            var trunkWeaponItems = GetItems(PlayerInventoryItemLocation.Trunk).Where(x => x.itemStats.itemType == ItemType.Gun || x.itemStats.itemType == ItemType.Sidearm).ToList();
            if (trunkWeaponItems.Count < GameSettings.instance.TrunkWeaponItemsMaxSlots)
            {
                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, GetNextEmptySlotPositionForTrunkOrStorage(itemStats, PlayerInventoryItemLocation.Trunk));
            }
        }
        else if (itemStats.itemType == ItemType.BossTrap)
        {
            var trunkWeaponItems = GetItems(PlayerInventoryItemLocation.Trunk).Where(x => x.itemStats.itemType == ItemType.BossTrap).ToList();
            foreach (ItemData itemData in trunkWeaponItems)
            {
                // Traps, ammo and misc items first try an equal stack that can take the whole
                // quantity, then a new slot in their range while the count is below capacity.
                if (itemData.itemStats.IsEqualTo(itemStats) && itemData.CanStackInInventory() && itemData.quantity + quantity <= itemData.GetStackLimit())
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, itemData.slotPosition);
                }
            }

            if (trunkWeaponItems.Count < GameSettings.instance.TrunkTrapItemsMaxSlots)
            {
                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, GetNextEmptySlotPositionForTrunkOrStorage(itemStats, PlayerInventoryItemLocation.Trunk));
            }
        }
        else
        {
            // Returning false here sends medkits and stimpacks to storage, which matches the 0
            // slot GetNextEmptySlotPositionForTrunkOrStorage gives them for the trunk.
            if (itemStats.itemType == ItemType.Medkit || itemStats.itemType == ItemType.Stimpack)
            {
                // Medkits and stimpacks are not placed in the trunk
                return new ItemLocationAndSlotPosition(false);
            }
            else if (itemStats.IsBulletItemType() || itemStats.IsAttachmentItemType()) // Handle Ammo type Items
            {
                var trunkAmmoItems = GetItems(PlayerInventoryItemLocation.Trunk).Where(x => x.itemStats.IsAttachmentItemType() || x.itemStats.IsBulletItemType()).ToList();
                foreach (ItemData itemData in trunkAmmoItems)
                {
                    if (itemData.itemStats.IsEqualTo(itemStats) && itemData.CanStackInInventory() && itemData.quantity + quantity <= itemData.GetStackLimit())
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, itemData.slotPosition);
                    }
                }

                if (trunkAmmoItems.Count < GameSettings.instance.TrunkAmmoAndAttachmentItemsMaxSlots)
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, GetNextEmptySlotPositionForTrunkOrStorage(itemStats, PlayerInventoryItemLocation.Trunk));
                }
            }
            else // Handle misc items
            {
                var trunkMiscItems = GetItems(PlayerInventoryItemLocation.Trunk).Where(x => !x.itemStats.IsAttachmentItemType() && !x.itemStats.IsBulletItemType() && x.itemStats.itemType != ItemType.Gun && x.itemStats.itemType != ItemType.Sidearm
                                                                                            && x.itemStats.itemType != ItemType.BossTrap && x.itemStats.itemType != ItemType.Medkit && x.itemStats.itemType != ItemType.Stimpack).ToList();
                foreach (ItemData itemData in trunkMiscItems)
                {
                    if (itemData.itemStats.IsEqualTo(itemStats) && itemData.CanStackInInventory() && itemData.quantity + quantity <= itemData.GetStackLimit())
                    {
                        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, itemData.slotPosition);
                    }
                }

                if (trunkMiscItems.Count < GameSettings.instance.TrunkMiscItemsMaxSlots)
                {
                    return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Trunk, GetNextEmptySlotPositionForTrunkOrStorage(itemStats, PlayerInventoryItemLocation.Trunk));
                }
            }
        }

        return new ItemLocationAndSlotPosition(false);
    }

    /// <summary>
    /// Stacks into an equal storage entry when the whole quantity fits, otherwise takes the next
    /// free slot in the item's group. It always reports success, with slot 0 when the group is
    /// full.
    /// </summary>
    ItemLocationAndSlotPosition GetNextAvailableItemLocationInPlayerStorage(ItemStats itemStats, int quantity)
    {
        var inStorageItems = GetItems(PlayerInventoryItemLocation.Storage);
        foreach (ItemData itemData in inStorageItems)
        {
            if (itemData.itemStats.IsEqualTo(itemStats) && itemData.CanStackInInventory() && itemData.quantity + quantity <= itemData.GetStackLimit())
            {
                return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Storage, itemData.slotPosition);
            }
        }

        return new ItemLocationAndSlotPosition(true, PlayerInventoryItemLocation.Storage, GetNextEmptySlotPositionForTrunkOrStorage(itemStats, PlayerInventoryItemLocation.Storage));
    }

    /// <summary>
    /// Grants at most one level per call and returns true so AddExperience loops again. For
    /// example, with thresholds of 100 for level 2 and 250 for level 3, 300 experience at level 1
    /// takes two calls to reach level 3.
    /// </summary>
    bool CheckExperience()
    {
        if (this.level != RpgDataConfigs.so.maxPlayerLevel)
        {
            if(this.experience >=  RpgDataConfigs.so.GetExperienceNeededForLevel(this.level + 1))
            {
                this.level++;

                if (this.level >= RpgDataConfigs.so.maxPlayerLevel)
                {
                    // On reaching max level, experience is set to exactly that level's threshold
                    // and any surplus is discarded.
                    this.experience = RpgDataConfigs.so.GetExperienceNeededForLevel(this.level);
                }

                // Skill points are added once per level gained, so the three-level jump in the
                // example above gives three awards.
                this.skillPoints += RpgDataConfigs.so.skillPointsPerLevel;
                
                onPlayerLeveledUp.Invoke();
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// At level 0 the raw total is returned. Otherwise the threshold of the current level is
    /// subtracted, so level 2 with a threshold of 100 and 160 experience gives 60.
    /// </summary>
    public int TotalExperienceInCurrentLevel()
    {
        if (this.level == 0)
        {
            return this.experience;
        }
        else
        {
            return this.experience - RpgDataConfigs.so.GetExperienceNeededForLevel(this.level);
        }
    }

    /// <summary>
    /// Each call appends a new entry. IsSkillUnlocked only asks whether any entry matches, and the
    /// event fires on every call.
    /// </summary>
    public void UnlockSkill(SkillUpgradeStats skillUpgradeStats, bool hasCost = true)
    {
        if(hasCost)
        {
            this.skillPoints -= skillUpgradeStats.pointsRequired;
        }
        
        SkillUpgradeData skillUpgradeData = new SkillUpgradeData();
        skillUpgradeData.skillUpgradeStats = skillUpgradeStats;
        skills.Add(skillUpgradeData);

        onPlayerSkillUnlocked.Invoke();
    }

    /// <summary>
    /// Charges gold, refunds the skill's points, and removes every entry with the skill's id. Then
    /// each equipped item whose use-requirement is no longer met is placed again through
    /// GetNextAvailableItemLocation. The event fires only after these items have been moved.
    /// </summary>
    public void UnlearnSkill(SkillUpgradeStats skillUpgradeStats, int cost)
    {
        AddGold(-cost);

        numSkillPointsRedistributed++;
        skillPoints += skillUpgradeStats.pointsRequired;
        skills.RemoveAll(x => x.skillUpgradeStats.id == skillUpgradeStats.id);

        // Move inventory items that can no longer be used after unlearning the skill

        foreach (ItemData itemData in GetItems(PlayerInventoryItemLocation.Inventory))
        {            
            // GetItems returns a snapshot for Inventory, so changing locations while iterating
            // does not disturb the loop.
            if (itemData.itemStats.HasSkillRequirement() && itemData.itemStats.HasSkillRequirementToUse() && !IsSkillUnlocked(itemData.itemStats.requiredSkill))
            {
                var newItemLocation = GetNextAvailableItemLocation(itemData.itemStats, itemData.quantity);
                itemData.itemLocation = newItemLocation.itemLocation;
                itemData.slotPosition = newItemLocation.slotPosition;
            }
        }
        
        onPlayerUnlearntSkill.Invoke();
    }

    public bool IsSkillUnlocked(SkillUpgradeStats skillUpgradeStats)
    {
        // Entries whose stats could not be resolved are ignored rather than counting as a match.
        return skills.Exists(x => x.skillUpgradeStats != null && x.skillUpgradeStats.IsEqualTo(skillUpgradeStats));
    }
}
