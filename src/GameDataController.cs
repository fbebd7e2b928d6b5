/*
 * Owns the save data for the game in progress, plus the save slot it belongs to. It writes that
 * data to and reads it from numbered slot files under Unity's persistent data path. Gameplay code
 * calls its wrappers, which change gameData and then try to save. SaveGame writes to disk only
 * when a slot is active, no mission is running, and either the save is forced or no tutorial,
 * dialogue or cutscene is in progress. CreateGame or LoadGame must set the slot and register the
 * data callbacks before the wrappers can persist anything. ExitCurrentGameSlot clears the slot and
 * the data again.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public class GameDataController : Singleton<GameDataController>
{
    /// <summary>
    /// Slot files are numbered 0 to SAVE_SLOT_COUNT - 1. Every slot scan below loops over that
    /// range, so changing this value changes which files count as saves.
    /// </summary>
    public static readonly int SAVE_SLOT_COUNT = 5;

    private readonly string specialNumber = "SAVE_KEY_PLACEHOLDER"; // Used to to encrypt and decrypt save files

    /// <summary>
    /// Seconds of game time between automatic save attempts made from Update.
    /// </summary>
    public readonly float autoSaveDuration = 30f;

    public delegate void OnSoldClueToShadyDealerEvent();
    /// <summary>
    /// Set to an empty delegate in the constructor, so Invoke in SellJournalItemData has a target
    /// even when nothing has subscribed.
    /// </summary>
    public OnSoldClueToShadyDealerEvent OnSoldClueToShadyDealer;

    /// <summary>
    /// Unscaled seconds played since the last successful save. This value is static and shared. It
    /// is added into playerData.totalPlayTime and reset only when a save actually writes, so time
    /// from skipped saves carries over to the next one.
    /// </summary>
    public static float currentPlayTimeThisSession;

    /// <summary>
    /// Compared against Time.time. Its starting value of 0 makes the first in-game Update attempt a
    /// save at once, after which it moves 30 seconds ahead.
    /// </summary>
    public static float autoSaveTimer;

    public GameData gameData;

    /// <summary>
    /// -1 means no game is open. IsWithinGame relies on this, and so does every save path.
    /// </summary>
    private int currentSaveSlot = -1;

    /// <summary>
    /// Set by Unity's quit message. Once it is true, UnregisterAllDataCallbacks does nothing, so no
    /// singletons are looked up during shutdown.
    /// </summary>
    private bool applicationIsQuitting = false;

    public GameDataController()
	{
        // Starts with a no-op handler so invoking the event never needs a null check.
        OnSoldClueToShadyDealer = delegate () { };

        // Gives the controller a non-null gameData before any game is created or loaded.
        // IsWithinGame still reports false until a slot is set.
        gameData = new GameData();
    }

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }

    void Update()
    {
        // Play time is counted only while a slot is open. Unscaled time keeps pausing or slow
        // motion from changing the recorded play time.
        if (IsWithinGame())
        {
            currentPlayTimeThisSession += Time.unscaledDeltaTime;
            // The timer is reset before SaveGame runs and whether or not the save writes. A save
            // blocked by a dialogue is therefore retried only after another autoSaveDuration has
            // passed.
            if (autoSaveTimer < Time.time)
            {
                autoSaveTimer = Time.time + autoSaveDuration;
                SaveGame();
            }
        }
    }

    public void RegisterAllDataCallbacks()
    {
        // Clears all static data events first. Calling this after both create and load cannot then
        // leave handlers from an earlier game attached twice.
        UnregisterAllDataCallbacks();
        Singleton<BlackMarketController>.instance.RegisterDataCallbacks();
        Singleton<MainMenuController>.instance.skillUpgradeTable.RegisterDataCallbacks();
        Singleton<BarController>.instance.RegisterDataCallbacks();
        Singleton<MainMenuController>.instance.popupController.RegisterDataCallbacks();
        Singleton<TutorialPromptController>.instance.RegisterDataCallbacks();
        Singleton<PlayerStats>.instance.RegisterCallbacksInMenu();
        Singleton<SafeHouseController>.instance.RegisterDataCallbacks();
        Singleton<OverworldInventoryController>.instance.RegisterDataCallbacks();
    }

    /// <summary>
    /// Replaces each static event on PlayerData, QuestData and PlayerStats with an empty handler.
    /// This drops every subscriber while keeping the events safe to invoke.
    /// </summary>
    void UnregisterAllDataCallbacks()
    {
        if(!applicationIsQuitting)
        {
            PlayerData.onPlayerGoldChanged = delegate (int a) { };
            PlayerData.onPlayerItemsChanged = delegate (List<ItemData> a, bool b, bool c) { };
            PlayerData.onPlayerExperienceChanged = delegate () { };
            PlayerData.onPlayerLeveledUp = delegate () { };
            PlayerData.onPlayerSkillUnlocked = delegate () { };
            PlayerData.onPlayerUnlearntSkill = delegate () { };
            PlayerData.onGotFakeItem = delegate (FakeItemType a) { };
            PlayerData.onPlayerUnlearntSkill = delegate () { };
            QuestData.onQuestBegin = delegate (QuestStats a) { };
            QuestData.onQuestCompleted = delegate (QuestStats a) { };
            PlayerStats.OnUpdatedStats = delegate () { };

            // TutorialPromptController is checked with HasInstance before use, so this never asks
            // for an instance that does not already exist.
            if (Singleton<TutorialPromptController>.HasInstance())
                Singleton<TutorialPromptController>.instance.UnregsiterDataCallbacks();
        }
    }

    public bool IsWithinGame()
    {
        // Both conditions are required. ExitCurrentGameSlot sets gameData to null and the slot to
        // -1, and CreateGame or LoadGame set the slot.
        return gameData != null && currentSaveSlot > -1;
    }

    /// <summary>
    /// The steps run in a fixed order. The data is built, then the slot is set so IsWithinGame
    /// passes, then a forced save writes the new file even though the tutorials are unfinished,
    /// then callbacks are registered, and finally analytics is told.
    /// </summary>
    public void CreateGame(int slotIndex, string nickname, bool isMale, string portraitName, CharacterCreationClassStats classStats, bool skippedTutorials = false)
    {
        GameData newData = new GameData();
        gameData = newData;
        CreatePlayerData(newData, nickname, isMale, portraitName, classStats, skippedTutorials);
        CreateQuestData(newData);
        currentSaveSlot = slotIndex;
        SaveGame(slotIndex, true);
        RegisterAllDataCallbacks();
        AnalyticsController.StartedNewGame(nickname, isMale, portraitName, classStats);
    }

    /// <summary>
    /// Fills the player record for a new character. The starting level comes from the chosen
    /// starting skills, and experience is set to exactly what that level needs, so the player
    /// begins at zero progress into the level.
    /// </summary>
    void CreatePlayerData(GameData newData, string nickname, bool isMale, string portraitName, CharacterCreationClassStats classStats, bool skippedTutorials)
	{
        newData.playerData.totalPlayTime = 1f;
        newData.playerData.nickname = nickname;
        newData.playerData.isMale = isMale;
        // Calculated before experience because the experience line reads it back.
        newData.playerData.level = GetLevelFromStartingSkills(classStats);
        newData.playerData.gold = RpgDataConfigs.so.startingGold;
        newData.playerData.experience = RpgDataConfigs.so.GetExperienceNeededForLevel(newData.playerData.level);
        newData.playerData.skillPoints = RpgDataConfigs.so.startingSkillPoints;
        newData.playerData.CreatePlayer(portraitName, classStats, skippedTutorials); // Should be last so we dont get the onPlayerUnlearntSkill event
        newData.craftingData.CreateStartingRecipes(classStats);
    }

    /// <summary>
    /// Integer division rounds down. For example, starting skills costing 7 points with 3
    /// skillPointsPerLevel give 1 + 7 / 3 = 3. With no starting skills the result is level 1.
    /// </summary>
    public int GetLevelFromStartingSkills(CharacterCreationClassStats classStats)
    {
        int totalSkillPoints = classStats.startingSkills.Sum(x => x.pointsRequired);
        return 1 + (totalSkillPoints / RpgDataConfigs.so.skillPointsPerLevel);
    }

    /// <summary>
    /// A new game starts with every listed bar NPC present. SetNpcCurrentlyInBar changes these
    /// flags later.
    /// </summary>
    void CreateQuestData(GameData newData)
    {
        newData.questData.isBartenderInBar = true;
        newData.questData.isResearcherInBar = true;
        newData.questData.isShadyDealerInBar = true;
        newData.questData.isHunterInBar = true;
        newData.questData.isBouncerInBar = true;
        newData.questData.isGamblingHunterInBar = true;
    }

    /// <summary>
    /// If the slot file does not exist, LoadGameData leaves gameData as it was, while the slot
    /// index is still set. Item positions are checked only after the data has been read.
    /// </summary>
    public void LoadGame(int slotIndex)
    {
        LoadGameData(slotIndex);
        CheckItemsAreInCorrectLocationsAndPositions();
        currentSaveSlot = slotIndex;
        RegisterAllDataCallbacks();
    }

    /// <summary>
    /// Looks for any item with location Any or a negative slot, or for any two distinct items
    /// sharing the same location and slot. For example, two items both in Inventory slot 3 count. A
    /// single hit is enough to run the playerData clean-up once. The inner break leaves only the
    /// inner loop, but needsClean stays true.
    /// </summary>
    void CheckItemsAreInCorrectLocationsAndPositions()
    {
        bool needsClean = false;
        foreach (ItemData itemData in gameData.playerData.items)
        {
            if (itemData.itemLocation == PlayerInventoryItemLocation.Any || itemData.slotPosition < 0)
            {
                needsClean = true;
                break;
            }
            foreach (ItemData itemData2 in gameData.playerData.items)
            {
                // Compares references so an item is not counted as clashing with itself. Two
                // separate items with the same location and slot still count.
                if (itemData == itemData2)
                    continue;
                if (itemData.itemLocation == itemData2.itemLocation && itemData.slotPosition == itemData2.slotPosition)
                {
                    needsClean = true;
                    break;
                }
            }
        }

        if (needsClean)
            gameData.playerData.CleanItemsSoTheyAreInCorrectLocationsAndPositions();
    }

    /// <summary>
    /// Adds the session time and resets it before calling SaveGame. The forced call still returns
    /// without writing when no slot is open or a mission is running, and in that case the added
    /// time stays only in memory.
    /// </summary>
    public void ForceSaveGame()
    {
        gameData.playerData.totalPlayTime += currentPlayTimeThisSession;
        currentPlayTimeThisSession = 0f;
        SaveGame(currentSaveSlot, true);
    }

    /// <summary>
    /// Two checks apply even to forced saves: an open slot and not being in a mission. Without
    /// forceSave, the tutorials must also be complete, and no dialogue, quest reward screen or
    /// cutscene may be showing. When a controller does not exist, it counts as not showing
    /// anything.
    /// </summary>
    public void SaveGame(int slotIndex, bool forceSave = false)
    {
        if (!IsWithinGame())
            return;

        if (MainMenuController.IsInMission())
            return;

        bool didSave = false;
        if(forceSave)
        {
            didSave = true;
        }
        else if(Singleton<GameDataController>.instance.HasCompletedTutorials())
        {
            if(!Singleton<DialogueController>.HasInstance() || (Singleton<DialogueController>.HasInstance() && !Singleton<DialogueController>.instance.IsShowingDialogue() && !DialogueController.IsShowingQuestRewards()))
            {
                if(!Singleton<CutsceneController>.HasInstance() || (Singleton<CutsceneController>.HasInstance() && !Singleton<CutsceneController>.instance.IsShowingCutscene()))
                {
                    didSave = true;
                }
            }
        }

        if (didSave)
        {
            // Session time is added only when the file is really written, so no stretch of play is
            // counted twice.
            gameData.playerData.totalPlayTime += currentPlayTimeThisSession;
            currentPlayTimeThisSession = 0f;
            SaveGameData(slotIndex);
        }
    }

    /// <summary>
    /// Saves to the active slot without forcing. Every gameplay wrapper below uses this overload.
    /// </summary>
    public void SaveGame()
    {
        SaveGame(currentSaveSlot);
    }

    /// <summary>
    /// Reads the slot file, then restores the fields that were stored as ids and strings. Without
    /// those two Load calls, scriptable object references would be missing after a load.
    /// </summary>
    void LoadGameData(int slotIndex)
    {
        if (File.Exists(Application.persistentDataPath + "/gameData" + slotIndex + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/gameData" + slotIndex + ".dat", FileMode.Open);
            gameData = GetGameDataFromFile(bf, file);
            
            gameData.LoadAllScriptableObjectIds();
            gameData.LoadAllObjectsFromStrings();

            // The stream is closed only after the data has been read. An exception thrown during
            // deserialization skips this Close.
            file.Close();
        }
    }

    /// <summary>
    /// Returns true as soon as any of the slot files exists.
    /// </summary>
    public bool HasSavedGame()
    {
        for (int i = 0; i < SAVE_SLOT_COUNT; i++)
        {
            if (File.Exists(Application.persistentDataPath + "/gameData" + i + ".dat"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts every existing slot file. With files in slots 0 and 3 the count is 2 and the result
    /// is true.
    /// </summary>
    public bool HasMutlipleSavedGames()
	{
        int count = 0;

        for (int i = 0; i < SAVE_SLOT_COUNT; i++)
        {
            if (File.Exists(Application.persistentDataPath + "/gameData" + i + ".dat"))
            {
                count++;
            }
        }

        return count > 1;
    }

    /// <summary>
    /// Returns the lowest slot index without a file. When all SAVE_SLOT_COUNT slots are taken it
    /// returns 0, which is also what an empty slot 0 returns.
    /// </summary>
    public int GetNextEmptySaveSlot()
	{
        for (int i = 0; i < SAVE_SLOT_COUNT; i++)
        {
            if (!File.Exists(Application.persistentDataPath + "/gameData" + i + ".dat"))
            {
                return i;
            }
        }

        return 0;
	}

    /// <summary>
    /// Reads a slot without the two Load calls that LoadGameData makes. Besides being returned, the
    /// result is stored in the gameData field. A missing file returns null and leaves the field
    /// unchanged.
    /// </summary>
    public GameData GetGameData(int slotIndex)
    {
        if (File.Exists(Application.persistentDataPath + "/gameData" + slotIndex + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/gameData" + slotIndex + ".dat", FileMode.Open);
            gameData = GetGameDataFromFile(bf, file);

            file.Close();

            return gameData;
        }

        return null;
    }

    /// <summary>
    /// Deleting a slot that has no file does nothing.
    /// </summary>
    public void DeleteSaveFile(int slotIndex)
    {
        if (File.Exists(Application.persistentDataPath + "/gameData" + slotIndex + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/gameData" + slotIndex + ".dat");
        }
    }

    /// <summary>
    /// Saves the open game without forcing, then closes it. Coming back from a mission skips the
    /// save, although SaveGame would return early during a mission anyway. After this, IsWithinGame
    /// is false until the next create or load.
    /// </summary>
    public void ExitCurrentGameSlot(bool quittingFromMission = false)
    {
        if (!quittingFromMission)
            SaveGame();

        gameData = null;
        currentSaveSlot = -1;
    }

    /// <summary>
    /// File.Create truncates any existing file for the slot. The data is turned into JSON with
    /// JsonUtility, encrypted with specialNumber, and written by BinaryFormatter as one string.
    /// </summary>
    void SaveGameData(int slotIndex)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/gameData" + slotIndex + ".dat");
        
        // Must come before ToJson so the stored ids match the current references.
        // LoadAllScriptableObjectIds undoes this step on load.
        gameData.SaveAllScriptableObjectIds();

        string jsonString = JsonUtility.ToJson(gameData);
        jsonString = MyExtensions.Encrypt(jsonString, specialNumber);

        bf.Serialize(file, jsonString);

        file.Close();
    }

    /// <summary>
    /// The local gameData hides the field, so this method never changes the controller's state. It
    /// only returns the result.
    /// </summary>
    GameData GetGameDataFromFile(BinaryFormatter bf, FileStream file)
    {
        // Limits deserialization to the string type through the nested binder.
        bf.Binder = new SaveFileStringBinder();
        string jsonString = (string)bf.Deserialize(file);
        // A string that already contains "playerData" is treated as plain JSON. Any other string
        // is decrypted first, so both plain and encrypted files load through this path.
        if (!jsonString.Contains("playerData"))
        {
            jsonString = MyExtensions.Decrypt(jsonString, specialNumber);
        }

        GameData tempData = JsonUtility.FromJson<GameData>(jsonString);
        GameData gameData = new GameData();
        gameData = tempData;

        return gameData;
    }

    // Save files only ever hold a single string, so no other type may be resolved while reading them
    class SaveFileStringBinder : SerializationBinder
    {
        /// <summary>
        /// Any type name other than System.String causes a SerializationException, which ends the
        /// load.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(string).FullName)
                return typeof(string);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Matches the portrait by sprite name against the dark-skinned list in GameSettings. Two
    /// sprites that share a name count as a match.
    /// </summary>
    public bool IsPlayerDarkSkinned()
    {
        bool isDarkSkinned = Singleton<GameSettings>.instance.DarkSkinnedPortraitSprites.Exists(x => x.name == gameData.playerData.GetPortrait().name);
        return isDarkSkinned;
    }

    /// <summary>
    /// Reputation is the number of completed quests, plus 1 for each of the two job-unlock fake
    /// items. For example, 4 completed quests with both unlocks give 6.
    /// </summary>
    public int GetPlayerReputation()
    {
        int reputation = gameData.questData.GetCompletedQuests().Count + (HasFakeItem(FakeItemType.InfestationJobsUnlock) ? 1 : 0) + (HasFakeItem(FakeItemType.HuntingJobsUnlock) ? 1 : 0);
        return reputation;
    }

    /// <summary>
    /// Each "seen" mark is saved at once, subject to the usual SaveGame conditions.
    /// </summary>
    public void DidSeeStoreItem(ItemStats itemStats)
    {
        gameData.shopData.DidSeeItem(itemStats);
        SaveGame();
    }

    public bool HasSeenStoreItem(ItemStats itemStats)
    {
        return gameData.shopData.HasSeenItem(itemStats);
    }

    /// <summary>
    /// The price is taken off by adding its negative. A recipe that produces a fake item grants
    /// that item straight away through BoughtItem with false, and the quest check runs before the
    /// save.
    /// </summary>
    public void BoughtCraftingRecipe(CraftingRecipeStats craftingRecipeStats)
    {
        gameData.craftingData.BoughtCraftingRecipe(craftingRecipeStats);
        gameData.playerData.AddGold(-craftingRecipeStats.price);
        if(craftingRecipeStats.itemProduced.itemType == ItemType.FakeItem)
        {
            StoreItemData storeItemData = new StoreItemData();
            storeItemData.itemStats = craftingRecipeStats.itemProduced;
            gameData.playerData.BoughtItem(storeItemData, false);
        }

        CheckQuestStatus();
        SaveGame();
    }

    /// <summary>
    /// Items that track quantity and have none left are marked with -5, then removed in one pass.
    /// Removing inside the foreach would change the list while it is being enumerated. Every item
    /// whose quantity is -5 is dropped.
    /// </summary>
    public void CleanUpPlayersInventoryFromEmptyItems()
    {
        foreach (ItemData itemData in gameData.playerData.items)
        {
            if (itemData.itemStats.HasQuantity() && itemData.quantity <= 0)
                itemData.quantity = -5;
        }
        gameData.playerData.items.RemoveAll(x => x.quantity == -5);
        SaveGame();
    }

    /// <summary>
    /// Copies quantity, slot and location from the live inventory back to the saved items in
    /// Inventory or Trunk. Items stored elsewhere are left alone, and so are medkits and stimpacks,
    /// whatever their location. A saved item in those two locations with no live counterpart is
    /// removed.
    /// </summary>
    public void UpdateItemsBasedOnLevelUsage(List<InventoryItem> inventoryItems)
    {
        foreach (ItemData itemData in gameData.playerData.items)
        {
            if (itemData.itemLocation == PlayerInventoryItemLocation.Inventory || itemData.itemLocation == PlayerInventoryItemLocation.Trunk)
            {
                if (itemData.itemStats.itemType == ItemType.Medkit || itemData.itemStats.itemType == ItemType.Stimpack)
                    continue;

                if (inventoryItems.Exists(x => x.itemDataUid == itemData.uid))
                {
                    InventoryItem inventoryItem = inventoryItems.First(x => x.itemDataUid == itemData.uid);
                    // Ammo still loaded in guns is added back to its bullet item. For example, 20
                    // loose rounds plus a gun whose clip holds 12 rounds of this item give a
                    // quantity of 32.
                    if (itemData.itemStats.IsBulletItemType())
                    {
                        int gunAmmo = 0;
                        foreach (KeyValuePair<InventoryItem, GunItemRuntimeStats> entry in GunItem.runtimeStats)
                        {
                            GunItemRuntimeStats gunItemRuntimeStats = entry.Value;
                            if (gunItemRuntimeStats != null && gunItemRuntimeStats.bulletInventoryItem != null && gunItemRuntimeStats.bulletInventoryItem.itemDataUid == itemData.uid)
                                gunAmmo += gunItemRuntimeStats.clipAmmo;
                        }
                        itemData.quantity = inventoryItem.quantity + gunAmmo;
                        itemData.slotPosition = inventoryItem.slotPosition;
                        itemData.itemLocation = inventoryItem.itemLocation;
                    }
                    else
                    {
                        itemData.quantity = inventoryItem.quantity;
                        itemData.slotPosition = inventoryItem.slotPosition;
                        itemData.itemLocation = inventoryItem.itemLocation;
                    }

                    // A quantity-tracked item that was used up gets the -5 marker so the RemoveAll
                    // below drops it.
                    if (itemData.itemStats.HasQuantity() && itemData.quantity <= 0)
                        itemData.quantity = -5;
                }
                else
                    itemData.quantity = -5;
            }
        }
        gameData.playerData.items.RemoveAll(x => x.quantity == -5);
        SaveGame();
    }

    /// <summary>
    /// The quest check runs before the save, so objectives met by crafting can raise popups or
    /// auto-complete quests in the same call.
    /// </summary>
    public void CraftedItem(CraftingRecipeStats craftingRecipe)
    {
        gameData.playerData.CraftedItem(craftingRecipe);
        CheckQuestStatus();
        SaveGame();
    }

    public void UpdateCraftingRecipeProgress(CraftingRecipeStats recipe, CraftingRecipeItemSlot craftingRecipeItemSlot, ItemData itemData, JournalItemData journalItemData)
    {
        gameData.craftingData.UpdateCraftingRecipeProgress(recipe, craftingRecipeItemSlot, itemData, journalItemData);
        SaveGame();
    }

    /// <summary>
    /// Analytics records the purchase before it is applied, and the quest check runs before the
    /// save.
    /// </summary>
    public void BoughtItem(StoreItemData storeItemData)
    {
        AnalyticsController.BoughtItem(storeItemData);
        gameData.playerData.BoughtItem(storeItemData);
        CheckQuestStatus();
        SaveGame();
    }

    /// <summary>
    /// The result from playerData is returned after the save attempt, whether or not the sale
    /// succeeded.
    /// </summary>
    public bool SoldItem(StoreItemData storeItemData, bool soldAll = false)
    {
        bool success = gameData.playerData.SoldItem(storeItemData, soldAll);
        SaveGame();

        return success;
    }

    /// <summary>
    /// May return whatever playerData returns when it finds nothing to remove. The save is
    /// attempted either way.
    /// </summary>
    public ItemStats RemoveRandomUnimportantItemFromPlayer()
    {
        ItemStats removedItem = gameData.playerData.RemoveRandomUnimportantItem();
        SaveGame();
        return removedItem;
    }

    public void AddJournalItemsToPlayer(List<JournalItem> journalItems)
	{
        gameData.playerData.AddJournalItems(journalItems);
        SaveGame();
    }

    public void AddGoldToPlayer(int amount)
    {
        gameData.playerData.AddGold(amount);
        SaveGame();
    }

    public void AddExperienceToPlayer(int experience)
    {
        gameData.playerData.AddExperience(experience);
        SaveGame();
    }

    public void RemoveExperienceFromPlayer(int experience)
	{
        gameData.playerData.RemoveExperience(experience);
        SaveGame();
    }

    /// <summary>
    /// Like the other one-line wrappers here, this changes playerData and then asks for an unforced
    /// save, which may write nothing during a mission or dialogue.
    /// </summary>
    public void UnlockSkill(SkillUpgradeStats skillUpgradeStats)
    {
        gameData.playerData.UnlockSkill(skillUpgradeStats);
        SaveGame();
    }

    public void UnlearnSkill(SkillUpgradeStats skillUpgradeStats, int cost)
    {
        gameData.playerData.UnlearnSkill(skillUpgradeStats, cost);
        SaveGame();
    }

    public void RemoveItemData(ItemData itemData, int quantity = 0)
    {
        gameData.playerData.RemoveItemData(itemData, quantity);
        SaveGame();
    }

    public void UpdateItemData(ItemData itemData)
    {
        gameData.playerData.UpdateItemData(itemData);
        SaveGame();
    }

    /// <summary>
    /// Listeners of OnSoldClueToShadyDealer run only after the sale, the save attempt and the
    /// dialogue flag change.
    /// </summary>
    public void SellJournalItemData(JournalItemData journalItemData, bool recycleItem = false)
    {
        gameData.playerData.SellJournalItemData(journalItemData, recycleItem);
        SaveGame();

        // Hard set hack out of urgency
        Singleton<GameDataController>.instance.gameData.dialogueData.hasSoldCluesToRedback = true;
        OnSoldClueToShadyDealer.Invoke();
    }

    public void RemoveJournalItemData(JournalItemData journalItemData, int quantity = 0)
    {
        gameData.playerData.RemoveJournalItemData(journalItemData, quantity);
        SaveGame();
    }

    public void UpdateJournalItemData(JournalItemData journalItemData)
    {
        gameData.playerData.UpdateJournalItemData(journalItemData);
        SaveGame();
    }

    /// <summary>
    /// Quest state changes go through questData and then an unforced save.
    /// </summary>
    public void BeginQuest(QuestStats questStats)
    {
        gameData.questData.BeginQuest(questStats);
        SaveGame();
    }

    public void CompleteQuest(QuestStats questStats)
    {
        gameData.questData.CompleteQuest(questStats);
        SaveGame();
    }

    /// <summary>
    /// Finds the quest's progress entry with First, which throws if the quest was never added to
    /// questData. Rewards are granted only while hasGivenQuestRewards is unset. The return is true
    /// only when something was actually given. A repeat call, or a reward with 0 gold, 0 experience
    /// and no items, returns false.
    /// </summary>
    public bool GivePlayerQuestRewards(QuestStats questStats)
    {
        bool hasRewards = false;
        QuestItemData questItemData = gameData.questData.quests.First(x => x.questStats == questStats);
        if (!questItemData.hasGivenQuestRewards)
        {
            gameData.playerData.AddGold(questStats.questReward.gold);
            gameData.playerData.AddExperience(questStats.questReward.experience);
            foreach (ItemStats itemStat in questStats.questReward.items)
            {
                StoreItemData storeItemData = new StoreItemData();
                storeItemData.itemStats = itemStat;
                // Reward items go to Storage for free at required level 1, added through the
                // normal purchase path.
                storeItemData.itemLocation = PlayerInventoryItemLocation.Storage;
                storeItemData.quantity = 1;
                storeItemData.cost = 0;
                storeItemData.requiredLevel = 1;
                gameData.playerData.BoughtItem(storeItemData);
            }
            gameData.questData.GivePlayerQuestRewards(questStats);
            SaveGame();
            hasRewards = questStats.questReward.gold > 0 || questStats.questReward.experience > 0 || questStats.questReward.items.Count > 0;
        }

        return hasRewards;
    }

    /// <summary>
    /// Every objective must hold. The first failing one returns false, and a quest with no
    /// objectives returns true. Objective types not listed here never block completion.
    /// </summary>
    public bool IsAbleToCompleteQuest(QuestStats questStats)
    {
        foreach (QuestObjective questObjective in questStats.objectives)
        {
            if (questObjective.questObjectiveType == QuestObjectiveType.FinishCombatTutorial)
            {
                if (!HasFinishedCombatTutorial())
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.ListOfItems)
            {
                foreach (ItemStats itemStat in questObjective.requiredItems)
                {
                    if(itemStat.itemType == ItemType.FakeItem)
                    {
                        // Fake items are never held as inventory items, so they are checked
                        // against the fakeItemTypes list instead.
                        if (!Singleton<GameDataController>.instance.gameData.playerData.fakeItemTypes.Exists(x => x == ((FakeItemStats)itemStat).fakeItemType))
                            return false;
                    }
                    else
                    {
                        if (!Singleton<GameDataController>.instance.gameData.playerData.items.Exists(x => x.itemStats.IsEqualTo(itemStat)))
                            return false;
                    }
                }
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.ListOfClues)
            {
                foreach (ClueStats clueStat in questObjective.requiredClues)
                {
                    if (!Singleton<GameDataController>.instance.gameData.playerData.journalItems.Exists(x => x.clueStats.IsEqualTo(clueStat)))
                        return false;
                }
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.Number)
            {
                if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count(x => x.clueStats.ClueType == questObjective.requiredClueType) < questObjective.requiredAmount)
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.ClueFamilyType)
            {
                // Counts clues of the required family, or any EVP evidence, and each one must come
                // from the required mission type. For example, 2 matching clues plus 1 EVP
                // evidence from that mission meet a required amount of 3.
                if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count(x => ((x.clueStats.ClueType == ClueType.Clue && x.clueStats.FamilyType == questObjective.requiredClueFamilyType) || (x.clueStats.ClueType == ClueType.Evidence && x.clueStats.IsEvpEvidence)) && x.missionTypeClueIsFrom == questObjective.requiredMissionType) < questObjective.requiredAmount)
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.EvidenceFamilyType)
            {
                if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count(x => x.clueStats.ClueType == ClueType.Evidence && x.clueStats.ClueEvidenceType == questObjective.requiredEvidenceType) < questObjective.requiredAmount)
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.GunType)
            {
                if (Singleton<GameDataController>.instance.gameData.playerData.items.Count(x => x.itemStats.itemType == ItemType.Gun && ((GunStats)x.itemStats).gunType == questObjective.requiredGunType) < questObjective.requiredAmount)
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.ItemType)
            {
                if (Singleton<GameDataController>.instance.gameData.playerData.items.Count(x => x.itemStats.itemType == questObjective.requiredItemType) < questObjective.requiredAmount)
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.CluesFromEnemy)
            {
                foreach (ClueStatsFromEnemy clueStatsFromEnemy in questObjective.requiredCluesFromEnemy)
                {
                    // Each clue listed per enemy needs its own count. Having enough of one clue
                    // does not cover another.
                    if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Count(x => x.clueStats.IsEqualTo(clueStatsFromEnemy.clueStats)) < clueStatsFromEnemy.requiredAmount)
                        return false;
                }
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.ClearHuntingHouse)
            {
                if (!HasClearedHuntingHouseOfMinorThreats())
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.FindAllHuntingClues)
            {
                if (!HasFoundAllCluesInHuntingHouse())
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.KillBossForPartsQuest9)
            {
                if (!HasKilledABossForPartsQuest9())
                    return false;
            }
            else if (questObjective.questObjectiveType == QuestObjectiveType.KillBossForEctoplasmQuest10)
            {
                if (!HasKilledABossForEctoplasmQuest10())
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Works in three stages. First, with a GameController present, mission results are turned into
    /// quest flags. Next, a "can complete" popup is shown once per quest. Last, quests marked
    /// autoComplete are completed and their rewards are shown. Each stage uses the flags set by the
    /// stage before it.
    /// </summary>
    public void CheckQuestStatus()
    {
        if (Singleton<GameController>.HasInstance())
        {
            if (Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.findAllCluesQuest7) &&
                GameController.Config.missionType == MissionType.Hunting &&
                GameController.Config.currentJobSelectionMissionType == JobSelectionMissionType.FindAllCluesQuest7)
            {
                // Copies the journal's live items and then drops key items, so keys do not count
                // toward the clue total for quest 7.
                List<JournalItem> journalItemsList = new List<JournalItem>(Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetJournalItems());
                journalItemsList.RemoveAll(x => x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key);
                // The required total is the sum of the minimum clue counts of the three types in
                // this mission. For example, minimums of 2, 1 and 1 need at least 4 non-key
                // journal items.
                bool foundRequiredClues = journalItemsList.Count >= GameController.Config.numEmfClues.min + GameController.Config.numParabolicMicClues.min + GameController.Config.numUvClues.min;
                if(foundRequiredClues)
                {
                    Singleton<GameDataController>.instance.DidFindAllCluesInHuntingHouse();
                }
            }

            if (Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.clearHouseQuest6) &&
                Singleton<HazardController>.instance.HasKilledAllEnemiesInMission() &&
                GameController.Config.missionType == MissionType.Hunting &&
                GameController.Config.currentJobSelectionMissionType == JobSelectionMissionType.ClearHouseQuest6)
            {
                Singleton<GameDataController>.instance.DidClearHuntingHouseOfMinorThreats();
            }

            // A single boss kill marks only one quest. Quest 9 takes priority over quest 10 when
            // both are in progress, and either one counts only in a Hunting mission.
            if(Singleton<GameController>.instance.didKillBoss)
            {
                if (Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.killBossForPartsQuest9))
                {
                    if (GameController.Config.missionType == MissionType.Hunting)
                    {
                        Singleton<GameDataController>.instance.DidKillABossForPartsQuest9();
                    }
                }
                else if (Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.killBossForEctoplasmQuest10))
                {
                    if (GameController.Config.missionType == MissionType.Hunting)
                    {
                        Singleton<GameDataController>.instance.DidKillABossForEctoplasmQuest10();
                    }
                }
            }
        }

        foreach (QuestItemData questItemData in gameData.questData.GetQuestsInProgress())
        {
            if (Singleton<GameDataController>.instance.IsAbleToCompleteQuest(questItemData.questStats) && !questItemData.questStats.dontShowCanCompletePopup && !questItemData.questStats.dontShowQuestPopups && !questItemData.hasShownCanCompletePopup)
            {
                // The flag is set before the popup, so later checks do not show it again. The
                // SaveGame after it writes nothing during a mission, so the flag reaches disk
                // later.
                questItemData.hasShownCanCompletePopup = true;
                // The popup goes to the in-mission UI or the main menu UI, depending on where the
                // player is.
                if (MainMenuController.IsInMission())
                    Singleton<UIController>.instance.popupController.questPopupController.CanCompleteQuest(questItemData.questStats);
                else
                    Singleton<MainMenuController>.instance.popupController.questPopupController.CanCompleteQuest(questItemData.questStats);
                SaveGame();
            }
        }

        // The quest list is fetched again so this loop uses the state after the popup stage.
        foreach (QuestItemData questItemData in gameData.questData.GetQuestsInProgress())
        {
            if (questItemData.questStats.autoComplete && Singleton<GameDataController>.instance.IsAbleToCompleteQuest(questItemData.questStats))
            {
                CompleteQuest(questItemData.questStats);
                if (MainMenuController.IsInMission())
                    Singleton<UIController>.instance.popupController.rewardPopupController.Show(questItemData.questStats.questReward);
                else
                    Singleton<MainMenuController>.instance.popupController.rewardPopupController.Show(questItemData.questStats.questReward);
            }
        }
    }

    public List<QuestItemData> GetQuestsInProgress()
	{
        return gameData.questData.GetQuestsInProgress();
    }

    public List<QuestItemData> GetCompletedQuests()
	{
        return gameData.questData.GetCompletedQuests();
    }

    public void CompletedCombatTutorialChecklist()
    {
        gameData.questData.CompletedCombatTutorialChecklist();
        SaveGame();
    }

    public bool HasCompletedCombatTutorialChecklist()
	{
        return gameData.questData.HasCompletedCombatTutorialChecklist();
    }

    /// <summary>
    /// Unforced saves are blocked until all three tutorial quests are complete.
    /// </summary>
    public bool HasCompletedTutorials()
	{
        return Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.tutorial1Quest)
            && Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.tutorial2Quest) 
            && Singleton<GameDataController>.instance.HasCompletedQuest(QuestConfigs.so.tutorial2aQuest);
    }

    public bool HasCompletedQuest(QuestStats questStats)
	{
        return gameData.questData.IsQuestComplete(questStats);
    }

    public bool IsQuestInProgress(QuestStats questStats)
    {
        return gameData.questData.IsQuestInProgress(questStats);
    }

    public bool HasFinishedCombatTutorial()
	{
        return gameData.questData.HasFinishedCombatTutorial();
    }

    public bool HasKilledABossForPartsQuest9()
    {
        return gameData.questData.HasKilledABossForPartsQuest9();
    }

    public bool HasKilledABossForEctoplasmQuest10()
    {
        return gameData.questData.HasKilledABossForEctoplasmQuest10();
    }

    public bool HasClearedHuntingHouseOfMinorThreats()
	{
        return gameData.questData.HasClearedHuntingHouseOfMinorThreats();
    }

    public bool HasFoundAllCluesInHuntingHouse()
	{
        return gameData.questData.HasFoundAllCluesInHuntingHouse();
    }

    public bool HasBeenKnockedOutByBartender()
	{
        return gameData.questData.HasBeenKnockedOutByBartender();
    }

    public void SetNpcCurrentlyInBar(BarHotspotType barHotspotType, bool state)
    {
        gameData.questData.SetNpcCurrentlyInBar(barHotspotType, state);
        SaveGame();
    }

    public bool IsNpcCurrentlyInBar(BarHotspotType barHotspotType)
    {
        return gameData.questData.IsNpcCurrentlyInBar(barHotspotType);
    }

    public void DidFinishCombatTutorial()
    {
        gameData.questData.DidFinishCombatTutorial();
        SaveGame();
    }

    public void DidKillABossForPartsQuest9()
    {
        gameData.questData.DidKillABossForPartsQuest9();
        SaveGame();
    }

    public void DidKillABossForEctoplasmQuest10()
    {
        gameData.questData.DidKillABossForEctoplasmQuest10();
        SaveGame();
    }

    public void DidClearHuntingHouseOfMinorThreats()
	{
        gameData.questData.DidClearHuntingHouseOfMinorThreats();
        SaveGame();
    }

    public void DidFindAllCluesInHuntingHouse()
    {
        gameData.questData.DidFindAllCluesInHuntingHouse();
        SaveGame();
    }


    /// <summary>
    /// Picks one of two kinds with equal chance. The first is a random clue from a random
    /// ClueFamilyType, chosen uniformly over the enum values. The second is a random unique EMF
    /// ingredient. Either way it is added to storage as a single Scouting clue before the quest
    /// check and the save.
    /// </summary>
    public void GivePlayerRandomClue()
    {
        if(Random.value < 0.5f)
        {
            JournalItemData journalItemData = new JournalItemData();
            ClueFamilyType[] values = (ClueFamilyType[])System.Enum.GetValues(typeof(ClueFamilyType));
            journalItemData.clueStats = ConfigData.clueConfig.GetAllClueStats(values[UnityEngine.Random.Range(0, values.Length)]).RandomElement<ClueStats>();
            // Each Random.value is a separate draw, so the chances are Common 80%, Rare 0.2 × 0.9
            // = 18%, Epic 0.2 × 0.1 × 0.99 = 1.98% and Legendary 0.02%. The same rarity pattern is
            // used in the other clue helpers below.
            journalItemData.clueRarity = Random.value < 0.8f ? ClueRarity.Common : (Random.value < 0.9f ? ClueRarity.Rare : (Random.value < 0.99f ? ClueRarity.Epic : ClueRarity.Legendary));
            journalItemData.missionTypeClueIsFrom = MissionType.Scouting;
            journalItemData.quantity = 1;
            journalItemData.itemLocation = PlayerInventoryItemLocation.Storage;
            gameData.playerData.journalItems.Add(journalItemData);
        }
        else
        {
            JournalItemData journalItemData = new JournalItemData();
            journalItemData.clueStats = ConfigData.clueConfig.GetRandomUniqueIngredient(InvestigationClueType.Emf);
            journalItemData.clueRarity = Random.value < 0.8f ? ClueRarity.Common : (Random.value < 0.9f ? ClueRarity.Rare : (Random.value < 0.99f ? ClueRarity.Epic : ClueRarity.Legendary));
            journalItemData.missionTypeClueIsFrom = MissionType.Scouting;
            journalItemData.quantity = 1;
            journalItemData.itemLocation = PlayerInventoryItemLocation.Storage;
            gameData.playerData.journalItems.Add(journalItemData);
        }

        CheckQuestStatus();
        SaveGame();
    }

    /// <summary>
    /// Builds a new StoreItemData from a random black market entry, so cost and quantity can be
    /// overridden without writing to the config entry. It uses the public BoughtItem, so analytics,
    /// the quest check and the save all run.
    /// </summary>
    public void GivePlayerRandomItem()
    {
        StoreItemData randomStoreItemData = BlackMarketStoreItemConfigs.so.allStoreItems.RandomElement();
        StoreItemData storeItemData = new StoreItemData();
        storeItemData.cost = 0;
        storeItemData.itemLocation = randomStoreItemData.itemLocation;
        storeItemData.itemStats = randomStoreItemData.itemStats;
        storeItemData.lockedByFakeItem = randomStoreItemData.lockedByFakeItem;
        // Bullet items come as 100 rounds and everything else as a single item.
        storeItemData.quantity = randomStoreItemData.itemStats.IsBulletItemType() ? 100 : 1;
        storeItemData.requiredLevel = randomStoreItemData.requiredLevel;
        storeItemData.sellPrice = randomStoreItemData.sellPrice;
        storeItemData.stackLimit = randomStoreItemData.stackLimit;
        Singleton<GameDataController>.instance.BoughtItem(storeItemData);
    }

    /// <summary>
    /// Chooses only quest-item clues. If none exist, the outcome depends on what RandomElement does
    /// with an empty list.
    /// </summary>
    public void GivePlayerRandomClueItem()
    {
        JournalItemData journalItemData = new JournalItemData();
        journalItemData.clueStats = ClueConfigs.so.allClueStats.Where(x => x.ClueType == ClueType.Item && x.ClueItemType == ClueItemType.QuestItem).ToList().RandomElement();
        journalItemData.clueRarity = Random.value < 0.8f ? ClueRarity.Common : (Random.value < 0.9f ? ClueRarity.Rare : (Random.value < 0.99f ? ClueRarity.Epic : ClueRarity.Legendary));
        journalItemData.missionTypeClueIsFrom = MissionType.Scouting;
        journalItemData.quantity = 1;
        journalItemData.itemLocation = PlayerInventoryItemLocation.Storage;
        gameData.playerData.journalItems.Add(journalItemData);
        CheckQuestStatus();
        SaveGame();
    }

    /// <summary>
    /// Targets the first quest in progress. When quests 8 and 9 are both in progress, it targets
    /// quest 9 instead. It grants the required items and clues, or sets the required flags, but
    /// never calls CompleteQuest. Completion is left to the player or to CheckQuestStatus.
    /// </summary>
    public void CompleteCurrentQuest()
    {
        if(GetQuestsInProgress().Count > 0)
        {
            QuestStats questStats = GetQuestsInProgress().First().questStats;
            if(GetQuestsInProgress().Exists(x => x.questStats == QuestConfigs.so.getGrimoireLeshiiQuest8) && GetQuestsInProgress().Exists(x => x.questStats == QuestConfigs.so.killBossForPartsQuest9))
            {
                questStats = GetQuestsInProgress().First(x => x.questStats == QuestConfigs.so.killBossForPartsQuest9).questStats;
            }


            foreach (QuestObjective questObjective in questStats.objectives)
            {
                if (questObjective.questObjectiveType == QuestObjectiveType.ListOfItems)
                {
                    foreach (ItemStats itemStat in questObjective.requiredItems)
                    {
                        // HackBuyItem and HackBuyJournalClue neither save nor check quests. Only
                        // the flag setters further down call SaveGame, so an objective made only
                        // of items or clues is not saved here.
                        HackBuyItem(null, itemStat);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.ListOfClues)
                {
                    foreach (ClueStats clueStat in questObjective.requiredClues)
                    {
                        HackBuyJournalClue(null, clueStat, MissionType.Scouting);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.Number)
                {
                    for (int i = 0; i < questObjective.requiredAmount; i++)
                    {
                        // Each loop pass adds one random clue that matches the predicate, so
                        // requiredAmount passes meet a count objective exactly, assuming nothing
                        // is removed in between.
                        HackBuyJournalClue(x => x.ClueType == questObjective.requiredClueType, null, MissionType.Scouting);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.ClueFamilyType)
                {
                    for (int i = 0; i < questObjective.requiredAmount; i++)
                    {
                        HackBuyJournalClue(x => x.FamilyType == questObjective.requiredClueFamilyType, null, questObjective.requiredMissionType);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.EvidenceFamilyType)
                {
                    for (int i = 0; i < questObjective.requiredAmount; i++)
                    {
                        HackBuyJournalClue(x => x.ClueEvidenceType == questObjective.requiredEvidenceType, null, MissionType.Scouting);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.GunType)
                {
                    for (int i = 0; i < questObjective.requiredAmount; i++)
                    {
                        HackBuyItem(x => x.itemType == ItemType.Gun && ((GunStats)x).gunType == questObjective.requiredGunType, null);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.ItemType)
                {
                    for (int i = 0; i < questObjective.requiredAmount; i++)
                    {
                        HackBuyItem(x => x.itemType == questObjective.requiredItemType, null);
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.CluesFromEnemy)
                {
                    foreach (ClueStatsFromEnemy clueStatsFromEnemy in questObjective.requiredCluesFromEnemy)
                    {
                        for (int i = 0; i < clueStatsFromEnemy.requiredAmount; i++)
                        {
                            HackBuyJournalClue(null, clueStatsFromEnemy.clueStats, MissionType.Scouting);
                        }
                    }
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.FinishCombatTutorial)
                {
                    DidFinishCombatTutorial();
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.ClearHuntingHouse)
                {
                    DidClearHuntingHouseOfMinorThreats();
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.FindAllHuntingClues)
                {
                    DidFindAllCluesInHuntingHouse();
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.KillBossForPartsQuest9)
                {
                    DidKillABossForPartsQuest9();
                }
                else if (questObjective.questObjectiveType == QuestObjectiveType.KillBossForEctoplasmQuest10)
                {
                    DidKillABossForEctoplasmQuest10();
                }
            }


        }
    }

    /// <summary>
    /// An explicit clueStats takes priority. The predicate is used only when clueStats is null, and
    /// every call in this file passes one of the two. The clue goes straight into the journal list
    /// with no save or quest check.
    /// </summary>
    void HackBuyJournalClue(System.Func<ClueStats, bool> predicate, ClueStats clueStats = null, MissionType missionTypeClueIsFrom = MissionType.Scouting)
    {
        JournalItemData newJournalItemData = new JournalItemData();
        newJournalItemData.clueStats = clueStats != null ? clueStats : ClueConfigs.so.allClueStats.Where(predicate).ToList().RandomElement();
        newJournalItemData.clueRarity = Random.value < 0.8f ? ClueRarity.Common : (Random.value < 0.9f ? ClueRarity.Rare : (Random.value < 0.99f ? ClueRarity.Epic : ClueRarity.Legendary));
        newJournalItemData.missionTypeClueIsFrom = missionTypeClueIsFrom;
        newJournalItemData.quantity = 1;
        newJournalItemData.itemLocation = PlayerInventoryItemLocation.Storage;

        gameData.playerData.journalItems.Add(newJournalItemData);
    }

    /// <summary>
    /// An explicit itemStats takes priority over the predicate. The item is added to Storage for
    /// free through playerData.BoughtItem, which skips the analytics and saving done by the public
    /// BoughtItem.
    /// </summary>
    void HackBuyItem(System.Func<ItemStats, bool> predicate, ItemStats itemStats = null)
    {
        StoreItemData storeItemData = new StoreItemData();
        storeItemData.itemStats = itemStats != null ? itemStats : ItemConfigs.so.allItemStats.Where(predicate).ToList().RandomElement();
        storeItemData.itemLocation = PlayerInventoryItemLocation.Storage;
        storeItemData.quantity = 1;
        storeItemData.cost = 0;
        storeItemData.requiredLevel = 1;
        gameData.playerData.BoughtItem(storeItemData);
    }

    public bool HasFakeItem(FakeItemType fakeItemType)
    {
        return gameData.playerData.HasFakeItem(fakeItemType);
    }

    public bool HasItem(ItemStats itemStats)
    {
        return gameData.playerData.HasItem(itemStats);
    }

    /// <summary>
    /// Journal pages are tracked as fake items, so this converts the enemy type and checks fake
    /// item ownership.
    /// </summary>
    public bool HasJournalPage(EnemyType enemyType)
	{
        return gameData.playerData.HasFakeItem(enemyType.ConvertToFakeItemType());
    }

    public bool HasJournalCritterEntry(EnemyMinionType minionType)
    {
        return gameData.playerData.HasFakeItem(minionType.ConvertToFakeItemType());
    }

    /// <summary>
    /// Poltergeists count if any one of four enemy pages is owned, and Shapeshifters only with the
    /// Werewolf page. Every other family returns false.
    /// </summary>
    public bool HasJournalFamilyPage(FamilyTraitAttribute familyType)
    {
        if (familyType == FamilyTraitAttribute.Poltergeists)
            return HasJournalPage(EnemyType.Shadow) || HasJournalPage(EnemyType.Kelpie) || HasJournalPage(EnemyType.Nightmare) || HasJournalPage(EnemyType.Banshee);
        if (familyType == FamilyTraitAttribute.Shapeshifters)
            return HasJournalPage(EnemyType.Werewolf);

        return false;
    }

    /// <summary>
    /// Only Poltergeists can return true, through any one of the six critter entries.
    /// </summary>
    public bool HasCritterFamilyPage(FamilyTraitAttribute familyType)
    {
        if (familyType == FamilyTraitAttribute.Poltergeists)
            return HasJournalCritterEntry(EnemyMinionType.Spiderling) || HasJournalCritterEntry(EnemyMinionType.BloodCrawler) || HasJournalCritterEntry(EnemyMinionType.Ghoul) || HasJournalCritterEntry(EnemyMinionType.Spider) || HasJournalCritterEntry(EnemyMinionType.Tentacle) || HasJournalCritterEntry(EnemyMinionType.ShadowBeast);
                                    

        return false;
    }

    public bool IsSkillUnlocked(SkillUpgradeStats skillUpgradeStats)
	{
        return gameData.playerData.IsSkillUnlocked(skillUpgradeStats);
    }

    public void AddToTotalDeaths()
	{
        gameData.playerData.AddToTotalDeaths();
        SaveGame();
    }

    public void AddToTotalSignsFound()
	{
        gameData.playerData.AddToTotalSignsFound();
        SaveGame();
    }

    public void AddToTotalEnemiesKilled()
    {
        gameData.playerData.AddToTotalEnemiesKilled();
        SaveGame();
    }

    public void AddToTotalBossesKilled()
    {
        gameData.playerData.AddToTotalBossesKilled();
        SaveGame();
    }

    /// <summary>
    /// Neither this nor AddToTotalDodgeRolls saves. Their counts reach disk with the next save that
    /// writes.
    /// </summary>
    public void AddToTotalAmmoUsed()
    {
        gameData.playerData.AddToTotalAmmoUsed();
    }

    public void AddToTotalDodgeRolls()
    {
        gameData.playerData.AddToTotalDodgeRolls();
    }
}
