/*
 * Holds every section of the save state. The constructor fills each section with a fresh instance,
 * so a new GameData starts a new game. Call SaveAllScriptableObjectIds before writing to a file
 * and LoadAllScriptableObjectIds after reading one. DialogueData is left out of both steps because
 * it holds only bools.
 */
using System;

[Serializable]
public class GameData
{
    public PlayerData playerData;
    public CraftingData craftingData;
    public QuestData questData;
    public DialogueData dialogueData;
    public ShopData shopData;

    public GameData()
    {
        playerData = new PlayerData();
        craftingData = new CraftingData();
        questData = new QuestData();
        dialogueData = new DialogueData();
        shopData = new ShopData();
    }

    public void SaveAllScriptableObjectIds() //if were saving to a file we have to save scriptableobjects as ids
    {
        playerData.SaveAllScriptableObjectIds();
        craftingData.SaveAllScriptableObjectIds();
        questData.SaveAllScriptableObjectIds();
        shopData.SaveAllScriptableObjectIds();
    }

    public void LoadAllScriptableObjectIds()
    {
        playerData.LoadAllScriptableObjectIds();
        craftingData.LoadAllScriptableObjectIds();
        questData.LoadAllScriptableObjectIds();
        shopData.LoadAllScriptableObjectIds();
    }

    /// <summary>
    /// Only playerData takes part in this step.
    /// </summary>
    public void LoadAllObjectsFromStrings()
    {
        playerData.LoadAllObjectsFromStrings();
    }

    public override string ToString()
    {
        return string.Format("[GameData] total playtime: {0}, name: {1}, gold: {2}, lvl: {3}",
                playerData.totalPlayTime, playerData.nickname, playerData.gold, playerData.level);
    }
}
