/*
 * Crafting recipe asset covering price, level gate, fake-item references, input slots, output item
 * and required skill; IsEqualTo compares id only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Crafting/Crafting Recipe")]
public class CraftingRecipeStats : ScriptableObject
{
	public string id;

	public string name;
	public string description;
	public Sprite icon;

	public int price;
	public int requiredLevel;

	public FakeItemStats seenByFakeItem;
	public FakeItemStats lockedByFakeItem;

	public CraftingRecipeType craftingRecipeType;
	public List<CraftingRecipeItemSlot> requiredItems;
	public ItemStats itemProduced;
	public SkillUpgradeStats requiredSkill;

	public bool IsEqualTo(CraftingRecipeStats craftingRecipeStats)
	{
		return id == craftingRecipeStats.id;
	}
}
