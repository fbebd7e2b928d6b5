/*
 * Gun attachment asset storing a barrel type; GetItemType returns null.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Gun Attachment")]
public class GunAttachmentStats : ItemStats
{
    public GunBarrelType gunBarrelType;

    public override Type GetItemType()
    {
        return null;
    }
}
