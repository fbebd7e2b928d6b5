/// <summary>
/// Medium is nine; the rest run zero to eight, with Slide restarting at two.
/// </summary>
public enum MeleeAttackPlayerFeedbackType
{
    Default,
    Small,
    Medium = 9,
    Slide = 2,
    Smash,
    Throw,
    Collapse,
    Electrocuted,
    Grab,
    NoDeathSequence

}
