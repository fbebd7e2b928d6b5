/// <summary>
/// Twelve gun kinds, then None last at twelve, so zero is Pistol.
/// </summary>
public enum GunType
{
    Pistol,
    Revolver,
    Carbine,
    Shotgun,
    Smg,
    RocketLauncher,
    GrenadeLauncher,
    FlameThrower,
    CombatShotgun,
    HighCaliberRifle,
    Minigun,
    NailGun,
    None
}
