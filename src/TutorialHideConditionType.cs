/// <summary>
/// None is 0, so an unset prompt has no hide condition.
/// </summary>
public enum TutorialHideConditionType
{
    None,
    UnlockJammedDoor
}
