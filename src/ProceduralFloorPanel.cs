/*
 * A floor panel whose direct children are its segments: Setup records them, CleanUp drops
 * destroyed ones and Show switches them all on or off. LoadFinalFloors stores the floor stats'
 * surface info and gives every active renderer below the panel the stats' material.
 */
using Assets.Scripts.Grid;
using System.Collections.Generic;
using UnityEngine;

public class ProceduralFloorPanel : MonoBehaviour {

    public bool ignoreExternalWallCheckFloorRaycast;
    public ProceduralGenerationFloorPanelType floorPanelType;
    /// <summary>
    /// Filled by Setup; calling Setup twice adds the same children again.
    /// </summary>
    List<Transform> floorSegments = new List<Transform>();

    SurfaceInfoStats proceduralSurfaceInfoStats;
    public SurfaceInfoStats GetProceduralSurfaceInfoStats() {
        return proceduralSurfaceInfoStats;
    }

    public void LoadFinalFloors(ProceduralFloorStats floorStats) {

        proceduralSurfaceInfoStats = floorStats.surfaceInfo;
        // Without the true argument, renderers on inactive objects keep their old material.
        var renderers = GetComponentsInChildren<Renderer>();
        foreach(var r in renderers) {
            r.material = floorStats.material;
        }

    }

    public void Setup() {
        // Only direct children count as segments, not deeper descendants.
        foreach (Transform child in transform) {
            floorSegments.Add(child);
        }
    }

    public void CleanUp() {
        // Destroyed Unity objects compare equal to null, so this drops segments destroyed since
        // Setup.
        floorSegments.RemoveAll(x => x == null);
    }

    public List<Transform> GetFloorSegments() {
        return floorSegments;
    }

    /// <summary>
    /// The panel's colliders stop colliding with the given one, as when this floor lies over a
    /// floor that is already there.
    /// </summary>
    public void IgnoreCollisions(Collider otherCollider) {
        if (otherCollider == null) return;
        foreach (var c in GetComponentsInChildren<Collider>(true)) {
            Physics.IgnoreCollision(c, otherCollider);
        }
    }

    public void Show(bool state) {
        foreach (var segment in floorSegments) {
            segment.gameObject.SetActive(state);
        }
    }

}
