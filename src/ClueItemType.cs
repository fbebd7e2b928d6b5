/*
 * Three clue item kinds: Key, Treasure and QuestItem, zero to two.
 */
using System;
using UnityEngine;

[Serializable]
public enum ClueItemType
{
    Key,
    Treasure,
    QuestItem
}
