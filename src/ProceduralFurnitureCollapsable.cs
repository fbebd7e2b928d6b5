/*
 * Tilts furniture around a pivot by stored per-axis angles to show it collapsed, and reverses that
 * tilt. Collapsing turns Z, X, then Y, each about the object's current axes. The editor variant
 * also lowers the pivot onto the floor found by a downward ray, and uncollapsing snaps the origin
 * to that floor.
 */
using UnityEngine;

public class ProceduralFurnitureCollapsable : MonoBehaviour
{
    /// <summary>
    /// Angles in degrees, one per axis; replaced by a difference when a collapsed prefab is swapped
    /// in.
    /// </summary>
    public Vector3 collapsedRotation;
    public Transform collapsePivot;
    public bool isCollapsed;

    public void CollapseFurnitureEditor()
    {
        transform.RotateAround(collapsePivot.position, transform.forward, collapsedRotation.z);
        transform.RotateAround(collapsePivot.position, transform.right, collapsedRotation.x);
        transform.RotateAround(collapsePivot.position, transform.up, collapsedRotation.y);

        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 3f, LayerMask.GetMask(Layers.Floor)))
        {
            // Pivot height above the floor hit, e.g. a pivot at 1.2 over a floor at 0 moves the
            // object down 1.2.
            float yDis = collapsePivot.transform.position.y - hit.point.y;
            transform.position -= new Vector3(0f, yDis, 0f);
        }
        isCollapsed = true;
    }

    public void CollapseFurniture()
    {
        transform.RotateAround(collapsePivot.position, transform.forward, collapsedRotation.z);
        transform.RotateAround(collapsePivot.position, transform.right, collapsedRotation.x);
        transform.RotateAround(collapsePivot.position, transform.up, collapsedRotation.y);

        isCollapsed = true;
    }

    public void UncollapseFurniture()
    {        
        // Turns go in the reverse order of collapsing (Y, X, Z), so each undoes the last one left.
        transform.RotateAround(collapsePivot.position, -transform.up, collapsedRotation.y);
        transform.RotateAround(collapsePivot.position, -transform.right, collapsedRotation.x);
        transform.RotateAround(collapsePivot.position, -transform.forward, collapsedRotation.z);

        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 3f, LayerMask.GetMask(Layers.Floor)))
        {
            float yDis = collapsePivot.transform.position.y - hit.point.y;
            transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
        }
        isCollapsed = false;
    }
}
