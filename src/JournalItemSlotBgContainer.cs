/*
 * A serializable pair linking a clue type to a sprite.
 */
using UnityEngine;

[System.Serializable]
public class JournalItemSlotBgContainer {
    public ClueType clueType;
    public Sprite sprite;
}
