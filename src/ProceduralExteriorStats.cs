/*
 * An asset made from the Procedural menu that lists the prefabs and materials of one exterior
 * theme: walls, pillars, windows, doors, floor materials and environment stats. GetWallFromType
 * maps the doorway, double doorway and window wall types to their prefabs and every other type to
 * the plain wall, while GetPillarFromType returns the plain pillar for any type. The random
 * getters pick one entry with RandomElement and throw a UnityException naming the asset when their
 * list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Procedural/Procedural Exterior Theme")]
public class ProceduralExteriorStats : ScriptableObject {

    [Header("Wall Prefabs")]
    public GameObject wall;
    public GameObject wallDoorway;
    public GameObject wallDoubleDoorway;
    public GameObject wallWindow;

    [Header("Pillar Prefabs")]
    public GameObject pillar;
    public GameObject pillarCorner;

    [Header("Window Prefabs")]
    public List<GameObject> windows;

    [Header("Door Prefabs")]
    public List<GameObject> doors;
    public List<GameObject> doubleDoors;

    [Header("Floor Materials")]
    public List<Material> floorMaterials;

    [Header("Environment Stats")]
    public List<ProceduralEnvironmentStats> environmentStats;

    /// <summary>
    /// Any type not named below, wall_exterior included, falls back to the plain wall prefab.
    /// </summary>
    public GameObject GetWallFromType(WallSectionType wallSectionType) {

        switch (wallSectionType) {
            case WallSectionType.wall_exterior_doorway:
                return wallDoorway;
            case WallSectionType.wall_exterior_double_doorway:
                return wallDoubleDoorway;
            case WallSectionType.wall_window:
                return wallWindow;
        }
        return wall;
    }

    /// <summary>
    /// pillarCorner is never returned here; every pillar type maps to pillar.
    /// </summary>
    public GameObject GetPillarFromType(PillarSectionType pillarSectionType) {
        switch (pillarSectionType) {
            default:
                return pillar;
        }
    }

    /// <summary>
    /// An empty list throws; a null list throws a NullReferenceException on Count.
    /// </summary>
    public GameObject GetRandomWindow() {
        if (windows.Count > 0) {
            return windows.RandomElement();
        } else {
            throw new UnityException("You didn't assign any windows to SO: " + name);
        }
    }

    public GameObject GetRandomDoor() {
        if (doors.Count > 0) {
            return doors.RandomElement();
        } else {
            throw new UnityException("You didn't assign any doors to SO: " + name);
        }
    }

    public GameObject GetRandomDoubleDoor() {
        if (doubleDoors.Count > 0) {
            return doubleDoors.RandomElement();
        } else {
            throw new UnityException("You didn't assign any double doors to SO: " + name);
        }
    }

    /// <summary>
    /// Follows the same rule as the other random getters.
    /// </summary>
    public ProceduralEnvironmentStats GetRandomEnvironmentStats() {
        if (environmentStats.Count > 0) {
            return environmentStats.RandomElement();
        } else {
            throw new UnityException("You didn't assign any environment stats to SO: " + name);
        }
    }

}
