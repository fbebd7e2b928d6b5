/*
 * Extension helpers that lay out a procedurally generated house on a 3.5-unit grid and then tidy
 * the result. They search grid offsets around a target room for a spot where a room touches the
 * target's walls, overlaps no other room and stays inside its story's bounds. Afterwards they drop
 * duplicated walls, pillars and floor panels, turn doorways and pillars exterior, cut doors
 * between neighbours and merge each room's floor pieces into one collider mesh. Pieces count as
 * coincident when their world positions match within 0.5, and neighbours are found by physics
 * raycasts and overlap spheres on the Floor and Walls layers, so results depend on current
 * transforms and colliders. Several methods move a room's transform as a side effect, so callers
 * should read positions only after them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ProceduralGenerationExtensions
{
    /// <summary>
    /// Half-width of the candidate search in grid steps along x: the loops run from -16 to 15,
    /// which is 32 columns.
    /// </summary>
    private static int RoomPositionSearchX = 16;
    /// <summary>
    /// Half-height of the candidate search in grid steps along z, used the same way as the x value,
    /// so each direction tests 32 × 32 = 1024 positions.
    /// </summary>
    private static int RoomPositionSearchY = 16;

    /// <summary>
    /// Size of one grid cell in world units (x and z). Positions are built as multiples of it, and
    /// GetSize divides by it to turn local panel offsets into cell counts.
    /// </summary>
    private static Vector2 wallOffset = new Vector2(3.5f, 3.5f);

    /// <summary>
    /// Coroutine form of placement. It waits for the coroutine search of candidate positions, moves
    /// thisRoom to one of them at random and reports success through callback, with false when
    /// nothing fits.
    /// </summary>
    public static IEnumerator PositionRelativeTo(this ProceduralRoom thisRoom, ProceduralRoom room, List<CardinalDirection> relativePositionDirections, List<ProceduralRoom> rooms, System.Action<bool> callback)
    {
        var possiblePositions = new List<Vector3>();
        // The search runs as a nested coroutine on thisRoom's MonoBehaviour. Its callback swaps in
        // the found list, so the count check below sees the real result only after this yield
        // returns.
        yield return thisRoom.StartCoroutine(GetPossiblePositions(relativePositionDirections, thisRoom, room, rooms, positions =>
        {
            possiblePositions = positions;
        }));
        

        if(possiblePositions.Count > 0)
        {
            // When the search fails, no position is assigned here, so thisRoom stays wherever the
            // last probe inside the search put it.
            thisRoom.transform.position = possiblePositions.RandomElement();
            callback(true);
        }
        else
        {
            callback(false);
        }
        // Adds one more frame after the callback has fired before the coroutine finishes.
        yield return null;
    }

    /// <summary>
    /// Same placement as the coroutine form, but it runs the whole search in the current frame and
    /// returns whether a position was found and applied.
    /// </summary>
    public static bool PositionRelativeTo(this ProceduralRoom thisRoom, ProceduralRoom room, List<CardinalDirection> relativePositionDirections, List<ProceduralRoom> rooms)
    {
        var possiblePositions = GetPossiblePositions(relativePositionDirections, thisRoom, room, rooms);

        if(possiblePositions.Count > 0)
        {
            thisRoom.transform.position = possiblePositions.RandomElement();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lists candidate positions for thisRoom inside dynamicRoom, one for each whole-cell offset
    /// that fits. The first step moves thisRoom onto dynamicRoom's origin. For example, a 4×3-cell
    /// dynamicRoom and a 2×2-cell thisRoom give 3 x-offsets and 2 z-offsets, six positions spaced
    /// 3.5 apart.
    /// </summary>
    public static List<Vector3> PositionsToPlaceInsideRoom(this ProceduralRoom thisRoom, ProceduralRoom dynamicRoom)
    {
        var possiblePositions = new List<Vector3>();

        thisRoom.transform.position = dynamicRoom.transform.position;

        var thisRoomSize = thisRoom.GetSize();
        var dynamicRoomsize = dynamicRoom.GetSize();

        // The count of x offsets is the difference in cell widths plus one, rounded to an int. If
        // thisRoom is wider, the bound is zero or less and no positions are produced.
        for(int xIndex = 0; xIndex < Mathf.RoundToInt(dynamicRoomsize.x - thisRoomSize.x) + 1; xIndex++)
        {
            for(int yIndex = 0; yIndex < Mathf.RoundToInt(dynamicRoomsize.y - thisRoomSize.y) + 1; yIndex++)
            {
                // The grid index named y moves along world z, and the height stays at
                // dynamicRoom's y.
                var pos = new Vector3(thisRoom.transform.position.x + (xIndex * wallOffset.x), thisRoom.transform.position.y, thisRoom.transform.position.z + (yIndex * wallOffset.y));
                possiblePositions.Add(pos);
            }
        }

        return possiblePositions;
    }

    /// <summary>
    /// Measures a room in grid cells from the largest local x and z of its floor panels. Panels at
    /// local x 0, 3.5 and 7 give 7 / 3.5 + 1 = 3 cells. Both maxima start at 0, so negative offsets
    /// are ignored, and a room with no panels measures 1×1.
    /// </summary>
    public static Vector2 GetSize(this ProceduralRoom room)
    {
        var westPosition = 0f;
        var northPosition = 0f;
        foreach (var item in room.GetAllFloorPanels())
        {
            if(item.transform.localPosition.x > westPosition)
            {
                westPosition = item.transform.localPosition.x;
            }
            if (item.transform.localPosition.z > northPosition)
            {
                northPosition = item.transform.localPosition.z;
            }
        }

        return new Vector2((westPosition / wallOffset.x) + 1, (northPosition / wallOffset.y) + 1);
    }

    /// <summary>
    /// Turns interior doorways into exterior doorways when only one side has floor under it. Two
    /// short downward raycasts, 0.25 in front of and behind the wall, each start 0.5 up and reach
    /// 0.25 below the base. A side counts only if its hit belongs to a floor panel that is not
    /// flagged to be ignored.
    /// </summary>
    public static void ReplaceOutdoorDoorsAndWindows(List<ProceduralWall> walls)
    {
        foreach(var item in walls)
        {
            if(item.wallType == WallSectionType.wall_doorway || item.wallType == WallSectionType.wall_window)
            {
                var floorCount = 0;
                if (Physics.Raycast(item.transform.position + (Vector3.up * 0.5f) + (item.transform.forward * 0.25f), Vector3.down, out RaycastHit hit, 0.75f, LayerMask.GetMask(Layers.Floor)))
                {
                    var floorPanel = hit.transform.gameObject.GetComponentInParentRecursive<ProceduralFloorPanel>();
                    if (floorPanel != null && !floorPanel.ignoreExternalWallCheckFloorRaycast)
                    {
                        floorCount++;
                    }
                }
                    
                if (Physics.Raycast(item.transform.position + (Vector3.up * 0.5f) + (-item.transform.forward * 0.25f), Vector3.down, out hit, 0.75f, LayerMask.GetMask(Layers.Floor)))
                {
                    var floorPanel = hit.transform.gameObject.GetComponentInParentRecursive<ProceduralFloorPanel>();
                    if (floorPanel != null && !floorPanel.ignoreExternalWallCheckFloorRaycast)
                    {
                        floorCount++;
                    }
                }
                    
                // Fewer than two floor hits means at least one side opens to the outside.
                if(floorCount < 2)
                {
                    // Only East and South facing doorways change. Windows pass the floor test
                    // above but are left as they are in this method.
                    if (item.direction == CardinalDirection.East || item.direction == CardinalDirection.South)
                    {
                        if (item.wallType == WallSectionType.wall_doorway)
                        {
                            item.SetWallTypeGame(WallSectionType.wall_exterior_doorway);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks that no windows are overlapping in the room
    /// </summary>
    /// <param name="room"></param>
    /// <param name="allRooms"></param>
    public static void CheckWallWindowsAreAllowed(this ProceduralRoom room, List<ProceduralRoom> allRooms)
    {
        // Any window that shares its position with another wall in allRooms becomes a plain wall.
        // Plain walls of ground-type rooms are not counted as overlaps (see
        // IsOverlappingWithOtherWall).
        var walls = room.GetAllWalls();

        foreach (var item in walls.Where(x => x.wallType == WallSectionType.wall_window))
        {
            if (item.IsOverlappingWithOtherWall(allRooms))
            {
                item.SetWallTypeGame(WallSectionType.wall);
            }
        }
    }

    /// <summary>
    /// Where this room's wall coincides with another wall, only an East or South facing copy is
    /// removed here, so each shared edge keeps the North or West facing wall. Removal waits until
    /// after the scan, so every overlap test sees the same set of walls.
    /// </summary>
    public static void RemoveWallsThatAreNotYours(this ProceduralRoom thisRoom, List<ProceduralRoom> allRooms)
    {
        var wallsToRemove = new List<ProceduralWall>();

        var walls = thisRoom.GetAllWalls();

        foreach (var item in walls)
        {
            if (item.IsOverlappingWithOtherWall(allRooms))
            {
                if (item.direction == CardinalDirection.East || item.direction == CardinalDirection.South)
                {
                    wallsToRemove.Add(item);
                }
            }
        }

        wallsToRemove.ForEach(wall => thisRoom.RemoveWall(wall));
    }

    /// <summary>
    /// Marks ground-level pillars as exterior when they sit in a straight run of exterior walls, or
    /// at a corner touched by at least two exterior walls. The y test is an exact comparison, so
    /// only pillars at height exactly 0 are changed.
    /// </summary>
    public static void ReplaceOutdoorPillars(List<ProceduralPillar> pillars)
    {
        foreach(var item in pillars)
        {
            if(item.transform.position.y != 0)
            {
                continue;
            }

            if(item.IsBetweenTwoSamePlaneExternalWalls())
            {
                item.SetPillarTypeGame(PillarSectionType.pillar_exterior);
            }
            else if(item.IsCornerPillar())
            {
                if(item.HasExternalWallsConnectingToIt())
                {
                    item.SetPillarTypeGame(PillarSectionType.pillar_exterior);
                }
            }
        }
    }

    /// <summary>
    /// Removes this room's pillars that coincide with a pillar anywhere in allRooms, but only when
    /// their pillarDirection is one of the given directions. With no directions passed, nothing is
    /// removed.
    /// </summary>
    public static void RemovePillarsThatAreNotYours(this ProceduralRoom thisRoom, List<ProceduralRoom> allRooms, params CardinalDirection[] cardinalDirections)
    {
        var pillarsToRemove = new List<ProceduralPillar>();
        var pillars = thisRoom.GetAllPillars();

        foreach (var item in pillars)
        {
            if (item.IsOverlappingWithOtherPillar(allRooms))
            {
                foreach (var direction in cardinalDirections)
                {
                    if (item.pillarDirection == direction)
                    {
                        pillarsToRemove.Add(item);
                    }
                }
            }

        }

        // Removal is deferred so the overlap checks above ran against the full pillar set.
        pillarsToRemove.ForEach(pillar => thisRoom.RemovePillar(pillar));
    }

    /// <summary>
    /// Removes duplicated floor pieces across the rooms. It walks the direct children of every
    /// floor panel and keeps the first child seen at each position, within 0.2. Any later child
    /// near an already seen position is destroyed, so room order and panel order decide which copy
    /// survives.
    /// </summary>
    public static void RemoveOverlappingFloorPanels(this List<ProceduralRoom> rooms)
    {
        var allFloorPanels = new List<ProceduralFloorPanel>();
        rooms.ForEach(room => allFloorPanels.AddRange(room.GetAllFloorPanels()));
        // Holds the world positions of the floor pieces kept so far. Each new child is checked
        // against all of them, so the cost grows with the square of the piece count.
        var losPositionCount = new List<Vector3>();
        foreach (var panel in allFloorPanels)
        {
            foreach (Transform trans in panel.transform)
            {
                if (!losPositionCount.Exists(x => x.ApproximatelyEquals(trans.position, 0.2f)))
                {
                    losPositionCount.Add(trans.position);
                }
                else
                {
                    // Unity's Destroy is deferred to the end of the frame, so the destroyed child
                    // is still enumerable in this loop.
                    GameObject.Destroy(trans.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the direction label only. East and West swap, North and South stay, and the
    /// transform is not touched.
    /// </summary>
    public static void FlipWallHorizontally(this ProceduralWall wall)
    {
        if(wall.direction == CardinalDirection.East || wall.direction == CardinalDirection.West)
        {
            wall.direction = wall.direction == CardinalDirection.East ? CardinalDirection.West : CardinalDirection.East;
        }
    }

    /// <summary>
    /// Rotates the direction label a quarter turn counter-clockwise: North→West→South→East→North.
    /// Any other value, such as Any, is unchanged. The transform is not touched.
    /// </summary>
    public static void RotateWallCCW(this ProceduralWall wall)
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

    /// <summary>
    /// Pillar version of FlipWallHorizontally: East and West swap, other directions stay.
    /// </summary>
    public static void FlipPillarHorizontally(this ProceduralPillar pillar)
    {
        if(pillar.pillarDirection == CardinalDirection.East || pillar.pillarDirection == CardinalDirection.West)
        {
            pillar.pillarDirection = pillar.pillarDirection == CardinalDirection.East ? CardinalDirection.West : CardinalDirection.East;
        }
    }

    /// <summary>
    /// Pillar version of RotateWallCCW, using the same North→West→South→East→North cycle.
    /// </summary>
    public static void RotatePillarCCW(this ProceduralPillar pillar)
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

    /// <summary>
    /// For irregular windows where the windows either faces inwards or outwards of the room
    /// </summary>
    /// <param name="window"></param>
    public static void MakeWindowFaceRightDirection(this ProceduralWallWindow window)
    {
        // A single raycast starts 1 unit behind the window (against its forward) and 0.5 up, and
        // reaches 1 unit below the base. A non-ignored floor panel hit there means floor lies
        // behind the window.
        var isOutsideWindow = false;
        if (Physics.Raycast(window.transform.position + (Vector3.up * 0.5f) + (-window.transform.forward * 1f), Vector3.down, out RaycastHit hit, 1.5f, LayerMask.GetMask(Layers.Floor)))
        {
            var floorPanel = hit.transform.gameObject.GetComponentInParent<ProceduralFloorPanel>();
            if (floorPanel != null && !floorPanel.ignoreExternalWallCheckFloorRaycast)
            {
                isOutsideWindow = true;
            }
        }

        // External windows reverse the test, so for them having no floor behind triggers the flip.
        if (window.IsExternalWindow)
        {
            isOutsideWindow = !isOutsideWindow;
        }

        if (isOutsideWindow)
        {
            // Turns the window 180° about the vertical axis, so it faces the opposite way.
            window.transform.eulerAngles += new Vector3(0, 180, 0);
        }
    }

    /// <summary>
    /// Cuts one door between two rooms. Pairs of non-empty walls from the two rooms sharing a
    /// position (within 0.5) are candidates. The candidate is whichever wall of the pair faces
    /// North or West, provided neither wall is flagged cantBeDoor. One candidate is picked at
    /// random, and it and its partner wall at the same position both become doorways.
    /// </summary>
    public static void CreateDoorToRoom(this ProceduralRoom room, ProceduralRoom roomToCreateDoorTo, List<ProceduralRoom> allRooms)
    {
        var thisRoomWalls = room.GetAllWalls().Where(x => !x.isEmptyWall).ToList();
        var targetRoomWalls = roomToCreateDoorTo.GetAllWalls().Where(x => !x.isEmptyWall).ToList();

        var possible = new List<ProceduralWall>();

        foreach (var thisRoomWall in thisRoomWalls)
        {
            foreach (var targetRoomWall in targetRoomWalls)
            {
                if (thisRoomWall.transform.position.ApproximatelyEquals(targetRoomWall.transform.position, 0.5f))
                {                  
                    // The pair's North or West facing wall is the one stored. If neither faces
                    // North or West, the pair adds nothing.
                    if (thisRoomWall.direction == CardinalDirection.North || thisRoomWall.direction == CardinalDirection.West)
                    {
                        if(!thisRoomWall.cantBeDoor && !targetRoomWall.cantBeDoor)
                        {
                            possible.Add(thisRoomWall);
                        }
                    }
                    else if (targetRoomWall.direction == CardinalDirection.North || targetRoomWall.direction == CardinalDirection.West)
                    {
                        if(!targetRoomWall.cantBeDoor && !thisRoomWall.cantBeDoor)
                        {
                            possible.Add(targetRoomWall);
                        }
                    }

                    // Each wall of this room matches at most one target wall, which is the first
                    // found at its position.
                    break;
                }
            }
        }

        if(possible.Count > 0)
        {
            var wall = possible.RandomElement();
            // The partner is any other wall at the chosen wall's position. Target-room matches are
            // checked second, so they overwrite a match from this room.
            ProceduralWall wall2 = null;
            foreach(var wall1 in thisRoomWalls)
            {
                if(wall == wall1)
                    continue;

                if(wall.transform.position.ApproximatelyEquals(wall1.transform.position, 0.5f))
                {
                    wall2 = wall1;
                    break;
                }
            }

            foreach(var wall1 in targetRoomWalls)
            {
                if (wall == wall1)
                    continue;

                if (wall.transform.position.ApproximatelyEquals(wall1.transform.position, 0.5f))
                {
                    wall2 = wall1;
                    break;
                }
            }

            wall.SetWallTypeGame(WallSectionType.wall_doorway);
            wall2.SetWallTypeGame(WallSectionType.wall_doorway);
        }
    }

    /// <summary>
    /// Tests whether every floor panel of room1, once room1 is moved onto room2's origin, lands on
    /// some floor panel of room2. room1 keeps the new position. A room1 without panels passes.
    /// </summary>
    public static bool CanBePlacedInsideRoom(this ProceduralRoom room1, ProceduralRoom room2)
    {
        room1.transform.position = room2.transform.position;

        var room2Floors = room2.GetAllFloorPanels();

        foreach (var floorPanel in room1.GetAllFloorPanels())
        {
            if (!room2Floors.Exists(floor => floor.transform.position.ApproximatelyEquals(floorPanel.transform.position, 0.5f)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Tests whether room1, placed at room2's origin shifted by whole cells (xOffset=2 means +7 on
    /// x), fits room2's walls and pillars. Every room1 wall needs a room2 wall at its position. A
    /// room2 doorway needs a room1 wall with canBeDoor. Otherwise types must match, except that
    /// room1 windows accept any room2 type. Pillars need a matching position and type. room1 stays
    /// moved.
    /// </summary>
    public static bool HasSameWallStructureAsRoom(this ProceduralRoom room1, ProceduralRoom room2, int xOffset = 0, int zOffset = 0)
    {
        room1.transform.position = room2.transform.position;
        room1.transform.position += new Vector3(xOffset * 3.5f, 0, zOffset * 3.5f);

        var room2Walls = room2.GetAllWalls();
        foreach (var wall in room1.GetAllWalls())
        {
            if(!room2Walls.Exists(w => w.transform.position.ApproximatelyEquals(wall.transform.position, 0.5f)))
            {
                return false;
            }

            // The Exists check just above uses the same predicate, so a wall is always found here.
            var wall1 = room2Walls.FirstOrDefault(w => w.transform.position.ApproximatelyEquals(wall.transform.position, 0.5f));
            if(wall1.wallType == WallSectionType.wall_doorway || wall1.wallType == WallSectionType.wall_exterior_doorway || wall1.wallType == WallSectionType.wall_exterior_double_doorway)
            {
                if (!wall.canBeDoor)
                {
                    return false;
                }
            }
            else if(wall.wallType != WallSectionType.wall_window)
            {
                if (wall1.wallType != wall.wallType)
                {
                    return false;
                }
            }
        }

        var room2Pillars = room2.GetAllPillars();
        foreach (var pillar in room1.GetAllPillars())
        {
            if (!room2Pillars.Exists(p => p.transform.position.ApproximatelyEquals(pillar.transform.position, 0.5f)))
            {
                return false;
            }
            var pillar1 = room2Pillars.FirstOrDefault(p => p.transform.position.ApproximatelyEquals(pillar.transform.position, 0.5f));
            if(pillar1.pillarType != pillar.pillarType)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Places room1 the same way as HasSameWallStructureAsRoom and copies room2's doorway types
    /// onto room1's walls at the same positions. Every room1 wall is expected to have a coinciding
    /// room2 wall, which that check ensures for the same offsets.
    /// </summary>
    public static void CopyWallDoorStructure(this ProceduralRoom room1, ProceduralRoom room2, int xOffset = 0, int zOffset = 0)
    {
        room1.transform.position = room2.transform.position;
        room1.transform.position += new Vector3(xOffset * 3.5f, 0, zOffset * 3.5f);

        var room2Walls = room2.GetAllWalls();
        foreach (var wall in room1.GetAllWalls())
        {
            var wall1 = room2Walls.FirstOrDefault(w => w.transform.position.ApproximatelyEquals(wall.transform.position, 0.5f));
            if (wall1.wallType == WallSectionType.wall_doorway || wall1.wallType == WallSectionType.wall_exterior_doorway || wall1.wallType == WallSectionType.wall_exterior_double_doorway)
            {
                wall.SetWallTypeGame(wall1.wallType);
            }
        }
    }

    /// <summary>
    /// Returns this room's walls of the three doorway types; walls of other types are left out.
    /// </summary>
    public static List<ProceduralWall> GetAllDoorWallsToToggle(this ProceduralRoom room, List<ProceduralRoom> rooms)
    {
        var doorWallsToToggle = new List<ProceduralWall>();
        doorWallsToToggle.AddRange(room.GetAllWalls().Where(wall => wall.wallType == WallSectionType.wall_doorway || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway));

        return doorWallsToToggle;
    }

    /// <summary>
    /// Finds every candidate position for thisRoom next to targetRoom. It does this by moving
    /// thisRoom to each candidate and testing it in place, so thisRoom ends at the last candidate
    /// tried. A candidate must share a non-empty wall position with the chosen walls of the target,
    /// overlap no other room's floor and fit the story bounds picked by its height.
    /// </summary>
    private static List<Vector3> GetPossiblePositions(List<CardinalDirection> relativePositionDirections, ProceduralRoom thisRoom,
        ProceduralRoom targetRoom, List<ProceduralRoom> rooms)
    {
        var possiblePositions = new List<Vector3>();

        // A room flagged canMoveOneUnitUp gets exactly one candidate. It uses target x and target
        // z + 3.5 (one cell toward +z), keeps its own height, and is tested against the target
        // walls in canMoveOneUnitUpDirections.
        if (thisRoom.canMoveOneUnitUp)
        {
            var walls = targetRoom.GetWalls(thisRoom.canMoveOneUnitUpDirections);
            var pos = new Vector3(targetRoom.transform.position.x, thisRoom.transform.position.y, targetRoom.transform.position.z + wallOffset.y);
            thisRoom.transform.position = pos;
            if (thisRoom.IsConnectedToRoom(walls) && !thisRoom.IsOverlappingWithAnyRoom(rooms))
            {
                var houseBoundType = HouseGenerationBoundType.GroundFloor;

                // The story is chosen by the sign of the height: below 0 is basement, above 0 is
                // upper floor, exactly 0 is ground floor.
                if (thisRoom.transform.position.y < 0)
                {
                    houseBoundType = HouseGenerationBoundType.Basement;
                }
                else if (thisRoom.transform.position.y > 0)
                {
                    houseBoundType = HouseGenerationBoundType.UpperFloor;
                }

                if(thisRoom.IsWithinHouseBounds(houseBoundType))
                {
                    possiblePositions.Add(pos);
                }
            }
        }
        else
        {
            // Any expands to all four directions, but only when it is the first entry. The
            // reassignment replaces the local reference, and the caller's list is not changed.
            if (relativePositionDirections[0] == CardinalDirection.Any)
            {
                relativePositionDirections = new List<CardinalDirection>
                {
                    CardinalDirection.North,
                    CardinalDirection.South,
                    CardinalDirection.East,
                    CardinalDirection.West
                };
            }

            foreach (var direction in relativePositionDirections)
            {
                var walls = targetRoom.GetWalls(direction);
                var xStartingPos = -RoomPositionSearchX;
                var xEndingPos = RoomPositionSearchX;
                var yStartingPos = -RoomPositionSearchY;
                var yEndingPos = RoomPositionSearchY;

                // Scans a 32×32 block of cells around the target origin. With 3.5-unit cells the x
                // offsets run from -56 (x=-16) to +52.5 (x=15), and the same holds on z.
                for (int x = xStartingPos; x < xEndingPos; x++)
                {
                    for (int y = yStartingPos; y < yEndingPos; y++)
                    {
                        // Height stays at thisRoom's current y for every probe, since each probe
                        // writes that same y back.
                        var pos = new Vector3(targetRoom.transform.position.x + (x * wallOffset.x), thisRoom.transform.position.y, targetRoom.transform.position.z + (y * wallOffset.y));
                        thisRoom.transform.position = pos;
                        if (thisRoom.IsConnectedToRoom(walls))
                        {
                            if (!thisRoom.IsOverlappingWithAnyRoom(rooms))
                            {
                                var houseBoundType = HouseGenerationBoundType.GroundFloor;

                                if (thisRoom.transform.position.y < 0)
                                {
                                    houseBoundType = HouseGenerationBoundType.Basement;
                                }
                                else if (thisRoom.transform.position.y > 0)
                                {
                                    houseBoundType = HouseGenerationBoundType.UpperFloor;
                                }

                                if(thisRoom.IsWithinHouseBounds(houseBoundType))
                                {
                                    // The same position can be added once for each direction whose
                                    // walls it touches, which gives it more weight in the later
                                    // random pick.
                                    possiblePositions.Add(pos);
                                }
                            }
                        }
                    }
                }
            }
        }

        return possiblePositions;
    }

    /// <summary>
    /// Coroutine form of the candidate search. It waits one frame, then runs the whole search
    /// within that frame, with the same rules and the same side effect on thisRoom's position, and
    /// hands the list to callback at the end.
    /// </summary>
    private static IEnumerator GetPossiblePositions(List<CardinalDirection> relativePositionDirections, ProceduralRoom thisRoom,
        ProceduralRoom targetRoom, List<ProceduralRoom> rooms, System.Action<List<Vector3>> callback)
    {
        yield return null;
        var possiblePositions = new List<Vector3>();

        if (thisRoom.canMoveOneUnitUp)
        {
            var walls = targetRoom.GetWalls(thisRoom.canMoveOneUnitUpDirections);
            var pos = new Vector3(targetRoom.transform.position.x, thisRoom.transform.position.y, targetRoom.transform.position.z + wallOffset.y);
            thisRoom.transform.position = pos;
            if (thisRoom.IsConnectedToRoom(walls) && !thisRoom.IsOverlappingWithAnyRoom(rooms))
            {
                var houseBoundType = HouseGenerationBoundType.GroundFloor;

                if (thisRoom.transform.position.y < 0)
                {
                    houseBoundType = HouseGenerationBoundType.Basement;
                }
                else if (thisRoom.transform.position.y > 0)
                {
                    houseBoundType = HouseGenerationBoundType.UpperFloor;
                }

                if (thisRoom.IsWithinHouseBounds(houseBoundType))
                {
                    possiblePositions.Add(pos);
                }
            }
        }
        else
        {
            if (relativePositionDirections[0] == CardinalDirection.Any)
            {
                relativePositionDirections = new List<CardinalDirection>
                {
                    CardinalDirection.North,
                    CardinalDirection.South,
                    CardinalDirection.East,
                    CardinalDirection.West
                };
            }

            foreach (var direction in relativePositionDirections)
            {
                var walls = targetRoom.GetWalls(direction);
                var xStartingPos = -RoomPositionSearchX;
                var xEndingPos = RoomPositionSearchX;
                var yStartingPos = -RoomPositionSearchY;
                var yEndingPos = RoomPositionSearchY;

                for (int x = xStartingPos; x < xEndingPos; x++)
                {
                    for (int y = yStartingPos; y < yEndingPos; y++)
                    {
                        var pos = new Vector3(targetRoom.transform.position.x + (x * wallOffset.x), thisRoom.transform.position.y, targetRoom.transform.position.z + (y * wallOffset.y));
                        thisRoom.transform.position = pos;
                        if (thisRoom.IsConnectedToRoom(walls))
                        {
                            if (!thisRoom.IsOverlappingWithAnyRoom(rooms))
                            {
                                var houseBoundType = HouseGenerationBoundType.GroundFloor;

                                if (thisRoom.transform.position.y < 0)
                                {
                                    houseBoundType = HouseGenerationBoundType.Basement;
                                }
                                else if (thisRoom.transform.position.y > 0)
                                {
                                    houseBoundType = HouseGenerationBoundType.UpperFloor;
                                }

                                if (thisRoom.IsWithinHouseBounds(houseBoundType))
                                {
                                    possiblePositions.Add(pos);
                                }
                            }
                        }
                    }
                }
            }
        }
        callback(possiblePositions);
    }

    /// <summary>
    /// True as soon as any non-empty wall of room sits within 0.5 of any non-empty wall in
    /// targetWalls. An empty list on either side gives false.
    /// </summary>
    public static bool IsConnectedToRoom(this ProceduralRoom room, List<ProceduralWall> targetWalls)
    {
        var thisRoomWalls = room.GetAllWalls().Where(x => !x.isEmptyWall);

        foreach(var thisRoomWall in thisRoomWalls)
        {
            foreach(var targetRoomWall in targetWalls.Where(x => !x.isEmptyWall))
            {
                if(thisRoomWall.transform.position.ApproximatelyEquals(targetRoomWall.transform.position, 0.5f))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks each floor panel's world x and z against the generator's bounds for the given story.
    /// The bounds' Vector2 y component is compared with world z. Edges are inclusive, and a room
    /// without panels passes.
    /// </summary>
    public static bool IsWithinHouseBounds(this ProceduralRoom room, HouseGenerationBoundType houseBoundType)
    {
        var houseBounds = Singleton<ProceduralRoomGenerator>.instance.GetHouseGenerationBounds(houseBoundType);
        var minBounds = houseBounds.minRoomBounds;
        var maxBounds = houseBounds.maxRoomBounds;

        foreach(var floorPanel in room.GetComponentsInChildren<ProceduralFloorPanel>())
        {
            if (floorPanel.transform.position.x < minBounds.x ||
                floorPanel.transform.position.x > maxBounds.x ||
                floorPanel.transform.position.z < minBounds.y ||
                floorPanel.transform.position.z > maxBounds.y)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Connection test against every ProceduralWall found under room1 by GetComponentsInChildren,
    /// using that call's default handling of inactive objects.
    /// </summary>
    public static bool IsConnectedToRoom (this ProceduralRoom room, ProceduralRoom room1)
    {
        return room.IsConnectedToRoom(room1.GetComponentsInChildren<ProceduralWall>().ToList());
    }

    /// <summary>
    /// The stairwell rooms of the generator's house (StairsUpper rooms and rooms holding stairs)
    /// that share a floor cell with the room in x and z, on any story; the room itself is left out.
    /// </summary>
    public static List<ProceduralRoom> GetAllIntersectingRoomsInStairwell(ProceduralRoomGenerator generator, ProceduralRoom room)
    {
        // Stairwell candidates and their furniture are gathered with inactive objects included,
        // while the panels compared below are gathered without that flag.
        var stairwellRooms = generator.GetComponentsInChildren<ProceduralRoom>(true).Where(x => x != room &&
            (x.GetFinalProceduralRoomType() == ProceduralRoomType.StairsUpper ||
             x.GetComponentsInChildren<ProceduralFurniture>(true).Any(f => f.furnitureType == FurnitureType.StairsEntrance ||
                f.furnitureType == FurnitureType.StairsHallwayToBasement || f.furnitureType == FurnitureType.StairsBasementToOutside)));

        var roomPanels = room.GetComponentsInChildren<ProceduralFloorPanel>().Select(x => x.transform.position).ToList();
        // A stairwell matches when any of its panels lies within 0.5 of one of the room's panels
        // on both x and z; height is not compared.
        return stairwellRooms.Where(stairwell => stairwell.GetComponentsInChildren<ProceduralFloorPanel>().Any(panel =>
            roomPanels.Any(p => Mathf.Abs(p.x - panel.transform.position.x) < 0.5f && Mathf.Abs(p.z - panel.transform.position.z) < 0.5f))).ToList();
    }

    /// <summary>
    /// True if room's floor overlaps that of any other room in the list. The room itself is skipped
    /// by reference, so it may appear in the list.
    /// </summary>
    public static bool IsOverlappingWithAnyRoom(this ProceduralRoom room, List<ProceduralRoom> rooms)
    {
        foreach(var room2 in rooms)
        {
            if(room == room2)
            {
                continue;
            }
            if(room.IsOverlappingWithRoom(room2))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Two rooms overlap when any floor panel of one lies within 0.5 of any floor panel of the
    /// other. The comparison uses full world positions, so it checks every pair of panels.
    /// </summary>
    private static bool IsOverlappingWithRoom(this ProceduralRoom room1, ProceduralRoom room2)
    {
        foreach(var floorPanel1 in room1.GetComponentsInChildren<ProceduralFloorPanel>())
        {
            foreach (var floorPanel2 in room2.GetComponentsInChildren<ProceduralFloorPanel>())
            {
                if (floorPanel1.transform.position.ApproximatelyEquals(floorPanel2.transform.position, 0.5f))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looks for doorways of thisRoom on the side facing away from relativeToDirection that share a
    /// position with doorways of relativeRoom on the relativeToDirection side.
    /// </summary>
    private static bool HasDoorsOverlapping(this ProceduralRoom thisRoom, ProceduralRoom relativeRoom, CardinalDirection relativeToDirection)
    {
        var thisRoomDoorsFromGivenDirection = thisRoom.GetWalls(relativeToDirection.Opposite()).Where(wall => wall.wallType == WallSectionType.wall_doorway).ToList();
        var relativeRoomDoorsFromGivenDirection = relativeRoom.GetWalls(relativeToDirection).Where(wall => wall.wallType == WallSectionType.wall_doorway).ToList();

        foreach (var thisRoomDoor in thisRoomDoorsFromGivenDirection)
        {
            foreach (var relativeRoomDoor in relativeRoomDoorsFromGivenDirection)
            {
                if(thisRoomDoor.transform.position.ApproximatelyEquals(relativeRoomDoor.transform.position, 0.5f))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True if any other wall in allRooms, this wall's own room included, sits within 0.5 of this
    /// wall. Plain walls of ground-type rooms are skipped, so they never count as overlaps.
    /// </summary>
    public static bool IsOverlappingWithOtherWall(this ProceduralWall proceduralWall, List<ProceduralRoom> allRooms)
    {
        foreach(var room in allRooms)
        {
            var walls = room.GetAllWalls();
            foreach (var wall in walls)
            {
                if(wall == proceduralWall)
                {
                    continue;
                }

                if(room.GetFinalProceduralRoomType() == ProceduralRoomType.ground && wall.wallType == WallSectionType.wall)
                {
                    continue;
                }

                if (wall.transform.position.ApproximatelyEquals(proceduralWall.transform.position, 0.5f))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first other wall of any type in allRooms found within 0.5 of this one, or null
    /// if there is none. With ignoreInactive, walls whose own GameObject is inactive (activeSelf)
    /// are skipped.
    /// </summary>
    public static ProceduralWall IsOverlappingWithDoorOrWindow(this ProceduralWall proceduralWall, List<ProceduralRoom> allRooms, bool ignoreInactive = false)
    {
        foreach (var room in allRooms)
        {
            var walls = room.GetAllWalls();
            foreach (var wall in walls)
            {
                if(ignoreInactive)
                {
                    if(!wall.gameObject.activeSelf)
                    {
                        continue;
                    }
                }
                if (wall == proceduralWall)
                {
                    continue;
                }

                if (wall.transform.position.ApproximatelyEquals(proceduralWall.transform.position, 0.5f))
                {
                    return wall;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// True if any other pillar in allRooms, including this pillar's own room, sits within 0.5 of
    /// this one.
    /// </summary>
    public static bool IsOverlappingWithOtherPillar(this ProceduralPillar proceduralPillar, List<ProceduralRoom> allRooms)
    {
        foreach (var room in allRooms)
        {
            var pillars = room.GetAllPillars();
            foreach (var pillar in pillars)
            {
                if (pillar == proceduralPillar)
                {
                    continue;
                }
                if (pillar.transform.position.ApproximatelyEquals(proceduralPillar.transform.position, 0.5f))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Counts exterior-type walls (exterior, exterior doorway, exterior double doorway, window)
    /// whose colliders lie within a 0.15 sphere at the pillar's centre. It returns true once two
    /// are counted.
    /// </summary>
    private static bool HasExternalWallsConnectingToIt(this ProceduralPillar proceduralPillar)
    {
        var hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position, 0.15f, LayerMask.GetMask(Layers.Walls));
        var hitCount = 0;

        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if(wall != null)
            {
                if (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_window || wall.wallType == WallSectionType.wall_exterior_double_doorway)
                {
                    hitCount++;

                    if(hitCount >= 2)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Probes 0.3 to the right, left, forward and back of the pillar with 0.1 spheres and looks for
    /// a plain wall or interior doorway in each direction. True when both opposite sides on one
    /// axis have one, meaning the pillar sits in a straight run of normal walls.
    /// </summary>
    public static bool IsBetweenTwoSamePlaneNormalWalls(this ProceduralPillar proceduralPillar)
    {
        var hasRight = false;
        var hasLeft = false;
        var hasUp = false;
        var hasDown = false;

        var hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.right * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if(wall != null)
            {
                if (wall.wallType == WallSectionType.wall || wall.wallType == WallSectionType.wall_doorway)
                {
                    hasRight = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.left * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall || wall.wallType == WallSectionType.wall_doorway)
                {
                    hasLeft = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.forward * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall || wall.wallType == WallSectionType.wall_doorway)
                {
                    hasUp = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.back * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall || wall.wallType == WallSectionType.wall_doorway)
                {
                    hasDown = true;
                    break;
                }
            }
        }

        // A corner (one side on each axis) does not count; only opposite pairs do.
        if ((hasUp && hasDown) || (hasLeft && hasRight))
            return true;

        return false;
    }

    /// <summary>
    /// Same four probes as the normal-wall version, but it counts exterior walls, exterior
    /// doorways, exterior double doorways and windows, so it detects a pillar inside a straight run
    /// of outer walls.
    /// </summary>
    public static bool IsBetweenTwoSamePlaneExternalWalls(this ProceduralPillar proceduralPillar)
    {
        var hasRight = false;
        var hasLeft = false;
        var hasUp = false;
        var hasDown = false;

        var hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.right * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway || wall.wallType == WallSectionType.wall_window)
                {
                    hasRight = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.left * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway || wall.wallType == WallSectionType.wall_window)
                {
                    hasLeft = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.forward * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway || wall.wallType == WallSectionType.wall_window)
                {
                    hasUp = true;
                    break;
                }
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.back * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                if (wall.wallType == WallSectionType.wall_exterior || wall.wallType == WallSectionType.wall_exterior_doorway || wall.wallType == WallSectionType.wall_exterior_double_doorway || wall.wallType == WallSectionType.wall_window)
                {
                    hasDown = true;
                    break;
                }
            }
        }

        if ((hasUp && hasDown) || (hasLeft && hasRight))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the two walls on either side of a pillar along one axis, found with the same
    /// 0.3-offset probes but for walls of any type. The forward/back pair takes priority over
    /// left/right, and the result holds either 0 or 2 walls.
    /// </summary>
    public static List<ProceduralWall> GetConnectingWalls(this ProceduralPillar proceduralPillar)
    {
        ProceduralWall right = null;
        ProceduralWall left = null;
        ProceduralWall up = null;
        ProceduralWall down = null;

        var hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + Vector3.right * 0.3f, 0.1f, LayerMask.GetMask(Layers.Walls));

        var connectingWalls = new List<ProceduralWall>();

        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                right = wall;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + Vector3.left * 0.3f, 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                left = wall;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + Vector3.forward * 0.3f, 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                up = wall;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + Vector3.back * 0.3f, 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (wall != null)
            {
                down = wall;
                break;
            }
        }

        if (up != null && down != null)
        {
            connectingWalls.Add(up);
            connectingWalls.Add(down);
        }
        else if (left != null && right != null)
        {
            connectingWalls.Add(left);
            connectingWalls.Add(right);
        }

        return connectingWalls;
    }

    /// <summary>
    /// Probes 1.5 units either side of the wall's centre along world x, not along the wall's own
    /// facing, for colliders on the Walls layer that belong to a pillar. Each side adds at most
    /// one, so the result holds 0 to 2 pillars.
    /// </summary>
    public static List<ProceduralPillar> GetConnectingPillars(this ProceduralWall proceduralWall)
    {
        Collider[] hitColliders = Physics.OverlapSphere(proceduralWall.transform.position + Vector3.right * 1.5f, 0.1f, LayerMask.GetMask(Layers.Walls));
        var connectingPillars = new List<ProceduralPillar>();

        foreach (var collider in hitColliders)
        {
            var pillar = collider.gameObject.GetComponentInParent<ProceduralPillar>();
            if (pillar != null)
            {
                connectingPillars.Add(pillar);
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralWall.transform.position + Vector3.left * 1.5f, 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var pillar = collider.gameObject.GetComponentInParent<ProceduralPillar>();
            if (pillar != null)
            {
                connectingPillars.Add(pillar);
                break;
            }
        }

        return connectingPillars;
    }

    /// <summary>
    /// Probes the same four neighbour spots as the other pillar tests, but counts only colliders
    /// whose wall is in roomWalls. True when two perpendicular sides are present. A T-junction or a
    /// crossing also passes, because any one adjacent perpendicular pair is enough.
    /// </summary>
    public static bool IsCornerPillarWithinRoom(this ProceduralPillar proceduralPillar, List<ProceduralWall> roomWalls)
    {
        var hasRight = false;
        var hasLeft = false;
        var hasUp = false;
        var hasDown = false;

        var hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.right * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (!roomWalls.Exists(x => x == wall))
                continue;

            if (wall != null)
            {
                hasRight = true;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.left * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (!roomWalls.Exists(x => x == wall))
                continue;

            if (wall != null)
            {
                hasLeft = true;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.forward * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (!roomWalls.Exists(x => x == wall))
                continue;

            if (wall != null)
            {
                hasUp = true;
                break;
            }
        }

        hitColliders = Physics.OverlapSphere(proceduralPillar.transform.position + (Vector3.back * 0.3f), 0.1f, LayerMask.GetMask(Layers.Walls));
        foreach (var collider in hitColliders)
        {
            var wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>();
            if (!roomWalls.Exists(x => x == wall))
                continue;

            if (wall != null)
            {
                hasDown = true;
                break;
            }
        }

        if ((hasLeft && hasUp) || 
            (hasUp && hasRight) || 
            (hasRight && hasDown) || 
            (hasDown && hasLeft))
            return true;

        return false;
    }

    /// <summary>
    /// Destroys every floor segment lying within 0.5 of any wall or pillar of any room, so the
    /// rooms' floors don't show under shared edges. All wall and pillar transforms are gathered
    /// first, then every segment is tested against all of them.
    /// </summary>
    public static void RemoveAllFloorSectionsUnderWalls(List<ProceduralRoom> rooms)
    {
        var floorSectionsToRemove = new List<Transform>();
        var wallAndPillarTransforms = new List<Transform>();

        foreach (var room in rooms)
        {
            wallAndPillarTransforms.AddRange(room.GetAllWalls().Select(x => x.transform));
            wallAndPillarTransforms.AddRange(room.GetAllPillars().Select(x => x.transform));
        }

        foreach (var room in rooms)
        {
            foreach (var room1 in room.GetAllFloorPanels())
            {
                foreach (var floorSectionTransform in room1.GetFloorSegments())
                {
                    foreach (var wallTransform in wallAndPillarTransforms)
                    {
                        if (wallTransform.position.ApproximatelyEquals(floorSectionTransform.position, 0.5f))
                        {
                            floorSectionsToRemove.Add(floorSectionTransform);
                        }
                    }
                }
            }
        }

        floorSectionsToRemove.ForEach(x => UnityEngine.Object.Destroy(x.gameObject));
    }

    /// <summary>
    /// Builds one combined floor mesh per room. Rooms are grouped by story so each mesh can be
    /// parented under its story object. The mesh joins the room's floor segments, doorway and arch
    /// floor strips and arch-pillar floor pieces with a slightly offset copy of each. It gets a
    /// MeshCollider on the Floor layer, and the original pieces lose their colliders.
    /// </summary>
    public static void CombineAllFloorMeshes(List<ProceduralRoom> rooms)
    {
        // Groups rooms by story type. Rooms within a group are still processed one by one, each
        // producing its own mesh object.
        var roomsSectionedIntoBoundTypes = new Dictionary<HouseGenerationBoundType, List<ProceduralRoom>>();

        foreach(var room in rooms)
        {
            if(!roomsSectionedIntoBoundTypes.ContainsKey(room.houseGenerationBoundType))
            {
                roomsSectionedIntoBoundTypes.Add(room.houseGenerationBoundType, new List<ProceduralRoom>());
            }

            roomsSectionedIntoBoundTypes[room.houseGenerationBoundType].Add(room);
        }

        foreach(var item in roomsSectionedIntoBoundTypes)
        {
            foreach(var room in item.Value)
            {
                var floorMeshFilters = new List<MeshFilter>();
                var procRoomType = room.GetFinalProceduralRoomType();
                var gameObject = new GameObject(procRoomType.ToString() + " Mesh");

                foreach (var roomFloorPanel in room.GetAllFloorPanels())
                {
                    foreach (var floorSegment in roomFloorPanel.GetFloorSegments())
                    {
                        floorMeshFilters.AddRange(floorSegment.GetComponentsInChildren<MeshFilter>().ToList());
                    }
                }

                // We still wanna add the mesh of the doorway and exterior_doorway floor so 
                // the players dont fall through, we wanna just add the floor, not the theme,
                // so when we see this doorway walls, it still follows the theme of this level
                var allWalls = room.GetAllWalls();

                foreach (var wall in allWalls.Where(x => x.wallType == WallSectionType.wall_arch || x.wallType == WallSectionType.wall_doorway || x.wallType == WallSectionType.wall_exterior_doorway || x.wallType == WallSectionType.wall_half_arch || x.wallType == WallSectionType.wall_exterior_double_doorway))
                {
                    if (wall.wallType == WallSectionType.wall_doorway || wall.wallType == WallSectionType.wall_exterior_doorway)
                    {
                        // Doorway floor strips are chosen by the child object name; other meshes
                        // under the wall are left out.
                        floorMeshFilters.AddRange(wall.GetComponentsInChildren<MeshFilter>().Where(x => x.name == "doorway_floor").ToList());
                    }
                    else if (wall.wallType == WallSectionType.wall_arch || wall.wallType == WallSectionType.wall_half_arch)
                    {
                        floorMeshFilters.AddRange(wall.GetComponentsInChildren<MeshFilter>().Where(x => x.name == "wallsection2_half_floor").ToList());
                    }
                }

                // The arch pillar uses a very small floor mesh to make the navmesh easier,
                // so we need these also
                var allPillars = room.GetAllPillars();

                foreach (var pillar in allPillars.Where(x => x.pillarType == PillarSectionType.pillar_arch))
                {
                    floorMeshFilters.AddRange(pillar.GetComponentsInChildren<MeshFilter>()
                        .Where(x => x.name == "floor3_sml (2)").ToList());
                }

                // Slots 0..n-1 hold the original meshes and slots n..2n-1 hold the thickened
                // copies. For example, 10 filters give 20 entries, and entry 13 copies filter 3
                // (13 - 10).
                var combine = new CombineInstance[floorMeshFilters.Count * 2]; // Times 2 of the floorMeshfilter count for our high double sided metal plate mesh
                for (int i = 0; i < floorMeshFilters.Count; i++)
                {
                    combine[i].mesh = floorMeshFilters[i].sharedMesh;
                    // World matrices are baked into the combined mesh, so the new object at the
                    // origin with identity transform reproduces the pieces in place.
                    combine[i].transform = floorMeshFilters[i].transform.localToWorldMatrix;

                    /// Remove all colliders from the original mesh
                    floorMeshFilters[i].gameObject.GetComponentsInChildren<Collider>().ToList().ForEach(x => UnityEngine.Object.Destroy(x));
                }

                // Second loop for making the floor mesh double sided using a high metal plate,
                // this is so when we play at higher fps, we dont fall through the ground
                for (int i = floorMeshFilters.Count; i < floorMeshFilters.Count * 2; i++)
                {
                    // The copy is each vertex pushed 0.1 against its normal.
                    combine[i].mesh = ThickerMeshUsingNormals(floorMeshFilters[i - floorMeshFilters.Count].sharedMesh, -0.1f);
                    combine[i].transform = floorMeshFilters[i - floorMeshFilters.Count].transform.localToWorldMatrix;
                }

                var meshFilter = gameObject.GetOrAddComponent<MeshFilter>();
                meshFilter.mesh = new Mesh();
                meshFilter.mesh.CombineMeshes(combine);

                gameObject.SetActive(true);

                var meshCollider = gameObject.GetOrAddComponent<MeshCollider>();
                // The collider reuses the combined mesh, so it matches the visible floor including
                // the offset copy.
                meshCollider.sharedMesh = meshFilter.sharedMesh;

                var floorPanel = gameObject.GetOrAddComponent<ProceduralFloorPanel>();
                if (room.GetFinalProceduralRoomType() == ProceduralRoomType.ground)
                {
                    // Since the ground exterior walls are basically sections just floating up in the air, 
                    // the floor panel isnt included in the open spaces raycasts from the floor panel,
                    // so we gotta manually ignore when performing the raycast from this floor panel
                    floorPanel.ignoreExternalWallCheckFloorRaycast = true;
                }

                gameObject.layer = LayerMask.NameToLayer(Layers.Floor);
                // SetParent keeps world position by default, which preserves the baked world-space
                // vertices. The parent is the story whose bound type equals this group's key,
                // looked up through the group's first room.
                gameObject.transform.SetParent(item.Value[0].proceduralHouseLayout.proceduralHouseStories.FirstOrDefault(x => x.houseGenerationBounds.houseGenerationBoundType == item.Key).transform);
                room.AddFloorMeshCollider(gameObject);
            }
        }
    }

    // Function directly from http://wiki.unity3d.com/index.php?title=ThickerMeshUsingNormals
    private static Mesh ThickerMeshUsingNormals(Mesh m, float fPerturb)
    {
        // Returns a new mesh whose vertices are each moved by the normal times fPerturb, with
        // fPerturb -0.1 moving them 0.1 inward. The triangle list is reused unchanged, and normals
        // are recalculated afterward.
        Vector3[] aVertices = m.vertices;
        // The mesh is expected to have one normal for each vertex, since both arrays are indexed
        // together.
        Vector3[] aNormals = m.normals;

        int nVertices = aVertices.Length;
        Vector3[] aNewVertices = new Vector3[nVertices];
        for (int i = 0; i < nVertices; i++)
        {
            ref Vector3 oNewVertex = ref aNewVertices[i];
            oNewVertex = aVertices[i] + aNormals[i] * fPerturb;
        }

        Mesh mNew = new Mesh();
        mNew.vertices = aNewVertices;
        mNew.triangles = m.triangles;
        mNew.RecalculateNormals();
        return mNew;
    }
}
