/*
 * Serializable pairing of a skill requirement slot type with a 2D size delta.
 */
using UnityEngine;

[System.Serializable]
public class ItemSkillRequirementSlotTypeSizeDelta
{
	public ItemSkillRequirementSlotType skillRequirementSlotType;
	public Vector2 sizeDelta;
}
