/*
 * ScriptableObject asset, created from the Procedural menu, that bundles the wall, pillar, window,
 * door and stair-wall prefabs and the floor settings for one structure theme. Callers get prefabs
 * through its lookups. Each wall or pillar type maps to one prefab, with the plain wall or plain
 * pillar as the fallback. Windows and doors are drawn at random from their lists, and stair walls
 * are chosen by furniture type.
 */
using UnityEngine;
using System.Collections.Generic;
using MyBox;

[System.Serializable]
[CreateAssetMenu(menuName = "Procedural/Procedural Structure Theme")]
public class ProceduralStructureStats : ScriptableObject {

	[Header("Wall Prefabs")]
	public GameObject wall;
	public GameObject wallArch;
    public GameObject wallHalfArch;
	public GameObject wallDoorway;
	public GameObject wallWindow;
    public GameObject wallDoubleDoorway;

	[Header("Pillar Prefabs")]
	public GameObject pillar;
	public GameObject pillarCorner;
	public GameObject pillarArch;

	[Header("Window Prefabs")]
	public List<GameObject> windows;

	[Header("Door Prefabs")]
	public List<GameObject> doors;

	[Header("Stairs Wall Prefab")]
	public GameObject stairsWallsEntrance;
	public GameObject stairsWallsHallwayToBasement;
	public GameObject stairsWallsBasementToOutside;


    [Header("Floor Materials")]
    public List<ProceduralFloorStats> floorStats;


	/// <summary>
	/// Any type without a case here, such as wall_exterior or wall_exterior_doorway, falls to the
	/// default and gets the plain wall prefab.
	/// </summary>
	public GameObject GetWallFromType(WallSectionType wallSectionType)
	{
		switch (wallSectionType) {
		case WallSectionType.wall: return wall;
		case WallSectionType.wall_arch: return wallArch;
		case WallSectionType.wall_doorway: return wallDoorway;
        case WallSectionType.wall_half_arch: return wallHalfArch;
		case WallSectionType.wall_window: return wallWindow;
        case WallSectionType.wall_exterior_double_doorway: return wallDoubleDoorway;
        default: return wall;
		}
	}

	/// <summary>
	/// Only pillar and pillar_arch are mapped; every other pillar type returns the plain pillar
	/// prefab.
	/// </summary>
	public GameObject GetPillarFromType(PillarSectionType pillarSectionType)
	{
		switch (pillarSectionType) {
		case PillarSectionType.pillar: return pillar;
        case PillarSectionType.pillar_arch: return pillarArch;
		default: return pillar;
		}
	}

	/// <summary>
	/// MyBox's RandomElement picks one list entry at random. An empty list throws instead of
	/// returning null, and the message names this asset.
	/// </summary>
	public GameObject GetRandomWindow()
	{
		if (windows.Count > 0)
			return windows.RandomElement ();
		else
			throw new UnityException ("You didn't assign any windows to SO: " + name);
	}


	/// <summary>
	/// Works like GetRandomWindow: a random entry from doors, or an exception naming this asset
	/// when the list is empty.
	/// </summary>
	public GameObject GetRandomDoor()
	{
		if (doors.Count > 0)
			return doors.RandomElement ();
		else
			throw new UnityException ("You didn't assign any doors to SO: " + name);
	}


	/// <summary>
	/// Only the three stair furniture types have a prefab; any other type returns null.
	/// </summary>
	public GameObject GetStairWallPrefab(FurnitureType furnitureType)
	{
		if (furnitureType == FurnitureType.StairsEntrance)
			return stairsWallsEntrance;
		if (furnitureType == FurnitureType.StairsHallwayToBasement)
			return stairsWallsHallwayToBasement;
		if (furnitureType == FurnitureType.StairsBasementToOutside)
			return stairsWallsBasementToOutside;

		return null;
	}

}
