using System;
using UnityEngine;

/// <summary>
/// Declared from least to most valuable, so Useless 0 to Rare 3 orders rarity.
/// </summary>
[Serializable]
public enum ClueRarity
{
    Useless,
    Common,
    Valuable,
    Rare
}
