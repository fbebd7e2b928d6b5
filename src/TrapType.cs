/// <summary>
/// Serialized by integer in the trap assets; GasCanister is 0.
/// </summary>
public enum TrapType
{
    GasCanister,
    ElectricLever,
    SpectralProjector,
    EmpTrap,
    C4,
    Ghast,
    GhastTrap,
    GhastTripWire
}
