using System.Linq;
using UnityEngine;

/// <summary>
/// One enemy spawn area, the BoxCollider on this object. CalculateBounds moves the box by
/// customSizeToMoveBy from where it was authored and, when it sits in a room with floor panels,
/// keeps its centre within that room's floor in x and z, widened by minPositionWhenParentIsRoombound
/// below and maxPositionWhenParentIsRoombound above. Calling it again gives the same result.
/// </summary>
public class EnemySpawnCustomBound : MonoBehaviour
{
	public Vector3 customSizeToMoveBy;
	public Vector3 minPositionWhenParentIsRoombound;
	public Vector3 maxPositionWhenParentIsRoombound;

	private bool hasAuthoredCenter;
	private Vector3 authoredCenter;

	public void CalculateBounds()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			return;
		}

		if (!hasAuthoredCenter)
		{
			authoredCenter = box.center;
			hasAuthoredCenter = true;
		}

		Vector3 center = transform.TransformPoint(authoredCenter) + customSizeToMoveBy;

		ProceduralRoom room = GetComponentInParent<ProceduralRoom>();
		if (room != null && room.GetAllFloorPanels().Count > 0)
		{
			// Floor panels are 3.5 wide, so the floor reaches half a panel past the outer centres.
			var panelPositions = room.GetAllFloorPanels().Where(x => x != null).Select(x => x.transform.position).ToList();
			float minX = panelPositions.Min(p => p.x) - 1.75f - minPositionWhenParentIsRoombound.x;
			float maxX = panelPositions.Max(p => p.x) + 1.75f + maxPositionWhenParentIsRoombound.x;
			float minZ = panelPositions.Min(p => p.z) - 1.75f - minPositionWhenParentIsRoombound.z;
			float maxZ = panelPositions.Max(p => p.z) + 1.75f + maxPositionWhenParentIsRoombound.z;
			center.x = Mathf.Clamp(center.x, minX, maxX);
			center.z = Mathf.Clamp(center.z, minZ, maxZ);
		}

		box.center = transform.InverseTransformPoint(center);
	}
}
