/*
 * Splits clues into three top-level kinds: Clue, Evidence and Item.
 */
using System;
using UnityEngine;

[Serializable]
public enum ClueType
{
    Clue,
    Evidence,
    Item
}
