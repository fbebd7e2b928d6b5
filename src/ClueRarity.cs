using System;
using UnityEngine;

/// <summary>
/// Declared from least to most valuable, so Useless 0 to Legendary 5 orders rarity.
/// </summary>
[Serializable]
public enum ClueRarity
{
    Useless,
    Common,
    Valuable,
    Rare,
    Epic,
    Legendary
}
