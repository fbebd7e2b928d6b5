/// <summary>
/// Which tutorial dialogue a trigger starts; Tutorial1_Dialogue1 is 0.
/// </summary>
public enum TutorialDialogueTriggerType
{
    Tutorial1_Dialogue1,
    Tutorial1_Dialogue2
}
