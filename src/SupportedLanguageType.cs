/// <summary>
/// UI language setting, stored by integer in the local settings. The game names no member.
/// </summary>
public enum SupportedLanguageType
{
}
