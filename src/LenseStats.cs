/*
 * Lense asset storing a lense type; GetItemType returns null.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Lense")]
public class LenseStats : ItemStats
{
    public LenseType lenseType;

    public override Type GetItemType()
    {
        return null;
    }
}
