/*
 * Armor asset holding an armor type and value, mapped to ArmorItem by GetItemType.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Armor")]
public class ArmorStats : ItemStats
{
    public ArmorType armorType;
    public float armor;

    public override Type GetItemType()
    {
        return typeof(ArmorItem);
    }
}
