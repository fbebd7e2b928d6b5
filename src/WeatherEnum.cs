/// <summary>
/// Mission weather; Sunny is 0. Random weather picks among all members.
/// </summary>
public enum WeatherEnum
{
    Sunny,
    LightRain,
    Thunderstorms
}
