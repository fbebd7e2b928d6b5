/*
 * Armor attachment asset; GetItemType returns null, mapping no item class.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Armor Attachment")]
public class ArmorAttachmentStats : ItemStats
{
    public override Type GetItemType()
    {
        return null;
    }
}
