/// <summary>
/// Three requirement outcomes for a black market item: None, Penalties, CantUse.
/// </summary>
public enum BlackMarketItemRequirementState
{
    None,
    Penalties,
    CantUse
}
