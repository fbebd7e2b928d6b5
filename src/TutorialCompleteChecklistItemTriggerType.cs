/// <summary>
/// Kind of checklist trigger; FoundCorpse is 0 and is the only kind that fires.
/// </summary>
public enum TutorialCompleteChecklistItemTriggerType
{
    FoundCorpse,
    FindBloodyCorpse
}
