/*
 * Two toggle modes, Player alone or PlayerAndTrunk, at zero and one.
 */
using UnityEngine;

public enum InventoryToggleMode
{
    Player,
    PlayerAndTrunk
}
