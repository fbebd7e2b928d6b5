/*
 * Passes trigger and collision enter and exit events from this object's collider on to the
 * RoomInfo given in Setup. Setup must run before any physics event reaches it.
 */
using UnityEngine;

public class RoomInfoChild : MonoBehaviour
{
    private RoomInfo roomInfo;

    public void Setup(RoomInfo info)
    {
        this.roomInfo = info;
    }

    void OnTriggerEnter(Collider coll)
    {
        roomInfo.OnChildTriggerEnter(coll);
    }

    void OnTriggerExit(Collider coll)
    {
        roomInfo.OnChildTriggerExit(coll);
    }

    void OnCollisionEnter(Collision coll)
    {
        roomInfo.OnChildCollisionEnter(coll);
    }

    void OnCollisionExit(Collision coll)
    {
        roomInfo.OnChildCollisionExit(coll);
    }
}
