using UnityEngine;

// What a filled slot holds, for `show`: an item by its name, a sign by its name, rarity and type as ItemDataInfoPopup's
// hover window words them, with the family a sign's icon shows (the journal's hover names a sign by it) or the kind of an
// evidence, which recipes ask for ("Symbol sign", "Photo evidence"). The storage, trunk, loadout and crafting table
// slots, and the blueprint shop's list of the player's signs. An empty slot holds nothing.
public static class SlotView
{
	public static string Holds(GameObject go)
	{
		var slot = go.GetComponent<ItemDataUiSlot>();
		if (slot != null && slot.hasItem)
			return slot.isClue ? Sign(slot.journalItemData) : slot.itemData.itemStats.myName;
		var clue = go.GetComponent<BlueprintShopPlayerClueItem>();
		if (clue != null && clue.journalItemData != null)
			return Sign(clue.journalItemData);
		return null;
	}

	static string Sign(JournalItemData sign)
	{
		var clue = sign.clueStats;
		string kind = clue.ClueType == ClueType.Clue ? clue.FamilyType + " | " : clue.ClueType == ClueType.Evidence ? clue.ClueEvidenceType + " | " : "";
		return clue.Name + " | " + sign.clueRarity.ToString().ToUpper() + " | " + kind + clue.ClueType + " Sign";
	}
}
