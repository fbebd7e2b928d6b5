/*
 * Six barrel options, MuzzleBrake at zero through DemonsBarrel at five.
 */
using UnityEngine;

public enum GunBarrelType
{
    MuzzleBrake,
    Suppressor,
    Compensator,
    HeavyBarrel,
    Attachment,
    DemonsBarrel
}
