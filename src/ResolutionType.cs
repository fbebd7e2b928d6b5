/// <summary>
/// Each name is "_" followed by WIDTHxHEIGHT; the settings menu parses the numbers out of the name.
/// </summary>
public enum ResolutionType
{
    _1920x1080
}
