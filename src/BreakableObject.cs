/*
 * Breaks a game object only once: it tells OnBreak subscribers where the object was and how fast
 * it moved, then destroys it.
 */
using UnityEngine;

[RequireComponent(typeof(MyEventController))]
[RequireComponent(typeof(MyReactiveObject))]
[RequireComponent(typeof(MeleeHitTarget))]
public class BreakableObject : MonoBehaviour
{
    public delegate void OnBreakEvent(Collision coll, Vector3 position, Vector3 velocity);

    /// <summary>
    /// Starts as an empty lambda, so Break can invoke it without a null check.
    /// </summary>
    public OnBreakEvent OnBreak = (coll, position, velocity) => { };

    private bool hasBroken;


    public void Break(Collision coll = null)
    {
        if (hasBroken)
        {
            return;
        }

        // A collision with a FurnitureThrowDetachableObject never breaks the object.
        if (coll != null && coll.transform.GetComponent<FurnitureThrowDetachableObject>() != null)
        {
            return;
        }

        var rb = GetComponent<Rigidbody>();
        if (rb)
        {
            OnBreak(coll, transform.position, rb.velocity);
        }
        else
        {
            OnBreak(coll, transform.position, Vector3.zero);
        }

        // Set before Destroy, because Destroy is deferred to the end of the frame and later calls
        // in this frame must return early.
        hasBroken = true;
        Destroy(gameObject);
    }
}
