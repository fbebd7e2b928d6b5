/// <summary>
/// Settings menu tab; Game is 0 and is the tab selected on open.
/// </summary>
public enum SettingsTabTypes
{
    Game
}
