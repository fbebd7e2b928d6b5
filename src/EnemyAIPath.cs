/*
 * AIPath agent that moves to arbitrary positions and exposes two callbacks. MoveToPosition starts
 * a seeker path and creates a throwaway target object for the base class to follow. MovementUpdate
 * fires onTargetAlmostReached once per move when the path is short, and OnTargetReached forwards
 * to onTargetReached.
 */
using Pathfinding;
using UnityEngine;

public class EnemyAIPath : AIPath
{
    public delegate void OnTargetReachedDelegate();
    public delegate void OnTargetAlmostReachedDelegate();
    /// <summary>
    /// Both delegates start as empty lambdas, so they can be invoked with no subscribers.
    /// </summary>
    public OnTargetReachedDelegate onTargetReached = delegate { };
    public OnTargetAlmostReachedDelegate onTargetAlmostReached = delegate { };
    private bool targetAlmostReached = false;
    private int targetAlmostReachedCount = 10;
    private bool isMoving = false;
    public override void OnTargetReached()
    {
        onTargetReached();
    }
    public void MoveToPosition(Vector3 position, bool useGravity = false)
    {
        isMoving = true;
        Vector3 newPosition = position;
        seeker.StartPath(transform.position, newPosition);
        GameObject target = new GameObject("NewTarget");
        // The target object is handed to LocalSettings' PutObjectInGarbage.
        Singleton<LocalSettings>.instance.PutObjectInGarbage(target.transform);
        target.transform.position = newPosition;
        this.target = target.transform;
        // Cleared so the almost-reached callback can fire again for this move.
        targetAlmostReached = false;
    }
    protected override void MovementUpdate(float deltaTime)
    {
        base.MovementUpdate(deltaTime);

        // Counts the nodes of the seeker's current path and fires when there are between 1 and 10.
        // A 7-node path fires on the first update, a 30-node path does not.
        if(isMoving && !targetAlmostReached && seeker.GetCurrentPath().path.Count != 0 && seeker.GetCurrentPath().path.Count <= targetAlmostReachedCount)
        {
            targetAlmostReached = true;
            if(onTargetAlmostReached != null)
            {
                onTargetAlmostReached();
            }
        }
    }
}
