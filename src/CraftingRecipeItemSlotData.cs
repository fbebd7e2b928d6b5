using System;

/// <summary>
/// Saved contents of one ingredient slot of a recipe. The flags, not the references, say whether
/// something is attached: a slot may hold an item or a sign, never both.
/// </summary>
[Serializable]
public class CraftingRecipeItemSlotData
{
	public int recipeItemSlotId;
	public bool hasItemDataAttached;
	public ItemData currentAttachedItemData;
	public bool hasJournalItemDataAttached;
	public JournalItemData currentAttachedJournalItemData;
}
