/// <summary>
/// Serialized by integer in the quest assets; Clue is 0.
/// </summary>
public enum QuestObjectiveType
{
    Clue,
    ListOfItems,
    ListOfClues,
    Number,
    ClueFamilyType,
    EvidenceFamilyType,
    GunType,
    ItemType,
    CluesFromEnemy,
    FinishCombatTutorial,
    ClearHuntingHouse,
    FindAllHuntingClues,
    KillBossForPartsQuest9,
    KillBossForEctoplasmQuest10
}
