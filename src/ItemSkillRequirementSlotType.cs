/*
 * Six slot kinds for item skill requirements, Attachment at zero to Armor at five.
 */
using System;
using UnityEngine;

[Serializable]
public enum ItemSkillRequirementSlotType
{
    Attachment,
    Single,
    Double,
    Sidearm,
    Gun,
    Armor
}
