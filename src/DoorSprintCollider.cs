/*
 * Sits on a door's sprint collider and acts as the door's highlight target. It forwards
 * highlighting to the parent DoorObject, or to that door's DoubleDoorObject when the door is one
 * of a pair. The cursor it reports depends on whether the door can be interacted with and whether
 * the player holds a matching key. Awake must run before any highlight or cursor query, because
 * those queries read the cached controller.
 */
using UnityEngine;

public class DoorSprintCollider : MonoBehaviour, IHighlightableObject
{
    private DoorObject controller;
    private bool hasBeenDestroyed = false;

    public bool HasBeenDestroyed()
    {
        return hasBeenDestroyed;
    }

    public GameObject myGameObject { get { return gameObject; }}

    public IHighlightableObject ShowHighlight(bool state)
    {
        if (controller.IsDoubleDoors())
        {
            controller.GetDoubleDoorObject().HighlightDoors(state);
        }
        else
        {
            controller.HighlightDoor(state);
        }
        return this;
    }

    public HighlightableObjectType GetHighlightableObjectType()
    {
        return HighlightableObjectType.Environment;
    }

    public CursorType GetMouseIcon() {
        // Doors that cannot be interacted with get the generic cursor first; a key-locked door
        // with no matching key in the inventory falls through to Open, like an unlocked door.
        if (!controller.CanInteract())
        {
            return CursorType.Generic;
        }
        else if (controller.IsLockedByKey() && Singleton<PlayerController>.instance.GetInventory().LockedDoorKeysCollected.Exists(x => controller.IsCorrectKey(x)))
        {
            return CursorType.Key;
        }
        return CursorType.Open;
    }

    public Vector3 GetCenterPosition()
    {
        return transform.parent.parent.position + Vector3.up;
    }

    public bool CanHighlight()
    {
        return true;
    }

    public void OpenDoorsFromSprint(Transform trans)
    {
    }

    private void OnDestroy()
    {
        hasBeenDestroyed = true;
    }

    private void Awake()
    {
        // Expects a DoorObject on the direct parent, which every other method here reads through
        // controller.
        controller = transform.parent.GetComponent<DoorObject>();
    }
}
