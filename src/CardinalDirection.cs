/*
 * Any at zero, then the four compass directions at one to four.
 */
using UnityEngine;

public enum CardinalDirection
{
    Any,
    North,
    South,
    East,
    West
}
