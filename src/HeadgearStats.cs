/*
 * Headgear asset whose GetItemType returns NightvisionItem for goggles and HeadgearItem for every
 * other headgear type.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Headgear")]
public class HeadgearStats : ItemStats
{
    public HeadgearType headgearType;

    public override Type GetItemType()
    {
        if (headgearType == HeadgearType.Goggles)
        {
            return typeof(NightvisionItem);
        }

        return typeof(HeadgearItem);
    }
}
