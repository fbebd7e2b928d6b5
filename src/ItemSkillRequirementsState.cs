/// <summary>
/// Three requirement states: None at zero, CantUse at one, HasDebuffs at two.
/// </summary>
public enum ItemSkillRequirementsState
{
    None,
    CantUse,
    HasDebuffs
}
