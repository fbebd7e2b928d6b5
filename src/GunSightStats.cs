/*
 * Gun sight asset storing a sight type; GetItemType returns null.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Sight")]
public class GunSightStats : ItemStats
{
    public GunSightType sightType;

    public override Type GetItemType()
    {
        return null;
    }
}
