using UnityEngine;

/// <summary>
/// Per-object flag that enemy jump setup reads.
/// </summary>
public class FurnitureProperties : MonoBehaviour
{
    //should enemies be able to jump off this furniture to another piece of furniture
    //used in the worlds initialize items for enemy jumps
    public bool BlocksEnemyWallJump;
}
