/// <summary>
/// Chooses when an automatic apply runs: OnStart, OnAwake, or Never.
/// </summary>
public enum AutoApplySchedule
{
    OnStart,
    OnAwake,
    Never
}
