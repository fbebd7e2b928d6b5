/*
 * Serializable record of one procedural object's saved state: an optional wall or pillar with its
 * section type, a transform with visibility and local pose, hiding and clue flags, an X-axis flip
 * flag and a shared-state id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProceduralObjectSaveState
{
	public List<ProceduralWall> keyDoors;

	public ProceduralWall wall = null;
	public WallSectionType wallType;

	public ProceduralPillar pillar = null;
	public PillarSectionType pillarType;

	public Transform trans = null;
	public bool isVisible;
	public Vector3 localPosition = new Vector3();
	public Vector3 localEulerAngles = new Vector3();

	public bool isHidingWithWalls = false;
	public bool isHidingWithWallsPerState = false;

	public bool isHidingSubObjects = false;

	public bool disablePotentialClue = false;
	public bool shouldFlipOverXAxis = false;
	public bool isUsingSharedState = false;
	public int sharedStateId = 0;
}
