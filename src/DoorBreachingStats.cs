/*
 * Serializable breaching settings: for each gun type, the shots needed and, per shot, how long the
 * door takes to move and how far it opens.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DoorBreachingOpenOverTime
{
    public float duration = 0f;
    public float openAngle = 0f;
    [HideInInspector] public bool isFinalShot = false;
}

[System.Serializable]
public class DoorBreachingStats
{
    public GunType gunType;
    public int shotsRequired;
    public List<DoorBreachingOpenOverTime> doorOpenPerShot;
}
