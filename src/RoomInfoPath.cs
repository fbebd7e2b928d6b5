/*
 * Plain container pairing a RoomInfo with a pathfinding Path and a position.
 */
using Pathfinding;
using UnityEngine;

public class RoomInfoPath
{
    public RoomInfo roomInfo;
    public Path path;
    public Vector3 position;
}
