/*
 * EMF device asset with reliability, range and equip delay, mapped to EmfItem by GetItemType.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Emf")]
public class EmfStats : ItemStats
{
    public float reliability;
    public float range;
    public float equipDelay;

    public override Type GetItemType()
    {
        return typeof(EmfItem);
    }
}
