/*
 * Names input actions for key binding, each with a Description attribute holding its readable
 * label, and each valued by declaration position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.ComponentModel;

public enum KeyBindingType
{
    /// <summary>
    /// Forward is zero, and each later action's value is its position in this list.
    /// </summary>
    [Description("Move Forward")]
    Forward,

    [Description("Move Backward")]
    Backward,

    [Description("Move Left")]
    Left,

    [Description("Move Right")]
    Right,

    [Description("Dodge")]
    Dodge,

    [Description("Sprint")]
    Sprint,

    [Description("Reload")]
    Reload,

    /// <summary>
    /// The Description, not the member name, is the readable text, so Torch reads as Toggle
    /// Flashlight.
    /// </summary>
    [Description("Toggle Flashlight")]
    Torch,

    [Description("Primary Action")]
    MainFire,

    [Description("Secondary Action")]
    SecondaryFire,

    [Description("Third Action")]
    ThirdFire,

    /// <summary>
    /// Gun is labelled Equip Two-Handed Gun, setting it apart from Sidearm below.
    /// </summary>
    [Description("Equip Two-Handed Gun")]
    Gun,

    [Description("Equip Sidearm")]
    Sidearm,

    [Description("Equip Emf")]
    Emf,

    [Description("Equip Parabolic Mic")]
    ParabolicMic,

    [Description("Equip Thermal Scanner")]
    ThermalScanner,

    [Description("Equip Trap")]
    BossTrap,

    [Description("Equip Extra Gear 1")]
    ExtraGear1,

    [Description("Equip Extra Gear 2")]
    ExtraGear2,

    [Description("Use Medkit")]
    Medkit,

    [Description("Toggle Journal")]
    Journal,

    [Description("Toggle Inventory")]
    Inventory,

    [Description("Cancel/Escape")]
    Escape,

    [Description("Use Remote Trap Detonator")]
    RemoteTrapDetonator,

    [Description("Toggle Headgear Item")]
    ToggleHeadgearItem,

    [Description("Throw Item")]
    ThrowExtraGearItem,

    [Description("Toggle Skills")]
    Skills,

    [Description("Use Stimpack")]
    Stimpack,

    [Description("Equip Counter-measure Trap")]
    Coutermeasure,

    /// <summary>
    /// UnequipAllItems is last at twenty-nine; adding an action above it renumbers every later
    /// action, so append new ones here.
    /// </summary>
    [Description("Unequip All Items")]
    UnequipAllItems

}
