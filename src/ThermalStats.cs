/*
 * Thermal scanner asset with reliability, range and equip delay, mapped to ThermalScannerItem by
 * GetItemType.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Thermal Scanner")]
public class ThermalStats : ItemStats
{
    public float reliability;
    public float range;
    public float equipDelay;

    public override Type GetItemType()
    {
        return typeof(ThermalScannerItem);
    }
}
