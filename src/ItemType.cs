/*
 * Item categories with explicit jumps that leave three to seven, nine and twenty-two unused.
 */
using UnityEngine;

public enum ItemType
{
    Torch,
    Emf,
    Gun,

    Misc = 8,
    Medkit = 10,
    Armour,
    Headgear,
    Boots,
    BossTrap,
    Thermal,
    Parabolic,
    GunSight,
    GunAttachment,
    Lense,
    ArmourAttachment,
    BootsAttachment,
    /// <summary>
    /// Sidearm is twenty-three, and later members count on from it, so ExtraGear is twenty-four.
    /// </summary>
    Sidearm = 23,

    ExtraGear,

    PistolAmmo,
    RevolverAmmo,
    SmgAmmo,
    CarbineAmmo,
    ShotgunAmmo,
    RocketLauncherAmmo,
    GrenadeLauncherAmmo,
    FlameThrowerAmmo,

    UtilityItem,
    FakeItem,

    HighCaliberRifleAmmo,
    MinigunAmmo,

    Stimpack,
    Countermeasure,
    NailGunAmmo,
    PocketHandgunAmmo,
    /// <summary>
    /// None is forty-one, not zero; the zero value is Torch.
    /// </summary>
    None,
    Ringer,
    Unknown,
}
