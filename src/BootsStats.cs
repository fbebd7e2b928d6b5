/*
 * Boots asset storing a boots type, mapped to BootsItem by GetItemType.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Boots")]
public class BootsStats : ItemStats
{
    public BootsType bootsType;

    public override Type GetItemType()
    {
        return typeof(BootsItem);
    }
}
