/*
 * Passes each RoomInfo under this object, inactive ones included, a sequential index from zero.
 */
using UnityEngine;

public class RoomControllerHelper : Singleton<RoomControllerHelper>
{
    public void Setup()
    {
        var index = 0;
        var rooms = transform.GetComponentsInChildren<RoomInfo>(true);
        foreach (var room in rooms)
        {
            room.Setup(index++);
        }
    }
}
