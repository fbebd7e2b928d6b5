/// <summary>
/// Skill tree tab; Investigation is 0, so the skill table opens on it before any tab is clicked.
/// </summary>
public enum UpgradeTreeTabType
{
    Investigation,
    Guns,
    Survival,
    Traps
}
