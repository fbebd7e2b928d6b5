/*
 * Four footwear kinds, Shoes at zero through MilitaryBoots at three.
 */
using UnityEngine;

public enum BootsType
{
    Shoes,
    Boots,
    Evasion,
    MilitaryBoots
}
