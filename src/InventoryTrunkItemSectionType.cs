/*
 * Five trunk sections, Guns at zero through AmmoAndAttachments at four.
 */
using System;
using UnityEngine;

[Serializable]
public enum InventoryTrunkItemSectionType
{
    Guns,
    Traps,
    Medkits,
    Misc,
    AmmoAndAttachments
}
