/// <summary>
/// Kind of analytics message; newGeneration is 0.
/// </summary>
public enum AnalyticsFlags
{
    newGeneration
}
