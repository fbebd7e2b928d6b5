/*
 * Three crafting recipe kinds: Artifact, JournalPage and JournalCritterEntry.
 */
using System;

[Serializable]
public enum CraftingRecipeType
{
    Artifact,
    JournalPage,
    JournalCritterEntry
}
