/*
 * Boots attachment asset whose GetItemType returns null, mapping no item class.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Boots Attachment")]
public class BootsAttachmentStats : ItemStats
{
    public override Type GetItemType()
    {
        return null;
    }
}
