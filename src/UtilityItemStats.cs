/*
 * Utility item asset storing a utility item type; GetItemType returns null.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Utility Item")]
public class UtilityItemStats : ItemStats
{
    public UtilityItemType utilityItemType;

    public override Type GetItemType()
    {
        return null;
    }
}
