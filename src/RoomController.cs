/*
 * Keeps the registry of RoomInfo components that AssignRoomInfo fills and answers spatial queries
 * over it: which room holds a collider, point or door, whether a point lies inside the house, and
 * where a free random floor spot can be found. Setup must run after every room is registered,
 * since it derives each room's share of the total collider area, jams a configured number of
 * doors, then raises OnRoomsSetup. Random placement samples a ring around a center, widens the
 * ring by 3 units while its outer radius is under 50, and finally falls back to picking whole
 * rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomController : Singleton<RoomController>
{
    #region Events

    public delegate void RoomsSetupEvent();

    /// <summary>
    /// Starts as a no-op delegate so Setup can invoke it even when nothing has subscribed.
    /// </summary>
    public RoomsSetupEvent OnRoomsSetup = () => { /* NO OP */ };

    #endregion

    /// <summary>
    /// Filled only through AssignRoomInfo; list order decides which room wins in the first-match
    /// lookups below.
    /// </summary>
    private List<RoomInfo> roomInfos = new List<RoomInfo>();

    private List<int> roomsPlayerHasEntered = new List<int>();

    /// <summary>
    /// Matches by reference against each room's collider list and returns the first room in
    /// registration order that owns coll, or null when none does.
    /// </summary>
    public RoomInfo GetRoomFromCollider(Collider coll)
    {
        return roomInfos.FirstOrDefault(c => c.GetColliders().Exists(x => x == coll));
    }

    /// <summary>
    /// Tests only the transform's position, checks outside rooms as well as inside ones, and
    /// returns the first room whose bounds hold it, or null.
    /// </summary>
    public RoomInfo GetRoomContainingTransform(Transform transform)
    {
        foreach (var roomInfo in roomInfos)
        {
            if (roomInfo.HasPointWithinBounds(transform.position))
            {
                return roomInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Linear search by number; if several rooms share a number the earliest registered one is
    /// returned, and null when none matches.
    /// </summary>
    public RoomInfo GetRoom(int roomNumber)
    {
        foreach (var room in roomInfos)
        {
            if (room.GetRoomNumber() == roomNumber)
            {
                return room;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares instance IDs, so a door listed by two rooms returns both rooms, and a door no room
    /// lists gives an empty list.
    /// </summary>
    public List<RoomInfo> GetRoomsConnectedToDoor(DoorObject doorObject)
    {
        return roomInfos
        .Where(x =>
            x.GetDoors().Exists(
                door => door.GetInstanceID() == doorObject.GetInstanceID()))
        .ToList();
    }

    /// <summary>
    /// Returns the live backing list, so changes a caller makes to it alter the registry itself.
    /// </summary>
    public List<RoomInfo> GetRooms()
    {
        return roomInfos;
    }

    /// <summary>
    /// A door listed by more than one room appears once per listing room; duplicates are kept.
    /// </summary>
    public List<DoorObject> GetAllDoors()
    {
        var result = new List<DoorObject>();
        foreach (var roomInfo in roomInfos)
        {
            result.AddRange(roomInfo.GetDoors());
        }

        return result;
    }

    /// <summary>
    /// Only rooms flagged IsOutside contribute, so a door appears here only if some outside room
    /// lists it, once per such room.
    /// </summary>
    public List<DoorObject> GetAllOutsideDoors()
    {
        var result = new List<DoorObject>();
        foreach (var roomInfo in GetRooms().Where(room => room.IsOutside))
        {
            result.AddRange(roomInfo.GetDoors());
        }

        return result;
    }

    /// <summary>
    /// Scans every DoorObject in the scene rather than the registered rooms and skips doors already
    /// open or opening; the jammed flag is cleared on the whole selection before any door is opened
    /// inward relative to roomTransform.
    /// </summary>
    public void OpenAllDoorInwards(Transform roomTransform)
    {
        var doorColliders = FindObjectsOfType<DoorObject>().ToList();
        doorColliders = doorColliders.Where(x => !x.IsOpen() && !x.IsOpening()).ToList();
        doorColliders.ForEach(door => door.IsJammed(false));
        doorColliders.ForEach(door => door.OpenInwards(roomTransform));
    }

    /// <summary>
    /// Unlike OpenAllDoorInwards, this uses only registered doors, keeps doors that are
    /// mid-opening, and opens each relative to the player's transform after clearing its jammed
    /// flag.
    /// </summary>
    public void OpenAllDoors()
    {
        var doorColliders = GetAllDoors().Where(door => !door.IsOpen()).ToList();
        doorColliders.ForEach(door => door.IsJammed(false));
        doorColliders.ForEach(door => door.Open(PlayerController.instance.transform));
    }

    /// <summary>
    /// Builds a fresh list on each call from each room's own entered flag.
    /// </summary>
    public List<RoomInfo> GetRoomsPlayerHasEntered()
    {
        return roomInfos.Where(x => x.HasPlayerEnteredRoom()).ToList();
    }

    /// <summary>
    /// Samples around centerPosition with no line-of-sight test, no entered-room restriction and no
    /// fallback to the player's position.
    /// </summary>
    public Vector3 GetRandomPositionInHouseUsingCircle(
        Vector3 centerPosition,
        float circleRadius,
        float minDistance,
        float maxDistance,
        int layerMask)
    {
        return GetRandomPositionInHouseUsingCircle(
            circleRadius,
            minDistance,
            maxDistance,
            false,
            layerMask,
            centerPosition,
            false,
            false);
    }

    /// <summary>
    /// Tries 150 random points on a ring between the min and max distance from the center, which is
    /// the player unless centerPosition is given. A point is accepted when it lies in an inside
    /// room, optionally in a room the player has entered, has floor beneath it, has no obstacle
    /// within radius, and optionally sees the player. Failing that it retries with a wider ring,
    /// then falls back as described below.
    /// </summary>
    public Vector3 GetRandomPositionInHouseUsingCircle(
        float radius = 0.5f,
        float minDistanceFromPlayer = 0f,
        float maxDistanceFromPlayer = 50f,
        bool needsLineOfSight = false,
        int layerMask = -2,
        Vector3? centerPosition = null,
        bool onlyUseRoomsPlayerHasEntered = false,
        bool fallbackToPlayerPosition = false)
    {
        // Default obstacle layers, the player layer among them, used by the clearance test when
        // layerMask is left at -2.
        var nonPlayerLayerMask = LayerMask.GetMask(
                                       Layers.EnemyJoints,
                                       Layers.Default,
                                       Layers.Furniture,
                                       Layers.Walls,
                                       Layers.Doors,
                                       Layers.Player,
                                       Layers.Highlight);

        // -2 is the keep-defaults sentinel; any other value replaces the default mask entirely.
        if (layerMask != -2)
        {
            nonPlayerLayerMask = layerMask;
        }

        RaycastHit hit;

        float angle;
        float radian;
        float randomDistanceFromPlayer;
        Vector3 newPos;
        // Attempt budget per ring width; each recursive widening gets a fresh 150.
        int i = 150;
        Vector3 centerPos = PlayerController.instance.transform.position;
        if (centerPosition != null)
        {
            centerPos = centerPosition.Value;
        }

        while (i > 0)
        {
            randomDistanceFromPlayer = UnityEngine.Random.Range(minDistanceFromPlayer, maxDistanceFromPlayer);
            angle = UnityEngine.Random.Range(0.0f, 360.0f);

            radian = angle * Mathf.Deg2Rad;

            // Sin feeds x and cos feeds z, so angle 0 points along +z; for example angle 90 and
            // distance 4 give a point 4 units along +x from the center, at the center's height.
            newPos = new Vector3(
                centerPos.x + randomDistanceFromPlayer *
                Mathf.Sin(radian),
                centerPos.y,
                centerPos.z + randomDistanceFromPlayer *
                Mathf.Cos(radian));

            // The same 0.25 offset on x and z is used for both the inside-house test and the
            // entered-room test.
            var positionOffset = new Vector3(0.25f, 0f, 0.25f);

            if (IsPointInsideHouseUsingOffset(newPos, positionOffset))
            {
                if (!onlyUseRoomsPlayerHasEntered ||
                    (onlyUseRoomsPlayerHasEntered && Singleton<RoomController>.instance.GetRoomsPlayerHasEntered()
                     .Exists(x => x.HasPointWithinBoundsUsingOffset(newPos, positionOffset))))
                {
                    // Casts down from 2 units above the candidate for up to 5 units against Floor
                    // only, so floor between 2 above and 3 below the center height is found; the
                    // result is the floor hit point, not newPos.
                    if (Physics.Raycast(newPos + Vector3.up * 2, Vector3.down, out hit, 5f, LayerMask.GetMask(Layers.Floor)))
                    {
                        // Trigger colliders are ignored; any solid collider on the mask within
                        // radius of the floor point rejects the candidate.
                        if (Physics.OverlapSphere(
                            hit.point,
                            radius,
                            nonPlayerLayerMask,
                            QueryTriggerInteraction.Ignore).Length == 0)
                        {
                            // Sight runs from 1 unit above the floor point to 1 unit above the
                            // player, even when another center was given, and only Walls, Doors
                            // and Highlight block it.
                            if (!needsLineOfSight || (needsLineOfSight && !Physics.Linecast(hit.point + Vector3.up * 1, (PlayerController.instance.transform.position + Vector3.up * 1), LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight))))
                            {
                                return hit.point;
                            }
                        }
                    }
                }
            }

            i--;
        }

        // Widening stops once the outer radius reaches 50: max 44 retries at 47 and then 50, while
        // the default of 50 never widens.
        if (maxDistanceFromPlayer < 50)
        {
            return GetRandomPositionInHouseUsingCircle(
            radius,
            minDistanceFromPlayer,
            maxDistanceFromPlayer + 3,
            needsLineOfSight,
            layerMask,
            centerPosition,
            onlyUseRoomsPlayerHasEntered,
            fallbackToPlayerPosition);
        }

        // Reached only after widening is exhausted, and it skips the room-based search below.
        if (fallbackToPlayerPosition)
        {
            return PlayerController.instance.transform.position;
        }

        // The room-based search receives the widened max distance and the resolved mask, and
        // measures from the player rather than centerPosition; it returns the zero vector when
        // nothing fits.
        return GetRandomPositionInHouse(radius, minDistanceFromPlayer, maxDistanceFromPlayer, nonPlayerLayerMask);
    }

    /// <summary>
    /// Always centred on the player, with the default obstacle mask and no entered-room
    /// restriction.
    /// </summary>
    public Vector3 GetRandomPositionNearPlayerWithLineOfSight(float radius, float minDistanceFromPlayer, float maxDistanceFromPlayer)
    {
        return GetRandomPositionInHouseUsingCircle(radius, minDistanceFromPlayer, maxDistanceFromPlayer, true);
    }

    /// <summary>
    /// Draws inside rooms at random without replacement, dropping a room that reports a zero
    /// furthest or closest point, lies wholly out of the distance range, or yields no free
    /// position. The zero vector signals both a room's failure and this method's.
    /// </summary>
    public Vector3 GetRandomPositionInHouse(float radius, float minDistanceFromPlayer, float maxDistanceFromPlayer, int layerMask)
    {
        var rooms = GetInsideRooms();

        while (rooms.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, rooms.Count);
            var randomRoomInfo = rooms[randomIndex];

            var furthestPointFromPlayer = randomRoomInfo.GetFurthestPointFromPlayer();
            var closestPointToPlayer = randomRoomInfo.GetClosestPointToPlayer();

            if (furthestPointFromPlayer.Equals(new Vector3()) || closestPointToPlayer.Equals(new Vector3()))
            {
                rooms.RemoveAt(randomIndex);
                continue;
            }

            // The first distance is measured to the room's furthest point and the second to its
            // closest point, so with min 5 a room whose furthest point is 4 away is dropped, and
            // with max 20 a room whose closest point is 25 away is dropped.
            var distanceFromPlayerInClosestPoint = Vector3.Distance(PlayerController.instance.transform.position, furthestPointFromPlayer);
            var distanceFromPlayerInFurthestPoint = Vector3.Distance(PlayerController.instance.transform.position, closestPointToPlayer);

            if (distanceFromPlayerInClosestPoint < minDistanceFromPlayer || distanceFromPlayerInFurthestPoint > maxDistanceFromPlayer)
            {
                rooms.RemoveAt(randomIndex);
                continue;
            }

            var randomPosition = randomRoomInfo.GetRandomPositionUsingLayerMask(radius, layerMask);

            if (!randomPosition.Equals(new Vector3()))
            {
                return randomPosition;
            }

            rooms.RemoveAt(randomIndex);
        }

        return new Vector3();
    }

    public List<RoomInfo> GetInsideRooms()
    {
        return roomInfos.Where(x => !x.IsOutside).ToList();
    }

    public void AssignRoomInfo(RoomInfo roomInfo)
    {
        roomInfos.Add(roomInfo);
    }

    /// <summary>
    /// Rooms must be registered first; sizes are normalized before jamming, and the event fires
    /// last so listeners see both results.
    /// </summary>
    public void Setup()
    {
        SetRoomsNormalizedSize();

        if (!GameController.instance.DisableJammedDoors)
        {
            SetJammedDoors();
        }

        OnRoomsSetup();
    }

    /// <summary>
    /// Calls each room's own object setup in registration order.
    /// </summary>
    public void SetupAllObjectsInsideRooms()
    {
        foreach (var roomInfo in roomInfos)
        {
            roomInfo.SetupAllObjectsInsideRoom();
        }
    }

    public bool IsPointInsideHouse(Vector3 point, Vector3 offset = new Vector3())
    {
        foreach (var roomInfo in roomInfos)
        {
            // Outside rooms never count, so a point that lies only in an outside room gives false.
            if (!roomInfo.IsOutside && roomInfo.HasPointWithinBounds(point))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan as IsPointInsideHouse but with the rooms' offset bounds test, which the random
    /// placement above uses.
    /// </summary>
    public bool IsPointInsideHouseUsingOffset(Vector3 point, Vector3 offset)
    {
        foreach (var roomInfo in roomInfos)
        {
            if (!roomInfo.IsOutside && roomInfo.HasPointWithinBoundsUsingOffset(point, offset))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Visits rooms in shuffled order and jams at most one eligible door per visited room until the
    /// configured count is used up. With a count of 2 and shuffled rooms [3, 1, 2], where room 3
    /// has no doors, rooms 1 and 2 each get one jammed door. Fewer eligible rooms than the count
    /// simply leave fewer jams.
    /// </summary>
    private void SetJammedDoors()
    {
        int numRoomsWithJammedDoors = GameController.instance.activeNumJammedDoors;
        List<int> roomNumbers = new List<int>();
        roomInfos.ForEach(roomInfo => roomNumbers.Add(roomInfo.GetRoomNumber()));

        roomNumbers.Shuffle();

        foreach (var roomNumber in roomNumbers)
        {
            if (numRoomsWithJammedDoors > 0)
            {
                // The room is always found, since the numbers were read from roomInfos.
                var roomInfo = roomInfos.First(x => x.GetRoomNumber() == roomNumber);
                if (roomInfo.GetDoors().Count == 0)
                {
                    continue;
                }

                // Excludes null entries, double doors, doors already jammed (for instance one
                // shared with a room visited earlier) and key-locked doors.
                List<DoorObject> validDoors = roomInfo.GetDoors().Where(
                    door => door != null &&
                            !door.IsDoubleDoors() &&
                            !door.IsJammed() &&
                            !door.IsLockedByKey()).ToList();

                if (validDoors.Count > 0)
                {
                    DoorObject door = validDoors.RandomElement();
                    door.IsJammed(true);
                    numRoomsWithJammedDoors--;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// A room's size is the summed product of its colliders' half-extents on x and y, divided by
    /// the same sum over all rooms, so the values add up to 1; rooms summing 2 and 6 get 0.25 and
    /// 0.75.
    /// </summary>
    private void SetRoomsNormalizedSize()
    {
        var totalSize = 0f;

        foreach (var roomInfo in roomInfos)
        {
            foreach (var collider in roomInfo.GetColliders())
            {
                totalSize += collider.bounds.extents.x * collider.bounds.extents.y;
            }
        }



        foreach (var roomInfo in roomInfos)
        {
            var size = 0f;

            foreach (var collider in roomInfo.GetColliders())
            {
                size += collider.bounds.extents.x * collider.bounds.extents.y;
            }

            roomInfo.SetNormalizedSize(size / totalSize);
        }
    }
}
