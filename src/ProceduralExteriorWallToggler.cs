/*
 * Shows and hides a group of exterior walls, pillars and other objects as the player enters or
 * leaves this object's trigger. Awake marks the listed walls and pillars as controlled by this
 * toggler. Setup drops null entries and records the wall positions, which HadWallAtPosition checks
 * later. Init adds extra controlled pieces to others, and walls can also be added or removed while
 * running. ForceHide hides everything unless the player is inside the box collider.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ProceduralExteriorWallToggler : MonoBehaviour {

    public List<ProceduralWall> walls;
    public List<ProceduralPillar> pillars;
    public List<GameObject> others;

    /// <summary>
    /// A snapshot taken in Setup; walls removed or added later do not change it.
    /// </summary>
    List<Vector3> wallPositions = new List<Vector3>();

    ProceduralRoom room;

    public void Setup() {
        walls.RemoveAll(x => x == null);
        pillars.RemoveAll(x => x == null);
        others.RemoveAll(x => x == null);

        walls.ForEach(x =>
            wallPositions.Add(x.transform.position)
        );
    }

    /// <summary>
    /// The given pieces, found under the object after this toggler, are switched with others.
    /// </summary>
    public void Init(List<ControlledByWallToggler> controlledPieces, Transform controlledParent) {
        // Each piece's GameObject joins others, so it is switched on and off together with the
        // walls.
        controlledPieces.ForEach(x => others.Add(x.gameObject));
    }

    public void CleanUpAfterDynamicAdditions() {
        walls.RemoveAll(x => x == null || x.gameObject == null);
    }

    public bool HadWallAtPosition(ProceduralWall wall) {
        // Compares only against the positions recorded in Setup, with a tolerance of 0.5.
        return wallPositions.Exists(x => x.ApproximatelyEquals(wall.transform.position, 0.5f));
    }

    public void RemoveWall(ProceduralWall wall) {
        walls.Remove(wall);
    }


    public void AddWallDynamically(ProceduralWall wall) {
        walls.Add(wall);
    }


    public void ForceHide() {
        // for player behind wall
        if (!( GetComponent<BoxCollider>().bounds.Contains(PlayerController.instance.transform.position + Vector3.up * 0.5f ) )) {
            walls.ForEach(x => x.Show(false, true));
            pillars.ForEach(x => x.Show(false));
            others.ForEach(x => x.gameObject.SetActive(false));
        }
    }

    void OnTriggerEnter(Collider coll) {
        if (coll.CompareTag(Tags.Player)) {
            walls.ForEach(x => x.Show(true, true));
            pillars.ForEach(x => x.Show(true));
            others.ForEach(x => x.gameObject.SetActive(true));
        }
    }

    void OnTriggerExit(Collider coll) {
        if (coll.CompareTag(Tags.Player)) {
            // The second Show argument is true only when IsPlayerInside reports false and the
            // player's y is below -0.1.
            walls.ForEach(x => x.Show(false, !PlayerController.instance.IsPlayerInside() && PlayerController.instance.transform.position.y < -0.1f));
            pillars.ForEach(x => x.Show(false));
            others.ForEach(x => x.gameObject.SetActive(false));
        }
    }

    void Awake() {
        room = GetComponentInParent<ProceduralRoom>();
        walls.ForEach(x => x.SetControlledBySpecificWallToggle());
        pillars.ForEach(x => x.SetControlledBySpecificWallToggle());
    }
}
