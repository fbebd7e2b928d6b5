/// <summary>
/// Key of a surface sound or effect event; Walk is 0.
/// </summary>
public enum SurfaceInfoEvents
{
    Walk,
    Sprint,
    BootsWalk,
    BootsSprint,
    MilitaryBootsWalk,
    MilitaryBootsSprint,
    LightArmorWalk,
    LightArmorSprint,
    HeavyArmorWalk,
    HeavyArmorSprint,
    BulletHit,
    BulletCasingHit_Pistol,
    BulletCasingHit_Smg,
    BulletCasingHit_Shotgun,
    BulletCasingHit_Carbine
}
