/*
 * Test agent that steers along the base AIPath toward a floor point picked by holding the right
 * mouse button. SearchPath is overridden to path to that stored point instead of the target
 * transform. The target is set to the agent's own transform only so the base class has a non-null
 * target.
 */
using UnityEngine;

[RequireComponent(typeof(Seeker))]
public class ArtDirCharTester : AIPath
{
    Vector3 targetPos;
    public LayerMask layerMask;
    protected override void Awake()
    {
        base.Awake();
        // Replaces any inspector layer mask, so clicks only hit the Floor layer.
        layerMask = LayerMask.GetMask(new string[] { "Floor" });
    }
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButton(1))
        {
            target = transform;
            MouseTarget();
        }
    }
    public void MouseTarget()
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rh = new RaycastHit();
        // Rays longer than 200 units or missing the floor keep the previous target point.
        if (Physics.Raycast(r, out rh, 200f, layerMask))
        {
            targetPos = rh.point;
        }
    }
    public override void SearchPath()
    {
        // A zero point means nothing has been picked yet, so no path is requested.
        if (targetPos == Vector3.zero)
            return;
        if (target == null) throw new System.InvalidOperationException("Target is null");
        lastRepath = Time.time;
        // This is where we should search to
        Vector3 targetPosition = targetPos;
        canSearchAgain = false;
        seeker.StartPath(GetFeetPosition(), targetPosition);
    }
}
