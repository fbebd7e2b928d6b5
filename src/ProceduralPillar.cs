/*
 * Builds and controls one pillar of a procedural structure. LoadFinalPillar removes greybox
 * children, keeping flagged ones as shadow-only casters, then instantiates a corner or
 * type-specific prefab from the stats objects. Show later toggles the main renderers and sets
 * those kept greybox objects to the opposite state. IsCornerPillar, IsMultiCornerPillar and the
 * corner rotation each probe four world-axis points 0.3 units around the pillar for walls. Type
 * changes rebuild the section from a Resources prefab named after the enum value.
 */
using UnityEngine;
using System.Collections.Generic;

[SelectionBase]
[ExecuteInEditMode]
public class ProceduralPillar : MonoBehaviour
{
	/// <summary>
	/// Read by LoadFinalPillar to pick a prefab, and compared by SetPillarTypeGame so an unchanged
	/// type causes no rebuild.
	/// </summary>
	public PillarSectionType pillarType;
	[HideInInspector]
	public GameObject currentPillarSection;
	public CardinalDirection pillarDirection;
	/// <summary>
	/// Only ever set to true by SetControlledBySpecificWallToggle; nothing in this class resets it.
	/// </summary>
	public bool isControlledBySpecificWallToggle { get; private set; }
	/// <summary>
	/// Holds the last state passed to Show.
	/// </summary>
	public bool isShowing { get; private set; }
	/// <summary>
	/// Filled by LoadFinalPillar with kept greybox objects and never cleared, so calling it again
	/// appends the same objects again.
	/// </summary>
	private List<GameObject> greyboxSegmentsToShowWhenHidden = new List<GameObject>();

	public void SetControlledBySpecificWallToggle()
	{
		isControlledBySpecificWallToggle = true;
	}

	public void LoadFinalPillar(ProceduralStructureStats proceduralStructureStats, ProceduralExteriorStats proceduralExteriorStats, bool isCutoutRoom)
	{
		// Destroy is deferred to the end of the frame, so destroyed greybox objects still exist
		// for the rest of this call.
		if (transform.childCount > 0)
		{//remove data from greybox
			ProceduralDestroyMarker[] m_childProceduralGreybox = transform.GetComponentsInChildren<ProceduralDestroyMarker>();
			foreach (ProceduralDestroyMarker greyboxObject in m_childProceduralGreybox)
			{
				// Unflagged markers are removed; flagged ones stay, become shadow-only and are
				// remembered so Show can reveal them while the pillar is hidden.
				if (!greyboxObject.KeepGreyboxInFinal)
				{
					Destroy(greyboxObject.gameObject);
				}
				else
				{
					Renderer segmentRenderer = greyboxObject.GetComponent<Renderer>();
					//only cast shadows
					if (segmentRenderer != null)
					{
						segmentRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
					}
					greyboxSegmentsToShowWhenHidden.Add(greyboxObject.gameObject);
				}
			}
		}
		// The corner prefab is used only for an L-shaped wall junction, and only when the room is
		// a cutout or the pillar is exterior.
		if (IsCornerPillar() && (isCutoutRoom || pillarType == PillarSectionType.pillar_exterior))
		{
			// Exterior stats are used only for an exterior pillar outside a cutout room; an
			// exterior corner pillar in a cutout room takes the structure's corner prefab.
			GameObject proceduralPillarPrefab = pillarType == PillarSectionType.pillar_exterior && !isCutoutRoom ?
				proceduralExteriorStats.pillarCorner : proceduralStructureStats.pillarCorner;
			currentPillarSection = Instantiate(proceduralPillarPrefab, transform);
			currentPillarSection.transform.localEulerAngles = GetCornerPillarRotationAngle();

		}
		else
		{
			// For non-corner pillars, only the exterior type reads from the exterior stats; every
			// other type reads from the structure stats.
			GameObject proceduralPillarPrefab = pillarType != PillarSectionType.pillar_exterior ? proceduralStructureStats.GetPillarFromType(pillarType) : proceduralExteriorStats.GetPillarFromType(pillarType);
			currentPillarSection = Instantiate(proceduralPillarPrefab, transform);
		}
		// Resets the local position whatever offset the prefab carried; rotation is set only on
		// the corner path.
		currentPillarSection.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Gives every active ProceduralFloorSegment under the pillar the same material; segments
	/// without a Renderer are skipped.
	/// </summary>
	public void LoadFinalFloorSegments(ProceduralFloorStats floorStats)
	{
		ProceduralFloorSegment[] floorSegments = GetComponentsInChildren<ProceduralFloorSegment>();

		foreach (ProceduralFloorSegment floorSegment in floorSegments)
		{
			Renderer segmentRenderer = floorSegment.GetComponent<Renderer>();
			if (segmentRenderer != null)
			{
				segmentRenderer.material = floorStats.material;
			}
		}
	}

	public void Show(bool state)
	{
		isShowing = state;
		// Passing true includes inactive renderers, so objects deactivated by an earlier
		// Show(false) are found and can be reactivated.
		Renderer[] all = GetComponentsInChildren<Renderer>(true);
		foreach (Renderer each in all)
		{
			// A renderer with this exact object name is left untouched in both modes.
			if (each.name != "floor3_sml (2)")
			{
				// Outside greybox mode the objects are deactivated; in greybox mode they stay
				// active and only switch between normal rendering and shadows-only.
				if (!GameController.instance.greyboxMode)
				{
					each.gameObject.SetActive(state);
				}
				else
				{
					each.shadowCastingMode = state ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
				}
			}
		}
		// Runs after the loop above, so a kept greybox object that has its own Renderer ends up
		// active when the pillar is hidden and inactive when it is shown.
		foreach (GameObject greyboxSegment in greyboxSegmentsToShowWhenHidden)
		{
			greyboxSegment.SetActive(!state);
		}
	}
	/// <summary>
	/// true makes active renderers shadows-only and false restores normal rendering; neither
	/// isShowing nor the kept greybox objects are changed.
	/// </summary>
	public void FadeRenderer(bool state)
	{
		Renderer[] all = GetComponentsInChildren<Renderer>();
		foreach (Renderer each in all)
		{
			if (each.name != "floor3_sml (2)")
				each.shadowCastingMode = state ? UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly : UnityEngine.Rendering.ShadowCastingMode.On;
		}
	}

	/// <summary>
	/// Compares the two supplied types rather than the pillarType field; when they differ, every
	/// child is destroyed and a new section is built.
	/// </summary>
	public void CreatePillarFromPillarType(PillarSectionType lastPillarType, PillarSectionType newPillarType)
	{
		if (lastPillarType != newPillarType)
		{
			pillarType = newPillarType;
			// Iterates backwards because destroying a child shifts the indexes of the children
			// after it.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
			CreatePillarSection(pillarType);
		}
	}

	/// <summary>
	/// Only currentPillarSection is replaced, so other children such as kept greybox objects or
	/// floor segments remain.
	/// </summary>
	public void SetPillarTypeGame(PillarSectionType type)
	{
		if (pillarType != type)
		{
			if (currentPillarSection != null)
				DestroyImmediate(currentPillarSection);
			CreatePillarSection(type);
			pillarType = type;
		}
	}

	void CreatePillarSection(PillarSectionType type)
	{
		// If no prefab exists at this path, Resources.Load returns null and Instantiate throws.
		currentPillarSection = (GameObject)Instantiate(Resources.Load<GameObject>("Procedural/Base/pillarsection/" + type.ToString()));
		// SetParent keeps world position, so the three lines after it reset scale, position and
		// rotation to identity relative to the pillar.
		currentPillarSection.transform.SetParent(this.transform);
		currentPillarSection.transform.localScale = new Vector3(1f, 1f, 1f);
		currentPillarSection.transform.localPosition = new Vector3(0, 0, 0);
		currentPillarSection.transform.localEulerAngles = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Always rebuilds, unlike SetPillarTypeGame, and clears every child first.
	/// </summary>
	public void SetPillarTypeEditor(PillarSectionType type)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		CreatePillarSectionEditor(type);
		pillarType = type;
	}

	void CreatePillarSectionEditor(PillarSectionType type)
	{
	}

	/// <summary>
	/// True only when exactly two perpendicular sides touch a wall, for example forward and right
	/// alone; forward and back (a straight run), three sides or four sides all give false.
	/// </summary>
	public bool IsCornerPillar()
	{
		float distance = 0.3f;
		bool rightHit = false;
		bool leftHit = false;
		bool forwardHit = false;
		bool backHit = false;

		// The probe uses world axes, so the pillar's own rotation is ignored, and a collider
		// counts only when GetComponentInParentRecursive returns a ProceduralWall for it.
		Collider[] hitCollidersRight = Physics.OverlapSphere(transform.position + Vector3.right * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersRight)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				rightHit = true;
				break;
			}
		}

		Collider[] hitCollidersLeft = Physics.OverlapSphere(transform.position + Vector3.left * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersLeft)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				leftHit = true;
				break;
			}
		}

		Collider[] hitCollidersForward = Physics.OverlapSphere(transform.position + Vector3.forward * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersForward)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				forwardHit = true;
				break;
			}
		}

		Collider[] hitCollidersBack = Physics.OverlapSphere(transform.position + Vector3.back * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersBack)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				backHit = true;
				break;
			}
		}

		if ((forwardHit && rightHit && !leftHit && !backHit) ||
			(forwardHit && leftHit && !backHit && !rightHit) ||
			(backHit && leftHit && !forwardHit && !rightHit) ||
			(backHit && rightHit && !forwardHit && !leftHit))
		{//true
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same four probes as IsCornerPillar but the result requires three or more sides.
	/// </summary>
	public bool IsMultiCornerPillar(CardinalDirection multiPillarDirection = CardinalDirection.Any)
	{
		float distance = 0.3f;
		bool rightHit = false;
		bool leftHit = false;
		bool forwardHit = false;
		bool backHit = false;

		Collider[] hitCollidersRight = Physics.OverlapSphere(transform.position + Vector3.right * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersRight)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{//we hit a wall
				rightHit = true;
				break;
			}
		}

		Collider[] hitCollidersLeft = Physics.OverlapSphere(transform.position + Vector3.left * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersLeft)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{//we hit a wall
				leftHit = true;
				break;
			}
		}

		Collider[] hitCollidersForward = Physics.OverlapSphere(transform.position + Vector3.forward * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersForward)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{//we hit a wall
				forwardHit = true;
				break;
			}
		}

		Collider[] hitCollidersBack = Physics.OverlapSphere(transform.position + Vector3.back * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersBack)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{//we hit a wall
				backHit = true;
				break;
			}
		}

		// Any is true for any three or four hit sides, for example left, right and back; two sides
		// are never enough.
		if (multiPillarDirection == CardinalDirection.Any)
		{
			if ((forwardHit && leftHit && (rightHit || backHit)) ||
				(forwardHit && rightHit && (backHit || leftHit)) ||
				(backHit && rightHit && (forwardHit || leftHit)) ||
				(backHit && leftHit && (rightHit || forwardHit)))
			{//true
				return true;
			}
		}
		else if (multiPillarDirection == CardinalDirection.West)
		{
			if (forwardHit && backHit && leftHit)
			{
				return true;
			}

		}
		else if (multiPillarDirection == CardinalDirection.East)
		{
			if (rightHit && backHit && forwardHit)
			{
				return true;
			}

		}
		else if (multiPillarDirection == CardinalDirection.North)
		{
			if (leftHit && forwardHit && rightHit)
			{
				return true;
			}

		}
		else if (multiPillarDirection == CardinalDirection.South)
		{
			if (leftHit && rightHit && backHit)
			{
				return true;
			}

		}
		return false;
	}

	/// <summary>
	/// Maps the pair of walls found to a Y rotation for the corner prefab; only called after
	/// IsCornerPillar is true, so exactly one pair matches.
	/// </summary>
	Vector3 GetCornerPillarRotationAngle()
	{
		float distance = 0.3f;
		bool rightHit = false;
		bool leftHit = false;
		bool forwardHit = false;
		bool backHit = false;

		Collider[] hitCollidersRight = Physics.OverlapSphere(transform.position + Vector3.right * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersRight)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				rightHit = true;
				break;
			}
		}

		Collider[] hitCollidersLeft = Physics.OverlapSphere(transform.position + Vector3.left * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersLeft)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				leftHit = true;
				break;
			}
		}

		Collider[] hitCollidersForward = Physics.OverlapSphere(transform.position + Vector3.forward * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersForward)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				forwardHit = true;
				break;
			}
		}

		Collider[] hitCollidersBack = Physics.OverlapSphere(transform.position + Vector3.back * distance, .1f, LayerMask.GetMask(Layers.Walls));
		foreach (Collider collider in hitCollidersBack)
		{
			ProceduralWall wall = collider.gameObject.GetComponentInParentRecursive<ProceduralWall>(false);
			if (wall != null)
			{
				backHit = true;
				break;
			}
		}

		// Pairs are checked in order and the first match wins: forward and left give 180, forward
		// and right give 270, back and right give 0, back and left give 90.
		if (forwardHit && leftHit)
		{
			return new Vector3(0, 180, 0);
		}
		else if (forwardHit && rightHit)
		{
			return new Vector3(0, 270, 0);
		}
		else if (backHit && rightHit)
		{
			return new Vector3(0, 0, 0);
		}
		else if (backHit && leftHit)
		{
			return new Vector3(0, 90, 0);
		}

		// No matching pair returns the same zero rotation as back and right.
		return Vector3.zero;
	}
}
