/*
 * Two enemy attack kinds, Normal at zero and Sonic at one.
 */
using UnityEngine;

public enum EnemyAttackType
{
    Normal,
    Sonic
}
