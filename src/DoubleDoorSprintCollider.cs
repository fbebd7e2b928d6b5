/*
 * Collider on a double door that highlights both leaves together and opens them when the player
 * runs into it. Awake caches the DoubleDoorObject two levels up. A collision with a Player-tagged
 * object while the player controller reports sprinting calls OpenFromSprint on both leaves.
 */
using UnityEngine;

public class DoubleDoorSprintCollider : MonoBehaviour, IHighlightableObject
{
    private DoubleDoorObject controller;

    public bool HasBeenDestroyed()
    {
        // Relies on Unity's overloaded equality, under which a destroyed component compares equal
        // to null.
        return this == null;
    }

    public GameObject myGameObject { get { return gameObject; }}

    public IHighlightableObject ShowHighlight(bool state)
    {
        controller.HighlightDoors(state);
        return this;
    }

    public CursorType GetMouseIcon()
    {
        return CursorType.Open;
    }

    public Vector3 GetCenterPosition()
    {
        // The offset uses world axes, so it does not follow the collider's rotation.
        return transform.position + Vector3.up + Vector3.right * 0.5f;
    }

    public HighlightableObjectType GetHighlightableObjectType()
    {
        return HighlightableObjectType.Environment;
    }

    public bool CanHighlight()
    {
        return true;
    }

    public void OpenDoorsFromSprint(Transform trans)
    {
    }

    private void Awake()
    {
        controller = transform.parent.parent.GetComponent<DoubleDoorObject>();
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.transform.CompareTag(Tags.Player) && Singleton<PlayerController>.instance.IsSprinting())
        {
            controller.OpenFromSprint(coll.transform);
        }
    }
}
