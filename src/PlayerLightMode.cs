/*
 * Four light modes, with Flashlight at zero as the default.
 */
using UnityEngine;

public enum PlayerLightMode
{
    Flashlight,
    Blacklight,
    Thermal,
    Nightvision
}
