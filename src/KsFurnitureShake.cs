/// <summary>
/// Art test furniture shake: the FurnitureShaker, under the name the test sequences enable. It
/// shakes the furniture in its radius for its effect duration once enabled, then turns itself off.
/// </summary>
public class KsFurnitureShake : FurnitureShaker
{
}
