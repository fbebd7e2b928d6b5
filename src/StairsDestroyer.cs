/*
 * Replaces stairs with their destroyed version and refreshes the A* pathfinding graph over the
 * area. DestroyStairs activates destructionPrefab, starts the graph update and deactivates this
 * object. The coroutine runs on GameController because a coroutine started on this object would
 * stop once it is deactivated.
 */
using Pathfinding;
using System.Collections;
using UnityEngine;

[DisallowMultipleComponent]
public class StairsDestroyer: MonoBehaviour {

    public Vector3 areaToScan;
    public Vector3 areaToScanOffset;
    public GameObject destructionPrefab;

    public void DestroyStairs()
    {
        Execute();
    }

    void Execute()
    {
        destructionPrefab.SetActive(true);
        RecalculateAstarGraph(transform.position, areaToScan);
        gameObject.SetActive(false);
    }

    private void RecalculateAstarGraph(Vector3 position, Vector3 areaToScan)
    {
        GameController.instance.StartCoroutine(RecalculateAstarGraphCo(position, areaToScan));
    }

    private IEnumerator RecalculateAstarGraphCo(Vector3 position, Vector3 areaToScan)
    {
        // Waits one fixed step so physics sees the destruction prefab's colliders and this
        // object's removal before the graph rescan.
        yield return new WaitForFixedUpdate();

        // The scan box is centred on the transform plus areaToScanOffset, matching the gizmo.
        GraphUpdateObject updateObject = new GraphUpdateObject(new Bounds(position + areaToScanOffset, areaToScan));
        // Makes the update re-run the graph's physics checks for nodes inside the bounds.
        updateObject.updatePhysics = true;              
        AstarPath.active.UpdateGraphs(updateObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0, 1, 0.25f);
        Gizmos.DrawCube(transform.position + areaToScanOffset, areaToScan);
    }
}
