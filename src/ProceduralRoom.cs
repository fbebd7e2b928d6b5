/*
 * Keeps one room of a procedurally generated house: it indexes the room's active walls, pillars
 * and floor panels by compass direction, builds trigger volumes for room detection and wall
 * toggling, and relabels directions when the layout is flipped or rotated. SetupRoom has to run
 * first, because nearly every other method reads the dictionaries and lists it fills, and its
 * real-room branch creates the RoomInfo that GetCenterOfRoom and RegisterRoomInfo rely on. Theming
 * runs in a fixed order: structural pieces, then furniture, then pillar orientation. Furniture
 * theming needs the furniture list that SetupProceduralFurniture or the level-editor setup fills.
 * LoadObjectStates later replays saved per-object states whose key-door set matches. In the
 * RoomBuilder scene, Start themes the room on its own with a test theme.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// SetupRoom's real-room branch, and its non-real branch when setupHouseInfo is true, read
/// ProceduralHouseStory.houseGenerationBounds from a parent, so a room set up that way is expected
/// to sit under a story object.
/// </summary>
public class ProceduralRoom : MonoBehaviour
{
    /// <summary>
    /// Set to true by CreateRoomInfo when a lowercase "roominfo" child already exists; nothing in
    /// this class sets it back to false.
    /// </summary>
    public bool foundPremadeRoomInfo { get; set; }
    /// <summary>
    /// Read by LoadObjectStates. An entry is replayed only when its keyDoors list holds the same
    /// walls, and the same count, as the key-door list in use for that call.
    /// </summary>
    public List<ProceduralObjectSaveState> proceduralObjectSaveStates = new List<ProceduralObjectSaveState>();
    public List<Transform> proceduralStaticObjects = new List<Transform>();
    /// <summary>
    /// -1 marks "not assigned". A non-real SetupRoom replaces it with the room's sibling index, and
    /// a real SetupRoom copies it from the source room.
    /// </summary>
    [HideInInspector()]
    public int CreationOrder = -1;

    /// <summary>
    /// When this is Dynamic, GetFinalProceduralRoomType reports DynamicType instead. Every type
    /// check in theming, mimic rules and door overrides goes through that method, not through this
    /// field directly.
    /// </summary>
    public ProceduralRoomType roomType;
    public ProceduralRoomType MustConnectTo;
    public ProceduralRoomType DynamicType;

    // If a room needs to be adjusted, the rotation and flip of other rooms will be taken into account.Use these settings on cutout rooms. e.g. garage rooms that do not have the connected hallway run all the way to the midule of the garage.
    public bool canMoveOneUnitUp;
    public List<CardinalDirection> canMoveOneUnitUpDirections;

    // room travel is on a separate floor (garage, backyard
    public bool IsOutside;

    // these rooms typcially cant be spawned this way, and load up the spawned prefab
    public bool CantSpawnEnemies;
    public bool CantSpawnKeys;

    // a door is made in this room when the house is generated (and one to MustConnectTo)
    public bool NeedsDoorCreatedInRoom;
    // its exterior walls are rebuilt as plain exterior walls after theming
    public bool strictlyNeedsBrickWallTheme;
    // ground mesh of the layout, read from the hallway
    public GameObject newGroundMesh;
    // a basement room on the exterior names the centre (GetCenterOfRoom().ToString()) of the ground room whose floor it uses
    public string useExistingFloorRoomCenter;
    // floor colliders that the panels of rooms reusing this floor ignore, by panel type
    public BoxCollider cubeFloorPanel;
    public BoxCollider planeFloorPanel;

    /// <summary>
    /// Filled by SetupRoom. A key exists only for directions that had at least one active wall, so
    /// GetWalls skips missing directions silently and RemoveWall ignores a wall whose direction has
    /// no key. FlipHorizontally and RotateCCW change each wall's direction field without moving it
    /// to another list, so after them a wall can sit under a key other than its current direction
    /// until SetupRoom runs again.
    /// </summary>
    private Dictionary<CardinalDirection, List<ProceduralWall>> walls = new Dictionary<CardinalDirection, List<ProceduralWall>>();
    /// <summary>
    /// Same scheme as walls but keyed by pillarDirection at setup time. The flip and rotate methods
    /// rewrite pillarDirection in place and leave each pillar in its original list.
    /// </summary>
    private Dictionary<CardinalDirection, List<ProceduralPillar>> pillars = new Dictionary<CardinalDirection, List<ProceduralPillar>>();
    /// <summary>
    /// Only active floor panels, each already given Setup(). GetAllFloorPanels returns this same
    /// list object, so callers that change it change the room.
    /// </summary>
    private List<ProceduralFloorPanel> floorPanels = new List<ProceduralFloorPanel>();
    private bool isRealRoom;
    private ProceduralRoom relativeToRoom;

    /// <summary>
    /// When this is null, FlipPillarToFaceInwards uses its separate escape-room rule set. Otherwise
    /// the layout's rotateCCW and flipHorizontally flags choose which table applies.
    /// </summary>
    [HideInInspector()]
    public ProceduralHouseLayout proceduralHouseLayout;
    [HideInInspector()]
    public HouseGenerationBoundType houseGenerationBoundType;
    [HideInInspector()]
    public Transform newRoomParentTransform;
    /// <summary>
    /// Assigned by CreateRoomInfo or SetRoomInfoForOutsideRooms. GetCenterOfRoom, RegisterRoomInfo
    /// and FlipRoomInfoAndWallToggleColliders dereference it.
    /// </summary>
    private RoomInfo roomInfo;
    /// <summary>
    /// Null until SetupProceduralFurniture or SetupRoomForTestingLevelEditor fills it.
    /// ShowFurniture tolerates null, but SetupPotentialUtilities and
    /// HandleLoadingFinalFurnitureThemes enumerate it directly, so one of the fillers has to run
    /// before them.
    /// </summary>
    private List<ProceduralFurniture> proceduralFurniture;
    /// <summary>
    /// When set, structural theming writes the chosen floor stats' surfaceInfo into this object's
    /// SurfaceInfo component.
    /// </summary>
    private GameObject floorMeshColliderGo;

    /// <summary>
    /// Has to run before structural theming if the floor mesh should get surface stats. The
    /// SurfaceInfo added here is the component HandleLoadingFinalStructuralThemes later fetches
    /// with GetComponent.
    /// </summary>
    public void AddFloorMeshCollider(GameObject floorMeshColliderGo)
    {
        this.floorMeshColliderGo = floorMeshColliderGo;
        this.floorMeshColliderGo.AddComponent<SurfaceInfo>();
    }

    #region cleanup

    /// <summary>
    /// Drops list entries whose component or GameObject compares equal to null; Unity's overloaded
    /// equality treats destroyed objects as null. Each floor panel left afterwards then runs its
    /// own CleanUp. The test-theme path calls this right after removing overlapping floor panels.
    /// </summary>
    public void CleanUp()
    {
        foreach (KeyValuePair<CardinalDirection, List<ProceduralWall>> item in walls)
        {
            item.Value.RemoveAll(x => x == null || x.gameObject == null);
        }

        foreach (KeyValuePair<CardinalDirection, List<ProceduralPillar>> item in pillars)
        {
            item.Value.RemoveAll(x => x == null || x.gameObject == null);
        }

        // Panels are purged before the loop below so that CleanUp is never called on a destroyed
        // panel.
        floorPanels.RemoveAll(x => x == null || x.gameObject == null);

        foreach (var item in floorPanels)
        {
            item.CleanUp();
        }
    }

    #endregion

    #region potential utility

    /// <summary>
    /// Keeps exactly one randomly chosen enabled storage-shelf utility and strips the utility from
    /// every other candidate. Example: with three candidate shelves, one is taken out of the list
    /// and set up as a utility; the other two get RemoveUtility and then a fresh furniture Setup.
    /// With no candidates nothing happens.
    /// </summary>
    public void SetupPotentialUtilities()
    {
        // Only furniture whose PotentialUtility component exists, is enabled and is a StorageShelf
        // counts as a candidate. Null entries are filtered out first.
        List<ProceduralFurniture> storageCabinets = proceduralFurniture.Where(x => x != null && x.GetComponent<PotentialUtility>() != null &&
            x.GetComponent<PotentialUtility>().enabled && x.GetComponent<PotentialUtility>().utilityType == UtilityType.StorageShelf).ToList();

        // Save At Least One Storage Cabinet
        if (storageCabinets.Count > 0)
        {
            // RandomElementAndRemove takes the chosen shelf out of the list, which keeps it out of
            // the RemoveUtility pass below.
            var storageShelf = storageCabinets.RandomElementAndRemove();
            storageShelf.GetComponent<PotentialUtility>().Setup();
        }

        // Remove Utilities Templates
        storageCabinets.ForEach(x => x.GetComponent<PotentialUtility>().RemoveUtility());

        // The shelves that lost their utility run their furniture Setup again after the removal.
        storageCabinets.ForEach(x => x.Setup());
    }

    #endregion

    #region roominfo

    /// <summary>
    /// Used for rooms that never go through CreateRoomInfo. It supplies the RoomInfo that
    /// RegisterRoomInfo and GetCenterOfRoom need.
    /// </summary>
    public void SetRoomInfoForOutsideRooms(RoomInfo roomInfo)
    {
        this.roomInfo = roomInfo;
    }

    /// <summary>
    /// Requires roomInfo to be assigned, either by the real-room branch of SetupRoom or by
    /// SetRoomInfoForOutsideRooms.
    /// </summary>
    public void RegisterRoomInfo()
    {
        roomInfo.SetupProceduralGeneratedRoom(this);
    }

    #endregion

    /// <summary>
    /// Works in two passes. First every door inside an interior or exterior doorway loses
    /// canSpawnMimic. Then selected north and west interior doorways get it back, depending on the
    /// room type. The reset must come first, otherwise the re-enables would be undone. Exterior
    /// doorways are only ever cleared here.
    /// </summary>
    public void SetupEnemyHazardConstraints(List<ProceduralRoom> rooms)
    {
        foreach (var item in GetAllWalls())
        {
            if (item.wallType == WallSectionType.wall_doorway || item.wallType == WallSectionType.wall_exterior_doorway)
            {
                var door = item.GetComponentInChildren<DoorObject>();
                if (door != null)
                {
                    door.canSpawnMimic = false;
                }
            }
        }

        // Hallways and entrances re-enable mimics on every north or west interior doorway that has
        // a door.
        if (GetFinalProceduralRoomType() == ProceduralRoomType.Hallway || GetFinalProceduralRoomType() == ProceduralRoomType.Entrance)
        {
            var northWestWalls = GetWalls(CardinalDirection.North, CardinalDirection.West);
            foreach (var item in northWestWalls)
            {
                if (item.wallType == WallSectionType.wall_doorway)
                {
                    var door = item.GetComponentInChildren<DoorObject>();
                    if (door != null)
                    {
                        door.canSpawnMimic = true;
                    }
                }
            }
        }
        else if (GetFinalProceduralRoomType() == ProceduralRoomType.BedroomMaster)
        {
            // The master bedroom rule needs the first hallway in rooms. If there is none, every
            // bedroom door keeps canSpawnMimic false.
            var hallway = rooms.FirstOrNull(x => x.GetFinalProceduralRoomType() == ProceduralRoomType.Hallway);
            if (hallway)
            {
                var northWestWalls = GetWalls(CardinalDirection.North, CardinalDirection.West);
                foreach (var item in northWestWalls)
                {
                    if (item.wallType == WallSectionType.wall_doorway)
                    {
                        var door = item.GetComponentInChildren<DoorObject>();
                        if (door != null)
                        {
                            bool foundMatch = false;
                            var hallwayWalls = hallway.GetWalls(CardinalDirection.North, CardinalDirection.West);
                            foreach (var hallwayWall in hallwayWalls)
                            {
                                // A bedroom doorway counts as shared with the hallway when its
                                // position matches one of the hallway's north or west walls within
                                // the 0.5 tolerance. Only doorways with no such match are
                                // re-enabled.
                                if (item.transform.position.ApproximatelyEquals(hallwayWall.transform.position, 0.5f))
                                {
                                    foundMatch = true;
                                    break;
                                }
                            }

                            if (!foundMatch)
                            {
                                door.canSpawnMimic = true;
                            }
                        }
                    }
                }
            }
        }

    }

    #region Flip Horizontally

    /// <summary>
    /// Mirrors the room's direction labels along X and then moves the room's pivot. Walls swap East
    /// and West. Pillars that are corners within the room map W→N, E→S, N→W and S→E, and all other
    /// pillars only swap East and West. No child changes its world position: only labels and the
    /// root's pivot move.
    /// </summary>
    public void FlipHorizontally()
    {
        // The walls are relabelled before the pillar loop, so each IsCornerPillarWithinRoom check
        // below already sees the flipped wall directions.
        List<ProceduralWall> eastWestWalls = GetWalls(CardinalDirection.East, CardinalDirection.West);
        foreach (var item in eastWestWalls)
        {
            item.direction = item.direction == CardinalDirection.East ? CardinalDirection.West : CardinalDirection.East;
        }

        var allPillars = GetAllPillars();
        foreach (var pillar in allPillars)
        {
            // GetAllWalls builds a new list on every pillar, so for a room with P pillars the wall
            // list is built P times.
            if (pillar.IsCornerPillarWithinRoom(GetAllWalls()))
            {
                if (pillar.pillarDirection == CardinalDirection.West)
                {
                    pillar.pillarDirection = CardinalDirection.North;
                }
                else if (pillar.pillarDirection == CardinalDirection.East)
                {
                    pillar.pillarDirection = CardinalDirection.South;
                }
                else if (pillar.pillarDirection == CardinalDirection.North)
                {
                    pillar.pillarDirection = CardinalDirection.West;
                }
                else if (pillar.pillarDirection == CardinalDirection.South)
                {
                    pillar.pillarDirection = CardinalDirection.East;
                }
            }
            else
            {
                if (pillar.pillarDirection == CardinalDirection.East || pillar.pillarDirection == CardinalDirection.West)
                {
                    pillar.pillarDirection = pillar.pillarDirection == CardinalDirection.East ? CardinalDirection.West : CardinalDirection.East;
                }
            }
        }

        // Example: panels at x = 0, 3.5, 7 and 10.5 give a width of 4, so MovePivot shifts by 3
        // cells (10.5 units). A room one panel wide needs no shift.
        Vector2 gridWidthByFloorPanels = GetRoomGridWidthByFloorPanels();
        if (Mathf.RoundToInt(gridWidthByFloorPanels.x) > 1)
        {
            MovePivot(Vector3.right, Mathf.RoundToInt(gridWidthByFloorPanels.x) - 1);
        }
    }

    #endregion

    #region Rotate CCW

    /// <summary>
    /// Relabels every wall N→W, E→N, S→E and W→S, the counter-clockwise step. Both pillar branches
    /// below apply that same cycle, whether or not the pillar is a corner within the room. The
    /// method rotates no transform itself; it only relabels and then moves the pivot.
    /// </summary>
    public void RotateCCW()
    {
        List<ProceduralWall> allWalls = GetAllWalls();
        foreach (var wall in allWalls)
        {
			if (wall.direction == CardinalDirection.North)
			{
				wall.direction = CardinalDirection.West;
			}
			else if (wall.direction == CardinalDirection.East)
			{
				wall.direction = CardinalDirection.North;
			}
			else if (wall.direction == CardinalDirection.South)
			{
				wall.direction = CardinalDirection.East;
			}
			else if (wall.direction == CardinalDirection.West)
			{
				wall.direction = CardinalDirection.South;
			}
        }

		// Walls are already relabelled at this point, so the corner test uses the rotated wall
		// directions.
		var allPillars = GetAllPillars();
		foreach (var pillar in allPillars)
		{
			if (pillar.IsCornerPillarWithinRoom(GetAllWalls()))
			{
				if (pillar.pillarDirection == CardinalDirection.West)
				{
					pillar.pillarDirection = CardinalDirection.South;
				}
				else if (pillar.pillarDirection == CardinalDirection.East)
				{
					pillar.pillarDirection = CardinalDirection.North;
				}
				else if (pillar.pillarDirection == CardinalDirection.North)
				{
					pillar.pillarDirection = CardinalDirection.West;
				}
				else if (pillar.pillarDirection == CardinalDirection.South)
				{
					pillar.pillarDirection = CardinalDirection.East;
				}
			}
			else
			{
				if (pillar.pillarDirection == CardinalDirection.North)
				{
					pillar.pillarDirection = CardinalDirection.West;
				}
				else if (pillar.pillarDirection == CardinalDirection.East)
				{
					pillar.pillarDirection = CardinalDirection.North;
				}
				else if (pillar.pillarDirection == CardinalDirection.South)
				{
					pillar.pillarDirection = CardinalDirection.East;
				}
				else if (pillar.pillarDirection == CardinalDirection.West)
				{
					pillar.pillarDirection = CardinalDirection.South;
				}
			}
		}

		// The width is measured from the panels' current world positions, which this method does
		// not move. The shift therefore uses the X extent as it stands when the call is made.
		Vector2 gridWidthByFloorPanels = GetRoomGridWidthByFloorPanels();
		if (Mathf.RoundToInt(gridWidthByFloorPanels.x) > 1)
		{
			MovePivot(Vector3.right, Mathf.RoundToInt(gridWidthByFloorPanels.x) - 1);
		}
    }

    #endregion

    /// <summary>
    /// Moves the room's pivot without moving its contents. Each child is pushed direction × 3.5 ×
    /// count in world space, then the root moves back by the same amount, so the children end where
    /// they started. Example: count 2 along Vector3.right moves the children +7 and then the root
    /// −7, a net root move of −7 on X with the children unchanged.
    /// </summary>
    private void MovePivot(Vector3 direction, int count)
    {
        // The children are copied into a list first because each SetParent takes a child out of
        // this transform and re-appends it, which would shift the indices during an index loop.
        // Re-appending in the original order keeps the sibling order the same.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i).gameObject);
        }

        foreach (var child in children)
        {
            child.transform.SetParent(transform.parent);
            // 3.5 is the same cell size GetRoomGridWidthByFloorPanels divides panel spacing by, so
            // count is measured in floor cells.
            child.transform.position += direction * 3.5f * count;
            child.transform.SetParent(transform);
        }

        transform.position += -direction * 3.5f * count;
    }

	/// <summary>
	/// Returns the room's bounding-box size in floor cells on X (x) and Z (y) from the panels'
	/// world positions. Gaps count, so an L-shaped room reports its full box. Example: x from 0 to
	/// 7 and z from 0 to 10.5 give (3, 4). With no panels both components are negative infinity,
	/// and the callers' "&gt; 1" checks then skip the pivot shift.
	/// </summary>
	private Vector2 GetRoomGridWidthByFloorPanels()
	{
		// Get Corners
		float minX = float.PositiveInfinity;
		float maxX = float.NegativeInfinity;
        float minZ = float.PositiveInfinity;
        float maxZ = float.NegativeInfinity;
		foreach (var floorPanel in GetAllFloorPanels())
		{
			if (floorPanel.transform.position.x < minX)
			{
				minX = floorPanel.transform.position.x;
			}
			if (floorPanel.transform.position.x > maxX)
			{
				maxX = floorPanel.transform.position.x;
            }
            if (floorPanel.transform.position.z < minZ)
            {
                minZ = floorPanel.transform.position.z;
            }
            if (floorPanel.transform.position.z > maxZ)
            {
                maxZ = floorPanel.transform.position.z;
            }
        }

        // The +1 turns the distance between the first and last panel centres into a panel count:
        // two panels 3.5 apart give 3.5 / 3.5 + 1 = 2.
        return new Vector2((maxX - minX) / 3.5f + 1, (maxZ - minZ) / 3.5f + 1);
	}

	#region wall flags

	/// <summary>
	/// Only acts on CigarRoom rooms. For each of its interior doorways that overlaps another room's
	/// interior doorway, the other door's parent takes this room's door rotation, so this room's
	/// door is the reference and the neighbour's is changed. Both doorways are expected to contain
	/// a DoorObject.
	/// </summary>
	public void OverrideDoorRotations(List<ProceduralRoom> rooms)
    {
        if (GetFinalProceduralRoomType() == ProceduralRoomType.CigarRoom)
        {
            // Find overlapping doors and match their rotations.
            List<ProceduralWall> doorWalls = GetAllWalls().Where(x => x.wallType == WallSectionType.wall_doorway).ToList();
            foreach (var wall in doorWalls)
            {
                // The second argument is passed as false; what it controls lives in
                // ProceduralWall.
                ProceduralWall wallOverlap = wall.IsOverlappingWithDoorOrWindow(rooms, false);
                if (wallOverlap != null && wallOverlap.wallType == WallSectionType.wall_doorway)
                {
                    // The rotation is copied to the parent of each DoorObject, not to the
                    // DoorObject itself.
                    Transform wallOverlapTransform = wallOverlap.GetComponentInChildren<DoorObject>().transform.parent;
                    Transform wallTransform = wall.GetComponentInChildren<DoorObject>().transform.parent;
                    if (wallTransform.eulerAngles != wallOverlapTransform.eulerAngles)
                    {
                        wallOverlapTransform.eulerAngles = wallTransform.eulerAngles;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Removes walls that have an UpperFloor remove condition and sit above world y = 0. They are
	/// dropped from the direction lists in the same call, so later reads of the lists no longer
	/// return them.
	/// </summary>
	public void RemoveFlaggedWalls()
	{
		// Make sure to remove references to these walls as well because of how saving works
		List<ProceduralWall> removeWalls = new List<ProceduralWall>();
		foreach (var wall in GetAllWalls())
		{
			foreach (var wallRemover in wall.RemoveWallConditions)
			{
				if (wallRemover.houseGenerationBoundType == HouseGenerationBoundType.UpperFloor)
				{
					// The check uses world height, so the same wall prefab is kept on the ground
					// floor and removed upstairs.
					if (wall.transform.position.y > 0)
					{
						removeWalls.Add(wall);
					}
				}
			}
		}

		// Destroy takes effect at the end of the frame, so the objects stay in the scene briefly.
		// They are already gone from the lists once this method returns.
		removeWalls.ForEach(x => Destroy(x.gameObject));
		// The outer loop repeats the same removals once per direction key. After the first pass
		// List.Remove finds nothing and returns false.
		foreach (var wallKeyValue in walls)
		{
			foreach (var removeWall in removeWalls)
			{
				walls[removeWall.direction].Remove(removeWall);
			}
		}
	}

	/// <summary>
	/// Destroys every wall except interior doorways, exterior doorways and exterior double
	/// doorways, and removes them from the indices. Arches and windows go with the plain walls.
	/// Walls are collected first because removing from a list while enumerating it throws.
	/// </summary>
	public void RemoveAllWallsExludingDoors()
	{
		// Make sure to remove references to these walls as well because of how saving works
		List<ProceduralWall> removeWalls = new List<ProceduralWall>();
		foreach (List<ProceduralWall> wallList in walls.Values)
		{
			foreach (var wall in wallList)
			{
				if (wall.wallType == WallSectionType.wall_doorway || wall.wallType == WallSectionType.wall_exterior_doorway ||
					wall.wallType == WallSectionType.wall_exterior_double_doorway)
				{
					continue;
				}

				removeWalls.Add(wall);
			}
		}

		removeWalls.ForEach(x => Destroy(x.gameObject));
		foreach (var wallKeyValue in walls)
		{
			foreach (var removeWall in removeWalls)
			{
				walls[removeWall.direction].Remove(removeWall);
			}
		}
	}

	#endregion

	/// <summary>
	/// If the wall's current direction has no key, nothing happens, not even the destroy. With
	/// destroyGo false the object stays in the scene and only leaves this room's index.
	/// </summary>
	public void RemoveWall(ProceduralWall wall, bool destroyGo = true)
    {
        CardinalDirection direction = wall.direction;
        if (walls.ContainsKey(direction))
        {
            if (destroyGo)
            {
                GameObject.Destroy(wall.gameObject);
            }

            walls[direction].Remove(wall);
        }
    }

    /// <summary>
    /// Example: roomType Dynamic with DynamicType Kitchen reports Kitchen. Any other roomType is
    /// reported as it is.
    /// </summary>
    public ProceduralRoomType GetFinalProceduralRoomType()
    {
        return roomType == ProceduralRoomType.Dynamic ? DynamicType : roomType;
    }

    /// <summary>
    /// Destroys every indexed pillar and drops every key, so GetAllPillars returns an empty list
    /// until SetupRoom indexes them again.
    /// </summary>
    public void RemoveAllPillars()
    {
        foreach (List<ProceduralPillar> pillarList in pillars.Values)
        {
            foreach (var pillar in pillarList)
            {
                GameObject.Destroy(pillar.gameObject);
            }
        }
        pillars.Clear();
    }

    /// <summary>
    /// Same rules as RemoveWall: the lookup uses the pillar's current pillarDirection, and a
    /// missing key makes the call do nothing.
    /// </summary>
    public void RemovePillar(ProceduralPillar pillar, bool destroyGo = true)
    {
        CardinalDirection direction = pillar.pillarDirection;
        if (pillars.ContainsKey(direction))
        {
            if (destroyGo)
            {
                GameObject.Destroy(pillar.gameObject);
            }

            pillars[direction].Remove(pillar);
        }
    }

    #region controlling visibility

    /// <summary>
    /// Walls flagged isControlledBySpecificWallToggle are skipped, because their visibility is
    /// driven elsewhere. All furniture in the room follows state whatever directions were given,
    /// even when none are.
    /// </summary>
    public void ShowWalls(bool state, params CardinalDirection[] directions)
    {
        foreach (var wall in GetWalls(directions).Where(x => !x.isControlledBySpecificWallToggle))
        {
            wall.Show(state, false);
        }

        // Furniture is toggled as a whole room, not by the wall directions shown.
        ShowFurniture(state);
    }
    /// <summary>
    /// Uses the same toggle exclusion as ShowWalls but leaves furniture alone.
    /// </summary>
    public void ShowPillars(bool state, params CardinalDirection[] directions)
    {
        foreach (var pillar in GetPillars(directions).Where(x => !x.isControlledBySpecificWallToggle))
        {
            pillar.Show(state);
        }
    }

    #endregion

    /// <summary>
    /// Returns a new list on every call. Its order follows the dictionary's enumeration, not the
    /// order of the directions written here.
    /// </summary>
    public List<ProceduralWall> GetAllWalls()
    {
        return GetWalls(CardinalDirection.North, CardinalDirection.South, CardinalDirection.West, CardinalDirection.East);
    }

    /// <summary>
    /// Unlike the params overload, this version groups its results in the order of the given list,
    /// and a direction listed twice adds its walls twice.
    /// </summary>
    public List<ProceduralWall> GetWalls(List<CardinalDirection> directions)
    {
        List<ProceduralWall> walls = new List<ProceduralWall>();
        foreach (var direction in directions)
        {
            walls.AddRange(GetWalls(new CardinalDirection[] { direction }));
        }
        return walls;
    }

    /// <summary>
    /// Each key of this.walls is visited once, so repeated directions in the arguments add nothing
    /// extra.
    /// </summary>
    public List<ProceduralWall> GetWalls(params CardinalDirection[] directions)
    {
        List<ProceduralWall> walls = new List<ProceduralWall>();
        foreach (KeyValuePair<CardinalDirection, List<ProceduralWall>> direction in this.walls)
        {
            if (directions.Contains(direction.Key))
            {
                walls.AddRange(direction.Value);
            }
        }
        return walls;
    }

    public List<ProceduralPillar> GetAllPillars()
    {
        return GetPillars(CardinalDirection.North, CardinalDirection.South, CardinalDirection.West, CardinalDirection.East);
    }

    /// <summary>
    /// This is the live internal list, not a copy.
    /// </summary>
    public List<ProceduralFloorPanel> GetAllFloorPanels()
    {
        return floorPanels;
    }

    /// <summary>
    /// Afterwards the room has no panels, so GetRoomGridWidthByFloorPanels returns negative
    /// infinities and IsCutoutRoom returns false.
    /// </summary>
    public void RemoveAllFloorPanels()
    {
        foreach (var floorPanel in floorPanels)
        {
            GameObject.Destroy(floorPanel.gameObject);
        }
        floorPanels.Clear();
    }

    public List<ProceduralPillar> GetPillars(List<CardinalDirection> directions)
    {
        List<ProceduralPillar> pillars = new List<ProceduralPillar>();
        foreach (var direction in directions)
        {
            pillars.AddRange(GetPillars(new CardinalDirection[] { direction }));
        }
        return pillars;
    }

    /// <summary>
    /// Same contract as GetWalls(params): dictionary order, each direction at most once.
    /// </summary>
    public List<ProceduralPillar> GetPillars(params CardinalDirection[] directions)
    {
        List<ProceduralPillar> pillars = new List<ProceduralPillar>();
        foreach (KeyValuePair<CardinalDirection, List<ProceduralPillar>> direction in this.pillars)
        {
            if (directions.Contains(direction.Key))
            {
                pillars.AddRange(direction.Value);
            }
        }
        return pillars;
    }

    /// <summary>
    /// Uses the bounds centre of the first collider RoomInfo reports, with y replaced by the room's
    /// own height so the value sits on the room's floor level.
    /// </summary>
    public Vector3 GetCenterOfRoom()
    {
        var center = roomInfo.GetColliders().First().bounds.center;
        center.y = transform.position.y;
        return center;
    }

    #region lights

    /// <summary>
    /// The null check is defensive; the field is initialised at declaration.
    /// </summary>
    public void ShowFloorPanels(bool state)
    {
        if (floorPanels != null)
        {
            foreach (var floorPanel in floorPanels)
            {
                floorPanel.Show(state);
            }
        }
    }

    #endregion

    #region show furniture

    /// <summary>
    /// Furniture under a specific wall toggle is excluded. fromExternalDynamics is passed through
    /// to each piece unchanged.
    /// </summary>
    public void ShowFurniture(bool state, bool fromExternalDynamics = false)
    {
        if (proceduralFurniture != null)
        {
            foreach (var furniture in proceduralFurniture.Where(x => !x.isControlledBySpecificWallToggle))
            {
                furniture.Show(state, fromExternalDynamics);
            }
        }
    }

    #endregion

    /// <summary>
    /// Includes inactive children and calls Setup on each piece. SetupRoomForTestingLevelEditor
    /// takes only active furniture and does not call Setup.
    /// </summary>
    public void SetupProceduralFurniture()
    {
        // Later furniture theming and utility selection work on exactly the pieces found here.
        proceduralFurniture = GetComponentsInChildren<ProceduralFurniture>(true).ToList();
        proceduralFurniture.ForEach(x => x.Setup());
    }

    #region setting up room

    /// <summary>
    /// Rebuilds the wall, pillar and floor-panel indices from active children. For a real room it
    /// then copies settings from room, the source layout room, and builds its RoomInfo and
    /// WallToggle volumes. Otherwise it can read house info and fills in CreationOrder. room is
    /// only read on the real-room path.
    /// </summary>
    public void SetupRoom(bool isRealRoom, ProceduralRoom room, bool setupHouseInfo = false)
    {
        this.isRealRoom = isRealRoom;
        // The indices are cleared first, so calling this again replaces the old contents instead
        // of adding duplicates.
        walls.Clear();
        pillars.Clear();
        floorPanels.Clear();

        // Setup Local Walls
        foreach (var wall in gameObject.GetAllComponents<ProceduralWall>())
        {
            // activeSelf checks only the object's own flag, so a child under an inactive parent is
            // still indexed if its own flag is on.
            if (!wall.gameObject.activeSelf)
            {
                continue;
            }

            if (!walls.ContainsKey(wall.direction))
            {
                walls[wall.direction] = new List<ProceduralWall>();
            }

            walls[wall.direction].Add(wall);
            // Walls get a back-reference to this room; pillars and panels do not.
            wall.room = this;
        }

        // Setup Local Pillars
        foreach (var pillar in gameObject.GetAllComponents<ProceduralPillar>())
        {
            if (!pillar.gameObject.activeSelf)
            {
                continue;
            }

            if (!pillars.ContainsKey(pillar.pillarDirection))
            {
                pillars[pillar.pillarDirection] = new List<ProceduralPillar>();
            }

            pillars[pillar.pillarDirection].Add(pillar);
        }

        // Setup Local Floor Panels
        foreach (var floorPanel in gameObject.GetAllComponents<ProceduralFloorPanel>())
        {
            if (!floorPanel.gameObject.activeSelf)
            {
                continue;
            }

            // Each panel is set up before it is stored, so everything read from floorPanels has
            // already had Setup run.
            floorPanel.Setup();
            floorPanels.Add(floorPanel);
        }

        // CreateRoomInfo and CreateWallToggle both measure the floor panels gathered above, so
        // panel indexing has to come first.
        if (isRealRoom)
        {
            roomType = room.roomType;
            MustConnectTo = room.MustConnectTo;
            DynamicType = room.DynamicType;
            CreationOrder = room.CreationOrder;
            IsOutside = room.IsOutside;
            CantSpawnEnemies = room.CantSpawnEnemies;
            CantSpawnKeys = room.CantSpawnKeys;
            // Both lookups start from the source room's hierarchy, not from this object.
            proceduralHouseLayout = room.gameObject.GetComponentInParentRecursive<ProceduralHouseLayout>();
            houseGenerationBoundType = room.GetComponentInParent<ProceduralHouseStory>().houseGenerationBounds.houseGenerationBoundType; 
            CreateRoomInfo(proceduralHouseLayout);
            CreateWallToggle(proceduralHouseLayout);
        }
        else
        {
            // Without setupHouseInfo, proceduralHouseLayout keeps whatever it held, which changes
            // which rule set FlipPillarToFaceInwards uses.
            if (setupHouseInfo)
            {
                proceduralHouseLayout = gameObject.GetComponentInParentRecursive<ProceduralHouseLayout>();
                houseGenerationBoundType = GetComponentInParent<ProceduralHouseStory>().houseGenerationBounds.houseGenerationBoundType;
            }

            // Example: an unassigned room that is the third child of its parent gets CreationOrder
            // 2.
            if (CreationOrder == -1)
            {
                CreationOrder = transform.GetSiblingIndex();
            }
        }
    }

    #endregion

    /// <summary>
    /// Lowercase "roominfo" and "walltoggle" children mark premade volumes. The capitalised
    /// "RoomInfo" and "WallToggle" objects are the ones this class generates. Only generated
    /// volumes are mirrored, by negating their X scale; premade ones are left alone. Y and Z scale
    /// are set to 1, and calling this twice restores the original X sign.
    /// </summary>
    public void FlipRoomInfoAndWallToggleColliders()
    {
        if (transform.FindChild("roominfo") == null)
        {
            // This path needs roomInfo to be assigned.
            roomInfo.transform.localScale = new Vector3(roomInfo.transform.localScale.x * -1, 1, 1);
        }
        if (transform.FindChild("walltoggle") == null)
        {
            var wallToggleTransform = transform.FindChild("WallToggle");
            wallToggleTransform.localScale = new Vector3(wallToggleTransform.localScale.x * -1, 1, 1);
        }
    }

    /// <summary>
    /// Builds the trigger volume that marks the room's floor area. A lowercase "roominfo" child is
    /// reused with all its box colliders. Otherwise a collider is fitted to the floor panels, and
    /// hallways get two colliders in a cross. All colliders end up as triggers on the RoomColliders
    /// layer, child colliders report back through RoomInfoChild, and a matching fail-safe volume is
    /// built underneath.
    /// </summary>
    private void CreateRoomInfo(ProceduralHouseLayout houseLayout)
    {
        GameObject roomInfoGo = null;
        if (transform.FindChild("roominfo") == null)
        {
            // Collider 1
            roomInfoGo = new GameObject("RoomInfo");
            roomInfoGo.transform.SetParent(transform);
            roomInfoGo.transform.localScale = Vector3.one;
            roomInfoGo.transform.position = transform.position;
            roomInfo = roomInfoGo.GetOrAddComponent<RoomInfo>();
            List<Renderer> floorPanelRenderers = new List<Renderer>();
            foreach (ProceduralFloorPanel floorPanel in GetAllFloorPanels())
            {
                // Each panel must have a "floor5_lrg" child with a Renderer; its world bounds are
                // what the collider encloses.
                floorPanelRenderers.Add(floorPanel.transform.FindChild("floor5_lrg").GetComponent<Renderer>());
            }
            // A hallway gets one collider along its most filled X column and one along its most
            // filled Z row. Counts start at 2 on first sight, but only their relative sizes matter
            // for Max. Example: panels at x = 0, 0, 0, 3.5 count {0:4, 3.5:2}, so x = 0 wins. Ties
            // go to the first key in dictionary order, and positions must match as exact floats.
            if (roomType == ProceduralRoomType.Hallway)
            {
                Dictionary<float, int> xcolliders = new Dictionary<float, int>();
                Dictionary<float, int> zcolliders = new Dictionary<float, int>();
                // get axis with most count occurences
                foreach (var renderer in floorPanelRenderers)
                {
                    if (!xcolliders.ContainsKey(renderer.transform.position.x))
                    {
                        xcolliders.Add(renderer.transform.position.x, 1);
                    }
                    xcolliders[renderer.transform.position.x] = xcolliders[renderer.transform.position.x] + 1;
                    if (!zcolliders.ContainsKey(renderer.transform.position.z))
                    {
                        zcolliders.Add(renderer.transform.position.z, 1);
                    }
                    zcolliders[renderer.transform.position.z] = zcolliders[renderer.transform.position.z] + 1;
                }
                int mostX = xcolliders.Values.Max();
                int mostZ = zcolliders.Values.Max();
                // FirstOrDefault returns the first key that reaches the maximum count.
                var mostXPosition = xcolliders.FirstOrDefault(x => x.Value == mostX).Key;
                var mostZPosition = zcolliders.FirstOrDefault(x => x.Value == mostZ).Key;
                { // X col
                    List<Renderer> myList = new List<Renderer>();
                    // All panels in the winning X column: a strip running along Z.
                    foreach (var item in floorPanelRenderers.Where(panel => panel.transform.position.x == mostXPosition))
                    {
                        myList.Add(item);
                    }
                    roomInfo.AddProcedurallyGeneratedCollider(FitColliderToFloorPanels(roomInfoGo, myList));
                    myList.Clear();
                }
                {// Z col
                    // The second collider needs its own GameObject because
                    // FitColliderToFloorPanels uses GetOrAddComponent, which on roomInfoGo would
                    // return and overwrite the first collider.
                    GameObject roomInfoGoNew = new GameObject("RoomInfoChild");
                    roomInfoGoNew.transform.SetParent(roomInfoGo.transform);
                    roomInfoGoNew.transform.localScale = Vector3.one;
                    roomInfoGoNew.layer = LayerMask.NameToLayer(Layers.RoomColliders);
                    roomInfoGoNew.transform.position = transform.position;

                    List<Renderer> myList = new List<Renderer>();
                    foreach (var item in floorPanelRenderers.Where(panel => panel.transform.position.z == mostZPosition))
                    {
                        myList.Add(item);
                    }
                    roomInfo.AddProcedurallyGeneratedCollider(FitColliderToFloorPanels(roomInfoGoNew, myList));
                }
            }
            else
            {
                // A room that is not a hallway gets one box around all of its panels.
                roomInfo.AddProcedurallyGeneratedCollider(FitColliderToFloorPanels(roomInfoGo, floorPanelRenderers));
            }
        }
        else
        {
            foundPremadeRoomInfo = true;
            roomInfoGo = transform.FindChild("roominfo").gameObject;
            roomInfo = roomInfoGo.GetOrAddComponent<RoomInfo>();
            // Every box collider under the premade object, including nested ones, is registered
            // with RoomInfo.
            roomInfoGo.GetComponentsInChildren<BoxCollider>().ToList().ForEach(coll =>
            {
                roomInfo.AddProcedurallyGeneratedCollider(coll);
            });
        }

        roomInfoGo.layer = LayerMask.NameToLayer(Layers.RoomColliders);

        roomInfoGo.GetAllComponents<BoxCollider>().ForEach(x =>
        {
            x.isTrigger = true;
        });
        roomInfoGo.SetLayerRecursively(LayerMask.NameToLayer(Layers.RoomColliders));

        // Only colliders on child objects get a RoomInfoChild pointing back at roomInfo: the
        // hallway's Z strip, or nested colliders in a premade volume.
        roomInfoGo.GetComponentsInChildrenWithoutSelf<BoxCollider>().ForEach(x =>
        {
            x.isTrigger = true;
            var roomInfoChild = x.gameObject.AddComponent<RoomInfoChild>();
            roomInfoChild.Setup(roomInfo);
        });

        roomInfo.SetProceduralRoom(this);
        // Unity raises trigger events only when a rigidbody is involved; kinematic keeps physics
        // from moving the volume.
        var roomInfoRigidbody = roomInfoGo.AddComponent<Rigidbody>();
        roomInfoRigidbody.isKinematic = true;
        CreateFailSafeEnemyColliderUnderRooms(roomInfoGo);

    }

    /// <summary>
    /// For every room collider, builds a thin trigger slab under the floor with the same X/Z
    /// footprint, tagged EnemyFallThroughFloorCollider and on the IgnoreRaycast layer. The collider
    /// on the roominfo object itself goes onto the fail-safe root, and child colliders get
    /// fail-safe children with matching transforms. The fail-safe root is a sibling of roominfo
    /// under the room.
    /// </summary>
    private void CreateFailSafeEnemyColliderUnderRooms(GameObject roomInfoGo)
    {
        GameObject failsafeGo = new GameObject("failsafe_enemy_collider");
        failsafeGo.transform.SetParent(roomInfoGo.transform.parent);
        failsafeGo.transform.position = roomInfoGo.transform.position;
        failsafeGo.transform.rotation = roomInfoGo.transform.rotation;
        failsafeGo.transform.localScale = roomInfoGo.transform.localScale;
        failsafeGo.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);

		// Inactive colliders are included, so disabled parts of a premade volume still get a slab.
		foreach (BoxCollider roomCollider in roomInfoGo.GetComponentsInChildren<BoxCollider>(true))
        {
            GameObject cachedGo = failsafeGo;

            if (roomCollider.gameObject != roomInfoGo.gameObject)
            {
                GameObject failSafeGoChild = new GameObject("failsafe_enemy_collider_child");
                failSafeGoChild.layer = LayerMask.NameToLayer(Layers.IgnoreRaycast);
                failSafeGoChild.transform.SetParent(failsafeGo.transform);
                failSafeGoChild.transform.position = roomCollider.transform.position;
                failSafeGoChild.transform.rotation = roomCollider.transform.rotation;
                failSafeGoChild.transform.localScale = roomCollider.transform.localScale;
                cachedGo = failSafeGoChild;
            }

            BoxCollider failsafeCollider = cachedGo.GetOrAddComponent<BoxCollider>();
            failsafeCollider.tag = Tags.EnemyFallThroughFloorCollider;
            // Example: a room collider centred at (2, 1.5, 3) with size (7, 3, 10.5) gives a slab
            // centred at (2, -0.5, 3) with size (7, 0.2, 10.5).
            failsafeCollider.center = new Vector3(roomCollider.center.x, -0.5f, roomCollider.center.z);
            failsafeCollider.size = new Vector3(roomCollider.size.x, 0.2f, roomCollider.size.z);
            failsafeCollider.isTrigger = true;
        }
    }

    /// <summary>
    /// Fits one trigger box around the given renderers' world bounds, then forces a fixed height of
    /// 3 centred at local y 1.5, so the box spans local y 0 to 3. The first renderer seeds the
    /// bounds, so the zero-size starting value at the origin is never included. With an empty list
    /// the centre ends up at minus the object's position and the X/Z size is zero.
    /// </summary>
    private Collider FitColliderToFloorPanels(GameObject roomInfoGo, List<Renderer> floorPanelRenderers)
    {
        BoxCollider collider = roomInfoGo.GetOrAddComponent<BoxCollider>();
        collider.isTrigger = true;

        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        bool isStartBounds = false;
        foreach (var floorPanelRenderer in floorPanelRenderers)
        {
            if (isStartBounds)
            {
                bounds.Encapsulate(floorPanelRenderer.bounds);
            }
            else
            {
                bounds = floorPanelRenderer.bounds;
                isStartBounds = true;
            }
        }

        // The world centre becomes a local offset by subtracting the object's position only. This
        // matches the local frame when the object has no rotation and unit scale, which the
        // callers set up before calling.
        collider.center = bounds.center - roomInfoGo.transform.position;
        collider.center = new Vector3(collider.center.x, 1.5f, collider.center.z);
        collider.size = bounds.size;
        collider.size = new Vector3(collider.size.x, 3, collider.size.z);

        return collider;
    }

    /// <summary>
    /// Gives the room a WallToggle trigger on the IgnoreRaycast layer with a RoomWallToggler
    /// attached. A premade lowercase "walltoggle" child is reused as it is. Otherwise a box is
    /// sized from the room's panel grid enlarged by two cells, plus a 14-unit margin.
    /// </summary>
    private void CreateWallToggle(ProceduralHouseLayout houseLayout)
    {
        bool configuringExistingGameObject = false;
        GameObject wallToggleGo = null;
        if (transform.FindChild("walltoggle") == null)
        {
            wallToggleGo = new GameObject("WallToggle");
            wallToggleGo.transform.SetParent(transform);
            wallToggleGo.transform.localScale = Vector3.one;
            BoxCollider wallToggleCollider = wallToggleGo.AddComponent<BoxCollider>();
            Vector2 leftCorner = Vector2.zero;
            Vector2 rightCorner = Vector2.zero;
            float leftCornerDistance = 99999;
            float rightCornerDistance = 99999;
            Vector2 negativeInfinity = new Vector2(-10000f, -10000f);
            Vector2 positiveInfinity = new Vector2(10000f, 10000f);
            foreach (var floorPanel in GetComponentsInChildren<ProceduralFloorPanel>())
            {
                if (Vector2.Distance(negativeInfinity, new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z)) < leftCornerDistance)
                {
                    leftCornerDistance = Vector2.Distance(negativeInfinity, new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z));
                    leftCorner = new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z);
                }
                if (Vector2.Distance(positiveInfinity, new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z)) < rightCornerDistance)
                {
                    rightCornerDistance = Vector2.Distance(positiveInfinity, new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z));
                    rightCorner = new Vector2(floorPanel.transform.localPosition.x, floorPanel.transform.localPosition.z);
                }
            }
            // Get Measurements From Top Left and Right
            var xgrids = Mathf.Abs(leftCorner.x - rightCorner.x);
            var zgrids = Mathf.Abs(leftCorner.y - rightCorner.y);

            // The 14-unit margin is added to the box size on X and Z, and half of it shifts the
            // centre.
            float roomWallHeight = 14f;

            // Get Measurements By Corners
            var gridWidthByFloorPanels = GetRoomGridWidthByFloorPanels();

            
            // Expand By 2 Grids To Make Sure The Outside Escape Rooms Are Loaded
            gridWidthByFloorPanels += new Vector2(2f, 2f);

            // Example: a 3×4-cell room becomes 5×6 after the +2. Centre x = 5·3.5/2 − 1.75 + 7 =
            // 14, centre z = 6·3.5/2 − 8.75 − 7 = −5.25. Size = (5·3.5 + 14, 3, 6·3.5 + 14) =
            // (31.5, 3, 35).
            wallToggleCollider.center = new Vector3(((gridWidthByFloorPanels.x * 3.5f) / 2) - (3.5f / 2) + (roomWallHeight / 2), 1.5f, ((gridWidthByFloorPanels.y * 3.5f) / 2) - (3.5f * 2.5f) - (roomWallHeight / 2));
            wallToggleCollider.size = new Vector3((gridWidthByFloorPanels.x * 3.5f) + roomWallHeight, 3, (gridWidthByFloorPanels.y * 3.5f) + roomWallHeight);

        }
        else
        {
            configuringExistingGameObject = true;
            wallToggleGo = transform.FindChild("walltoggle").gameObject;
        }

        // Both branches add a RoomWallToggler, including to a premade walltoggle object.
        RoomWallToggler wallToggler = wallToggleGo.AddComponent<RoomWallToggler>();
        wallToggleGo.GetAllComponents<BoxCollider>().ForEach(x =>
        {
            x.isTrigger = true;
        });

        wallToggleGo.SetLayerRecursively(LayerMask.NameToLayer(Layers.IgnoreRaycast));
        wallToggleGo.GetComponentsInChildrenWithoutSelf<BoxCollider>().ToList().ForEach(x =>
        {
            x.isTrigger = true;
        });

        // The generated centre was computed in the room's local frame, so the object is placed at
        // the room origin.
        wallToggleGo.transform.position = transform.position;
    }

    /// <summary>
    /// Index setup for the level-editor test path. Unlike SetupRoom it appends to the existing
    /// indices without clearing them, sets no wall.room, turns forceEntranceDoor doorways into
    /// exterior double doorways, and collects only active furniture without calling Setup. It
    /// expects the indices to be empty when it is called.
    /// </summary>
    private void SetupRoomForTestingLevelEditor()
    {
        // Setup Local Walls
        foreach (var wall in gameObject.GetAllComponents<ProceduralWall>())
        {
            if (!wall.gameObject.activeSelf)
            {
                continue;
            }

            if (!walls.ContainsKey(wall.direction))
            {
                walls[wall.direction] = new List<ProceduralWall>();
            }

            // Only interior doorways flagged forceEntranceDoor are converted, and the conversion
            // happens before the wall is indexed.
            if (wall.forceEntranceDoor && wall.wallType == WallSectionType.wall_doorway)
            {
                wall.SetWallTypeGame(WallSectionType.wall_exterior_double_doorway);
            }

            walls[wall.direction].Add(wall);
        }

        // Setup Local Pillars
        foreach (var pillar in gameObject.GetAllComponents<ProceduralPillar>())
        {
            if (!pillar.gameObject.activeSelf)
            {
                continue;
            }

            if (!pillars.ContainsKey(pillar.pillarDirection))
            {
                pillars[pillar.pillarDirection] = new List<ProceduralPillar>();
            }

            pillars[pillar.pillarDirection].Add(pillar);
        }

        // Setup Local Floor Panels
        foreach (var floorPanel in gameObject.GetAllComponents<ProceduralFloorPanel>())
        {
            if (!floorPanel.gameObject.activeSelf)
            {
                continue;
            }

            floorPanel.Setup();
            floorPanels.Add(floorPanel);
        }

        proceduralFurniture = GetComponentsInChildren<ProceduralFurniture>().ToList();
    }

	/// <summary>
	/// Applies structure themes to walls, pillars, doorway floor strips, floor panels and the floor
	/// mesh surface. Bathroom, Ensuite and BathroomToilet use the bathroom stats, Kitchen uses the
	/// kitchen floor stats, and every other type uses the general stats. Walls and pillars are
	/// skipped when their stats are null; floor panels receive their floor stats even when null.
	/// </summary>
	private void HandleLoadingFinalStructuralThemes(ProceduralLevelStats proceduralLevelStats, ProceduralStructureStats structureStats, ProceduralKitchenStats kitchenStats, ProceduralBathroomStats bathroomStats,
		ProceduralExteriorStats exteriorStats, ProceduralFloorStats generalFloorStats, ProceduralFloorStats bathroomFloorStats, ProceduralFloorStats kitchenFloorStats)
	{
		ProceduralRoomType proceduralRoomType = GetFinalProceduralRoomType();

		// Loop Walls
		foreach (var wall in GetAllWalls())
		{
			switch (proceduralRoomType)
			{
				case ProceduralRoomType.Bathroom:
				case ProceduralRoomType.Ensuite:
				case ProceduralRoomType.BathroomToilet:
				{
					if (bathroomStats != null)
					{
						wall.LoadFinalWall(bathroomStats, exteriorStats);
					}
					break;
				}

				default:
				{
					if (structureStats != null)
					{
						wall.LoadFinalWall(structureStats, exteriorStats);
					}
					break;
				}
			}
		}

		// Loop Pillars
		foreach (var pillar in GetAllPillars())
		{
			switch (proceduralRoomType)
			{
				case ProceduralRoomType.Bathroom:
				case ProceduralRoomType.Ensuite:
				case ProceduralRoomType.BathroomToilet:
				{
					if (bathroomStats != null)
					{
						// IsCutoutRoom regroups every floor panel on each call, so it runs once
						// per pillar.
						pillar.LoadFinalPillar(bathroomStats, exteriorStats, IsCutoutRoom());
					}
					break;
				}

				default:
				{
					if (structureStats != null)
					{
						pillar.LoadFinalPillar(structureStats, exteriorStats, IsCutoutRoom());
					}
					break;
				}
			}
		}

		// Loop Base Segments
		{
			// Doorway and arch walls, and arch pillars, always take their floor strips from the
			// general floor stats, even in bathrooms and kitchens.
			var wallsWithDoorsArch = GetAllWalls().Where(x => x.wallType == WallSectionType.wall_doorway || x.wallType == WallSectionType.wall_exterior_doorway || x.wallType == WallSectionType.wall_arch ||
															 x.wallType == WallSectionType.wall_half_arch || x.wallType == WallSectionType.wall_exterior_double_doorway);
			foreach (var wallDoor in wallsWithDoorsArch)
			{
				wallDoor.LoadFinalFloorSegments(generalFloorStats);
			}
			var pillarArch = GetAllPillars().Where(x => x.pillarType == PillarSectionType.pillar_arch);
			foreach (var pillarDoor in pillarArch)
			{
				pillarDoor.LoadFinalFloorSegments(generalFloorStats);
			}
		}

		// Loop Floor
		foreach (var floorPanel in GetAllFloorPanels())
		{
			switch (proceduralRoomType)
			{
				case ProceduralRoomType.Bathroom:
				case ProceduralRoomType.Ensuite:
				case ProceduralRoomType.BathroomToilet:
				{
					floorPanel.LoadFinalFloors(bathroomFloorStats);
					break;
				}

				default:
				{
					if (proceduralRoomType == ProceduralRoomType.Kitchen)
					{
						floorPanel.LoadFinalFloors(kitchenFloorStats);
					}
					else
					{
						floorPanel.LoadFinalFloors(generalFloorStats);
					}
					break;
				}
			}
		}

		// Loop Floor Surface Mesh Collider
		if (floorMeshColliderGo != null)
		{
			// The chosen floor stats must be non-null on this path, because their surfaceInfo is
			// read directly.
			switch (proceduralRoomType)
			{
				case ProceduralRoomType.Bathroom:
				case ProceduralRoomType.Ensuite:
				case ProceduralRoomType.BathroomToilet:
				{
					floorMeshColliderGo.GetComponent<SurfaceInfo>().surfaceInfoStats = bathroomFloorStats.surfaceInfo;
					break;
				}

				default:
				{
					if (proceduralRoomType == ProceduralRoomType.Kitchen)
					{
						floorMeshColliderGo.GetComponent<SurfaceInfo>().surfaceInfoStats = kitchenFloorStats.surfaceInfo;
					}
					else
					{
						floorMeshColliderGo.GetComponent<SurfaceInfo>().surfaceInfoStats = generalFloorStats.surfaceInfo;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Picks one theme per furniture family for the whole room, so every chair and table in a
	/// family matches, and falls back to a fixed default when no theme type is selected. Cabinet
	/// furniture is excluded from the family passes and themed only in the cabinet pass. Decor
	/// options are resolved last.
	/// </summary>
	private void HandleLoadingFinalFurnitureThemes(ProceduralLevelStats proceduralLevelStats, ProceduralStructureStats structureStats, ProceduralKitchenStats kitchenStats)
	{
		ProceduralRoomType proceduralRoomType = GetFinalProceduralRoomType();

		// Loop Sittings
		List<ProceduralKitchenSittingThemeType> kitchenSittingTypes = proceduralLevelStats.kitchenSittingThemeTypes.GetSelectedTypes();
		// Example: with Plastic and Wood selected, one of the two is drawn once and applied to
		// every kitchen chair and table. With nothing selected, Plastic is used.
		ProceduralKitchenSittingThemeType selectedKitchenSittingType = kitchenSittingTypes.Count <= 0 ? ProceduralKitchenSittingThemeType.Plastic : kitchenSittingTypes.RandomElement();
		foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.KitchenChair || x.furnitureType == FurnitureType.KitchenTable)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, selectedKitchenSittingType);
		}

		List<ProceduralDiningSittingThemeType> diningSittingTypes = proceduralLevelStats.diningSittingThemeTypes.GetSelectedTypes();
		ProceduralDiningSittingThemeType selectedDiningSittingType = diningSittingTypes.Count <= 0 ? ProceduralDiningSittingThemeType.Plastic : diningSittingTypes.RandomElement();
		foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.DiningChair || x.furnitureType == FurnitureType.DiningTable)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, selectedDiningSittingType);
		}

		// Outdoor seating is themed only when IsOutside is false.
		if (!IsOutside)
		{
			List<ProceduralOutdoorSittingThemeType> outdoorSittingTypes = proceduralLevelStats.outdoorSittingThemeTypes.GetSelectedTypes();
			ProceduralOutdoorSittingThemeType selectedOutdoorSittingType = outdoorSittingTypes.Count <= 0 ? ProceduralOutdoorSittingThemeType.PlasticCyan : outdoorSittingTypes.RandomElement();
			foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.OutdoorChair || x.furnitureType == FurnitureType.OutdoorTable)))
			{
				furniture.LoadFinalFurniture(proceduralLevelStats, selectedOutdoorSittingType);
			}
		}

		// Loop Couchs
		List<ProceduralCouchThemeType> couchTypes = proceduralLevelStats.couchThemeTypes.GetSelectedTypes();
		ProceduralCouchThemeType selectedCouchType = couchTypes.Count <= 0 ? ProceduralCouchThemeType.Dark : couchTypes.RandomElement();
		foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.ArmChair || x.furnitureType == FurnitureType.DoubleCouch)))
		{
			furniture.LoadFinalFurniture(proceduralLevelStats, selectedCouchType);
		}

		// Cabinet Override
		List<ProceduralCabinetThemeType> cabinetTypes = proceduralRoomType == ProceduralRoomType.Bedroom ? proceduralLevelStats.bedroomCabinetThemeTypes.GetSelectedTypes() :
				proceduralLevelStats.cabinetThemeTypes.GetSelectedTypes();
		// Only the final type Bedroom uses the bedroom cabinet list; every other type,
		// BedroomMaster included, uses the general list. The one chosen type is shared by bedside
		// tables and cabinets.
		ProceduralCabinetThemeType selectedCabinetType = cabinetTypes.Count <= 0 ? ProceduralCabinetThemeType.DarkWood : cabinetTypes.RandomElement();

		// BedsideTable
		foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && x.furnitureType == FurnitureType.BedsideTable))
		{
			furniture.LoadFinalFurnitureBedsideTable(proceduralLevelStats, selectedCabinetType);
		}

		// Cabinets
		foreach (var furniture in proceduralFurniture.Where(x => x.isCabinet))
		{
			furniture.LoadFinalFurnitureCabinets(proceduralLevelStats, selectedCabinetType);
		}

		// Kitchen Sections
		if (kitchenStats != null)
		{
			// A single preset selector is shared by every kitchen section in the room.
			ProceduralKitchenPresetsStats.ProceduralKitchenPresetsSelector presetSelector = new ProceduralKitchenPresetsStats.ProceduralKitchenPresetsSelector(kitchenStats.proceduralKitchenPresetsStats);
			foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && x.furnitureType == FurnitureType.KitchenSection))
			{
				furniture.LoadFinalKitchenSection(proceduralLevelStats, presetSelector);
			}
		}

		// Stairs
		foreach (var furniture in proceduralFurniture.Where(x => !x.isCabinet && (x.furnitureType == FurnitureType.StairsEntrance || x.furnitureType == FurnitureType.StairsHallwayToBasement)))
		{
			// Stairs receive structureStats, which on the test-theme path is null when the level
			// has no structure themes.
			furniture.LoadFinalFurnitureStairs(structureStats);
		}

		// DecorOptions - This should be last, right before we destroy the not spawned decor objects
		{
			// Exactly one randomly chosen child of "decor_options" is activated and the rest are
			// destroyed. Example: three options leave one active and two destroyed; with no
			// container or no children nothing changes.
			List<Transform> decorOptions = new List<Transform>();
			if (transform.FindChild("decor_options") != null)
			{
				foreach (Transform decorOption in transform.FindChild("decor_options"))
				{
					decorOptions.Add(decorOption);
				}
			}

			if (decorOptions.Count > 0)
			{
				// The chosen option is removed from the list, so the destroy pass below skips it.
				decorOptions.RandomElementAndRemove().gameObject.SetActive(true);
			}
			decorOptions.ForEach(x => Destroy(x.gameObject));
		}
	}

	/// <summary>
	/// Production theming entry point. Pillars are turned last, and each turn adds 90 degrees to
	/// the current rotation, so calling this twice on one room turns some pillars twice.
	/// </summary>
	public void LoadFinalRoomBasedOnLevelStats(ProceduralLevelStats proceduralLevelStats, ProceduralStructureStats structureStats, ProceduralKitchenStats kitchenStats, ProceduralBathroomStats bathroomStats,
		ProceduralExteriorStats exteriorStats, ProceduralFloorStats generalFloorStats, ProceduralFloorStats bathroomFloorStats, ProceduralFloorStats kitchenFloorStats)
	{
		// Structural
		HandleLoadingFinalStructuralThemes(proceduralLevelStats, structureStats, kitchenStats, bathroomStats, exteriorStats, generalFloorStats, bathroomFloorStats, kitchenFloorStats);

		// Furniture
		HandleLoadingFinalFurnitureThemes(proceduralLevelStats, structureStats, kitchenStats);

		// Make pillars face inwards
		MakePillarsFaceInwards();
	}

	/// <summary>
	/// Level-editor path. It indexes the room, draws a random theme of each kind (null where the
	/// level lists none), and runs the same theming pipeline. It then removes overlapping panels,
	/// purges destroyed entries, points windows the right way, hides east and south walls and
	/// pillars, turns enabled clues into ClueMono objects, and retargets the camera.
	/// </summary>
	public void LoadFinalRoomBasedOnTestThemeStats(ProceduralLevelStats proceduralLevelStats)
	{
		// This appends to the indices, so it relies on SetupRoom not having filled them first.
		SetupRoomForTestingLevelEditor();

		ProceduralStructureStats structureStats = null;
		if (proceduralLevelStats.structureThemes.Count > 0)
		{
			structureStats = proceduralLevelStats.structureThemes.RandomElement();
		}
		ProceduralKitchenStats kitchenStats = null;
		if (proceduralLevelStats.kitchenThemes.Count > 0)
		{
			kitchenStats = proceduralLevelStats.kitchenThemes.RandomElement();
		}
		ProceduralBathroomStats bathroomStats = null;
		if (proceduralLevelStats.bathroomThemes.Count > 0)
		{
			bathroomStats = proceduralLevelStats.bathroomThemes.RandomElement();
		}
		ProceduralExteriorStats exteriorStats = null;
		if (proceduralLevelStats.exteriorThemes.Count > 0)
		{
			exteriorStats = proceduralLevelStats.exteriorThemes.RandomElement();
		}

		ProceduralFloorStats generalFloorStats = null;
		// Floor stats are drawn from the chosen theme's own list, so they stay null when that
		// theme is null or lists no floors.
		if (structureStats != null && structureStats.floorStats.Count > 0)
		{
			generalFloorStats = structureStats.floorStats.RandomElement();
		}
		ProceduralFloorStats bathroomFloorStats = null;
		if (bathroomStats != null && bathroomStats.floorStats.Count > 0)
		{
			bathroomFloorStats = bathroomStats.floorStats.RandomElement();
		}
		ProceduralFloorStats kitchenFloorStats = null;
		if (kitchenStats != null && kitchenStats.floorStats.Count > 0)
		{
			kitchenFloorStats = kitchenStats.floorStats.RandomElement();
		}

		// Structural
		HandleLoadingFinalStructuralThemes(proceduralLevelStats, structureStats, kitchenStats, bathroomStats, exteriorStats, generalFloorStats, bathroomFloorStats, kitchenFloorStats);

		// Furniture
		HandleLoadingFinalFurnitureThemes(proceduralLevelStats, structureStats, kitchenStats);

		// Make pillars face inwards
		MakePillarsFaceInwards();

		List<ProceduralRoom> rooms = new List<ProceduralRoom>();
		rooms.Add(this);
		// Runs the overlap removal on a list holding just this room, so only panels within this
		// room are compared with each other.
		rooms.RemoveOverlappingFloorPanels();

		// Purges entries for objects that are already destroyed before windows and visibility are
		// processed.
		CleanUp();

		ProceduralWallWindow[] windows = GetComponentsInChildren<ProceduralWallWindow>();
		foreach (var window in windows)
		{
			window.MakeWindowFaceRightDirection();
		}

		// East and south walls and pillars are hidden, leaving north and west as the visible
		// backdrop.
		GetAllWalls().Where(x => x.direction == CardinalDirection.East ||
		x.direction == CardinalDirection.South).ToList().ForEach(x =>
		{
			x.Show(false, false);
		});

		GetAllPillars().Where(x => x.pillarDirection == CardinalDirection.East ||
		x.pillarDirection == CardinalDirection.South).ToList().ForEach(x =>
		{
			x.Show(false);
		});

		// setup clues
		List<PotentialClue> clues = GetComponentsInChildren<PotentialClue>(true).ToList();
		// Inactive clue objects are found, but clues whose component is disabled get no ClueMono.
		clues.RemoveAll(x => x.enabled == false);
		clues.ForEach(x => x.gameObject.AddComponent<ClueMono>());
		// The camera is retargeted only when a PlayerController instance exists.
		if (Singleton<PlayerController>.HasInstance())
		{
			// Update CameraController With A New Target
			Singleton<CameraController>.instance.Setup(Singleton<PlayerController>.instance.transform);
		}
	}

	#region makepillarsfaceinwards

	/// <summary>
	/// Each call adds another 90-degree turn to the pillars that qualify, so it is meant to run
	/// once per room.
	/// </summary>
	public void MakePillarsFaceInwards()
    {
        // A game play mechanic so the player can look up on stairwell pillars and see through
        // the pillars into the second story, (similar to house builder)
        foreach (var pillar in GetAllPillars())
        {
            FlipPillarToFaceInwards(pillar);
        }
    }

    /// <summary>
    /// Decides whether a pillar turns +90 degrees about Y. With no house layout the escape-room
    /// rules apply. With a layout, corner pillars are never turned, and one of four tables is
    /// chosen by the layout's rotateCCW and flipHorizontally flags, each splitting exterior from
    /// other pillar types and testing direction and multi-corner neighbours.
    /// </summary>
    private void FlipPillarToFaceInwards(ProceduralPillar pillar)
    {
        bool flipPivotRight90ToFaceInwards = false;

        // Example from this branch: an exterior pillar facing West is always turned; one facing
        // East is turned only when it is not a multi-corner pillar in any direction.
        if (proceduralHouseLayout == null)
        {
            // For Escape Rooms
            if (pillar.pillarType == PillarSectionType.pillar_exterior)
            {
                if (pillar.pillarDirection == CardinalDirection.East)
                {
                    if (!pillar.IsMultiCornerPillar(CardinalDirection.Any))
                    {
                        flipPivotRight90ToFaceInwards = true;
                    }
                }
                else if (pillar.pillarDirection == CardinalDirection.North)
                {
                    if (pillar.IsMultiCornerPillar(CardinalDirection.Any))
                    {
                        if (pillar.IsMultiCornerPillar(CardinalDirection.West))
                        {
                            flipPivotRight90ToFaceInwards = true;
                        }
                    }
                }
                else if (pillar.pillarDirection == CardinalDirection.West)
                {
                    flipPivotRight90ToFaceInwards = true;
                }
            }
            else
            {
                if (pillar.IsMultiCornerPillar(CardinalDirection.Any))
                {
                    flipPivotRight90ToFaceInwards = pillar.pillarDirection == CardinalDirection.West;
                }
                else if (!pillar.IsCornerPillar())
                {
                    flipPivotRight90ToFaceInwards = pillar.pillarDirection == CardinalDirection.West || pillar.pillarDirection == CardinalDirection.East;
                }
            }
        }
        else
        {
            // With a layout, corner pillars keep their rotation whatever the flags are.
            if (!pillar.IsCornerPillar())
            {
                // Both flags set: exterior East turns unless it is multi-corner toward North, and
                // West turns unless it is multi-corner toward South. South needs a multi-corner
                // toward East and North needs one toward West. Other pillar types turn only when
                // facing West and not multi-corner toward South.
                if (proceduralHouseLayout.rotateCCW && proceduralHouseLayout.flipHorizontally)
                {
                    if (pillar.pillarType == PillarSectionType.pillar_exterior)
                    {
                        if (pillar.pillarDirection == CardinalDirection.East)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.North))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.South)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.East))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.North)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.West))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                    else
                    {
                        if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                }
                else if (proceduralHouseLayout.rotateCCW)
                {
                    // rotateCCW only: exterior North needs a multi-corner toward West, West turns
                    // unless multi-corner toward South, and East unless multi-corner toward North.
                    // Other types turn when facing West without a southern multi-corner, and
                    // always when facing East.
                    if (pillar.pillarType == PillarSectionType.pillar_exterior)
                    {
                        if (pillar.pillarDirection == CardinalDirection.North)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.West))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.East)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.North))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                    else
                    {
                        if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.East)
                        {
                            flipPivotRight90ToFaceInwards = true;
                        }
                    }
                }
                else if (proceduralHouseLayout.flipHorizontally)
                {
                    // flipHorizontally only: exterior East always turns, North needs a
                    // multi-corner toward West or East, and South needs one toward East.
                    if (pillar.pillarType == PillarSectionType.pillar_exterior)
                    {
                        if (pillar.pillarDirection == CardinalDirection.East)
                        {
                            flipPivotRight90ToFaceInwards = true;
                        }
                        else if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.North)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.West) ||
                                pillar.IsMultiCornerPillar(CardinalDirection.East))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.South)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.East))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                    else
                    {
                        if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                }
                else
                {
                    // Neither flag set: exterior East turns when it is not multi-corner at all or
                    // is multi-corner toward East.
                    if (pillar.pillarType == PillarSectionType.pillar_exterior)
                    {
                        if (pillar.pillarDirection == CardinalDirection.East)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.Any))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                            else
                            {
                                if (pillar.IsMultiCornerPillar(CardinalDirection.East))
                                {
                                    flipPivotRight90ToFaceInwards = true;
                                }
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.North)
                        {
                            if (pillar.IsMultiCornerPillar(CardinalDirection.Any))
                            {
                                if (pillar.IsMultiCornerPillar(CardinalDirection.West))
                                {
                                    flipPivotRight90ToFaceInwards = true;
                                }
                            }
                        }
                        else if (pillar.pillarDirection == CardinalDirection.West)
                        {
                            if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                            {
                                flipPivotRight90ToFaceInwards = true;
                            }
                        }
                    }
                    else
                    {
                        // A multi-corner pillar of another type turns only when facing West
                        // without a southern multi-corner; a plain pillar turns when facing East
                        // or West.
                        if (pillar.IsMultiCornerPillar(CardinalDirection.Any))
                        {
                            if (pillar.pillarDirection == CardinalDirection.West)
                            {
                                if (!pillar.IsMultiCornerPillar(CardinalDirection.South))
                                {
                                    flipPivotRight90ToFaceInwards = true;
                                }
                            }
                        }
                        else
                        {
                            flipPivotRight90ToFaceInwards = pillar.pillarDirection == CardinalDirection.West || pillar.pillarDirection == CardinalDirection.East;
                        }
                    }
                }
            }
        }

        if (flipPivotRight90ToFaceInwards)
        {
            // The turn is added to the current world rotation rather than set to a fixed value.
            pillar.transform.eulerAngles += new Vector3(0f, 90f, 0f);
        }
    }

    #endregion

    #region iscutoutroom

    /// <summary>
    /// Groups panels by the ceiling of their world X and reports a cutout when any column's panel
    /// count differs from the first column's. Example: columns at x = 0, 3.5 and 7 with 3, 3 and 2
    /// panels give true. A single column, or columns of equal length that are offset from each
    /// other, give false.
    /// </summary>
    public bool IsCutoutRoom()
    {
        Dictionary<int, List<ProceduralFloorPanel>> floorPanelByAxisX = new Dictionary<int, List<ProceduralFloorPanel>>();
        foreach (var floorPanel in GetAllFloorPanels())
        {
            // Ceiling rounding puts panels whose X values round up to the same integer into one
            // column.
            int axis = Mathf.CeilToInt(floorPanel.transform.position.x);
            if (!floorPanelByAxisX.ContainsKey(axis))
            {
                floorPanelByAxisX[axis] = new List<ProceduralFloorPanel>();
            }
            floorPanelByAxisX[axis].Add(floorPanel);
        }

        if (floorPanelByAxisX.Count > 1)
        {
            foreach (var item in floorPanelByAxisX)
            {
                if (item.Value.Count != floorPanelByAxisX.First().Value.Count)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Replays saved states for one key-door configuration. Without an explicit list, every
    /// doorway, exterior doorway and exterior double doorway under the room, inactive ones
    /// included, forms the key set. A state applies when all its keyDoors are in that set and the
    /// counts match. Example: keys {A, B} match a state saved with {B, A} but not one saved with
    /// {A}.
    /// </summary>
    public void LoadObjectStates(List<ProceduralWall> targetKeyDoors = null)
    {
        var keyDoors = new List<ProceduralWall>();

        // Gather Keydoor Refs
        if (targetKeyDoors == null)
        {
            foreach (var child in base.gameObject.GetComponentsInChildren<Transform>(true))
            {
                ProceduralWall wall = child.GetComponent<ProceduralWall>();
                if (wall != null)
                {
                    if (wall.wallType == WallSectionType.wall_doorway || wall.wallType == WallSectionType.wall_exterior_doorway ||
                        wall.wallType == WallSectionType.wall_exterior_double_doorway)
                    {
                        keyDoors.Add(wall);
                    }
                }
            }
        }
        else
        {
            keyDoors = targetKeyDoors;
        }

        var matchingObjectSaveSates = proceduralObjectSaveStates.Where(x => x.keyDoors.All(keyDoors.Contains) && x.keyDoors.Count == keyDoors.Count).ToList();

        foreach (var objectState in matchingObjectSaveSates)
        {
            // Entries whose transform is gone, or that point at the room itself, are skipped.
            if (objectState.trans == null)
            {
                continue;
            }

            if (objectState.trans == transform)
            {
                continue;
            }

            // Only furniture, walls, pillars and AStar helper colliders are restored; any other
            // recorded object is ignored.
            if (objectState.trans.gameObject.GetComponent<ProceduralFurniture>() == null && objectState.wall == null &&
                objectState.pillar == null && objectState.trans.gameObject.GetComponent<ProceduralAStarHackCollider>() == null)
            {
                continue;
            }

            // Grouping containers and the room's trigger volumes are never repositioned or
            // toggled, even if a state was recorded for them.
            if (objectState.trans.name == "wall_pillars" || objectState.trans.name == "north_walls" || objectState.trans.name == "south_walls" ||
                objectState.trans.name == "west_walls" || objectState.trans.name == "east_walls" || objectState.trans.name == "furniture" ||
                objectState.trans.name == "decor_options" || objectState.trans.name == "floor_panels" || objectState.trans.name.Equals("roominfo", System.StringComparison.OrdinalIgnoreCase) ||
                objectState.trans.name.Equals("walltoggle", System.StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            ProceduralFurniture furniture = objectState.trans.gameObject.GetComponent<ProceduralFurniture>();
            if (furniture != null)
            {
                // The saved HideWithWalls value is applied only when the piece opts into it; the
                // other flags are always applied.
                if (furniture.HideWithWallsPerState)
                {
                    furniture.HideWithWalls = objectState.isHidingWithWalls;
                }
                furniture.HideSubObjects = objectState.isHidingSubObjects;
                furniture.DisablePotentialClue = objectState.disablePotentialClue;
                furniture.FlipOverXAxis = objectState.shouldFlipOverXAxis;
                furniture.UseSharedState = objectState.isUsingSharedState;
                furniture.SharedStateId = objectState.sharedStateId;

                // Hideable sub-objects are active exactly when HideSubObjects is false.
                foreach (var subObject in furniture.GetComponentsInChildren<ProceduralFurnitureHideableSubObject>(true))
                {
                    subObject.gameObject.SetActive(!furniture.HideSubObjects);
                }

                if (furniture.UsePotentialCluePerState)
                {
                    PotentialClue clue = furniture.GetComponent<PotentialClue>();
                    if (clue)
                    {
                        clue.enabled = !furniture.DisablePotentialClue;
                    }
                }

                // The sign of scale X is forced rather than toggled, so replaying is stable.
                // Example: flip with x = 2 gives −2, flip with x = −2 stays −2, and no flip turns
                // −2 into 2.
                if (furniture.FlipOverXAxis)
                {
                    furniture.transform.localScale = new Vector3(furniture.transform.localScale.x > 0 ? furniture.transform.localScale.x * -1 : furniture.transform.localScale.x,
                        furniture.transform.localScale.y, furniture.transform.localScale.z);
                }
                else
                {
                    furniture.transform.localScale = new Vector3(furniture.transform.localScale.x < 0 ? furniture.transform.localScale.x * -1 : furniture.transform.localScale.x,
                        furniture.transform.localScale.y, furniture.transform.localScale.z);
                }
            }

            // Shared-state entries restore only active state, position and rotation; wall and
            // pillar types are not touched for them.
            if (objectState.isUsingSharedState)
            {
                objectState.trans.gameObject.SetActive(objectState.isVisible);
                objectState.trans.localPosition = objectState.localPosition;
                objectState.trans.localEulerAngles = objectState.localEulerAngles;
            }
            else
            {
                objectState.trans.gameObject.SetActive(objectState.isVisible);
                objectState.trans.localPosition = objectState.localPosition;

                // Rotation is restored here only for entries that are neither walls nor pillars;
                // pillars get theirs below, and walls are not rotated.
                if (objectState.wall == null && objectState.pillar == null)
                {
                    objectState.trans.localEulerAngles = objectState.localEulerAngles;
                }

                // The loop stops for this entry when GetComponentInParentRecursive finds a
                // ProceduralWall or ProceduralPillar for the object. Only entries for which both
                // lookups come back empty reach the type changes below.
                if (objectState.trans.gameObject.GetComponentInParentRecursive<ProceduralWall>())
                {
                    continue;
                }
                else if (objectState.trans.gameObject.GetComponentInParentRecursive<ProceduralPillar>())
                {
                    continue;
                }

                if (objectState.wall != null)
                {
                    // In the editor outside play mode the editor setter is used. In play, the type
                    // is applied except when the wall is an exterior doorway and the saved type is
                    // an interior doorway, which keeps an exterior doorway from being turned back.
                    if (Application.isEditor && !Application.isPlaying)
                    {
                        objectState.wall.SetWallTypeEditor(objectState.wallType);
                    }
                    else if (objectState.wall.wallType != WallSectionType.wall_exterior_doorway || objectState.wallType != WallSectionType.wall_doorway)
                    {
                        objectState.wall.SetWallTypeGame(objectState.wallType);
                    }
                }

                if (objectState.pillar != null)
                {
                    // Pillars get their saved rotation before their type is applied.
                    objectState.trans.localEulerAngles = objectState.localEulerAngles;
                    if (Application.isEditor && !Application.isPlaying)
                    {
                        objectState.pillar.SetPillarTypeEditor(objectState.pillarType);
                    }
                    else
                    {
                        objectState.pillar.SetPillarTypeGame(objectState.pillarType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each door is handed to the ProceduralRoomSingleDoorSaver on this same object, which must be
    /// present.
    /// </summary>
    public void LoadSingleDoorStates(List<ProceduralWall> targetKeyDoors)
    {
        foreach (var targetKeyDoor in targetKeyDoors)
        {
            GetComponent<ProceduralRoomSingleDoorSaver>().Load(targetKeyDoor);
        }
    }

    /// <summary>
    /// Acts only in the RoomBuilder scene, and only when a parent RoomBuilderTestTheme has a
    /// testTheme assigned. The room then themes itself, forces premade roominfo colliders to be
    /// triggers, and can open all doors inwards or snap the player.
    /// </summary>
    private void Start()
    {
		if (SceneManager.GetActiveScene().name == SceneName.RoomBuilder.ToString())
		{
			RoomBuilderTestTheme testThemeScript = GetComponentInParent<RoomBuilderTestTheme>();
			if (testThemeScript != null && testThemeScript.testTheme)
			{
				LoadFinalRoomBasedOnTestThemeStats(testThemeScript.testTheme);

				// Premade volumes are found only by the lowercase "roominfo" name.
				var roomInfoTrans = transform.FindChild("roominfo");
				if (roomInfoTrans != null)
				{
					roomInfoTrans.GetComponentsInChildren<BoxCollider>().ToList().ForEach(x =>
					{
						x.isTrigger = true;
					});
				}

				if (testThemeScript.openAllDoorsInwards)
				{
					Singleton<RoomController>.instance.OpenAllDoorInwards(transform);
				}

				// This path requires a PlayerController instance.
				if (testThemeScript.snapPlayerToRoomOrigin)
				{
					RaycastHit rayHit;
					bool success = false;
					// The ray starts 1 unit above the player and reaches 3 units down, so it finds
					// Floor-layer geometry from 1 above to 2 below the player's position.
					if (Physics.Raycast(Singleton<PlayerController>.instance.transform.position + (Vector3.up * 1f), Vector3.down, out rayHit, 3f, LayerMask.GetMask(Layers.Floor)))
					{
						success = true;
					}

					// The player is moved to the room origin only when no floor is found under
					// them; a player already standing on a floor stays where they are.
					if (!success)
					{
						Singleton<PlayerController>.instance.transform.position = transform.position;
					}
				}
			}
		}
    }
}
