/*
 * An object the player can carry and throw. Awake registers it in a static list with a unique id
 * and adds a BreakableObject if none is present. While isBeingControlled is set, Update pushes it
 * sideways away from nearby walls and doors. A collision breaks it only when both canDamagePlayer
 * and canSmashOnContact are set and breaking is enabled, and OnDestroy raises onDestroyed with its
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class ThrowableObject : MonoBehaviour
{
    public List<GameObject> detachableObjects;
    /// <summary>
    /// Starts as an empty handler so OnDestroy can raise it without a null check.
    /// </summary>
    public OnDestroyedEvent onDestroyed = new OnDestroyedEvent((int a) => { });
    public bool testForceThrow;

    public delegate void OnDestroyedEvent(int id);

    [HideInInspector]
    public bool canSmashOnContact;
    [HideInInspector]
    public bool isBeingControlled; // is this rigidboy being moved around by the player?
    [HideInInspector]
    public float moveAwayFromWallSpeed; // speed at which the throwable obect moves away from colliding walls when being controlled by the player
    [HideInInspector]
    public bool hasBeenThrown;

    public static List<ThrowableObject> AllThrowableObjects = new List<ThrowableObject>();
    /// <summary>
    /// Each instance takes the current value and increments it, so ids start at 0 and do not repeat
    /// within a run.
    /// </summary>
    private static int ID = 0;

    public int id { get; private set; }
    public float mass = 1.1f;

    private bool canDamagePlayer;
    private bool canShootToDestroy;

    private BreakableObject breakableObject;
    private Collider coll;

    private void Awake()
    {
        id = ID++;
        breakableObject = gameObject.GetOrAddComponent<BreakableObject>();
        coll = GetComponent<Collider>();
        AllThrowableObjects.Add(this);
    }

    public float GetMass()
    {
        return mass;
    }

    public bool CanBreak()
    {
        // Awake always adds a BreakableObject if none exists, so this reads its enabled flag
        // without a null check.
        return breakableObject.enabled;
    }

    public void CanBreak(bool state)
    {
        if (breakableObject != null)
        {
            breakableObject.enabled = state;
        }
    }

    public bool CanDamagePlayer()
    {
        return canDamagePlayer;
    }

    public void CanDamagePlayer(bool state)
    {
        canDamagePlayer = state;
    }

    public bool CanShootToDestroy()
    {
        return canShootToDestroy;
    }

    public void CanShootToDestroy(bool state)
    {
        canShootToDestroy = state;
    }

    public void Shatter() // force shatter
    {
        if(breakableObject)
        {
            breakableObject.Break();
        }
    }

    private void Update()
    {
        if(isBeingControlled)
        {
            var bounds = coll.bounds;
            // Bounds.Expand adds 0.5 to the size, which is a 0.25 margin on each side for the wall
            // and door test.
            bounds.Expand(0.5f);
            Collider[] walls = Physics.OverlapBox(bounds.center, bounds.extents, transform.rotation, LayerMask.GetMask(new string[] { Layers.Walls, Layers.Doors }));  
            if (walls.Length > 0)
            {                                        
                foreach (var col in walls)
                {                                               
                    // The push runs from the closest point on each overlapping collider to this
                    // object's centre, and the pushes from all overlaps are summed. y is zeroed
                    // after normalising, so a direction of (0.6,0.8,0) pushes at 0.6 of
                    // moveAwayFromWallSpeed.
                    var diff = (coll.bounds.center - col.ClosestPointOnBounds(coll.bounds.center)).normalized;
                    diff.y = 0;             
                    transform.position += diff * moveAwayFromWallSpeed * Time.deltaTime;
                }             
            }
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (CanDamagePlayer() && canSmashOnContact)
        {
            if(breakableObject != null && breakableObject.gameObject != null)
            {
                if (breakableObject.enabled)
                {
                    breakableObject.Break(coll);
                }
            }
        }
    }

    void OnDestroy()
    {
        onDestroyed(id);
    }
}
