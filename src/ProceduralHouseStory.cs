/*
 * Draws a story's generation bounds as a red rectangle at the story's own height, as an editor
 * gizmo. It draws nothing while the parent layout has a non-unit scale or a non-zero rotation,
 * which is the state LoadFinalLayout creates when it flips or rotates.
 */
using UnityEngine;

public class ProceduralHouseStory : MonoBehaviour
{
	public HouseGenerationBound houseGenerationBounds;

	private void OnDrawGizmos()
	{
		if (base.transform.parent.localScale != Vector3.one || base.transform.parent.localEulerAngles != Vector3.zero)
		{
			return;
		}
		Gizmos.color = Color.red;
		// The bounds' y component holds world z. These four points are the rectangle's corners:
		// min/max x paired with max/min z.
		Vector3 value = new Vector3(this.houseGenerationBounds.minRoomBounds.x, base.transform.position.y, this.houseGenerationBounds.maxRoomBounds.y);
		Vector3 value2 = new Vector3(this.houseGenerationBounds.maxRoomBounds.x, base.transform.position.y, this.houseGenerationBounds.maxRoomBounds.y);
		Vector3 value3 = new Vector3(this.houseGenerationBounds.minRoomBounds.x, base.transform.position.y, this.houseGenerationBounds.minRoomBounds.y);
		Vector3 value4 = new Vector3(this.houseGenerationBounds.maxRoomBounds.x, base.transform.position.y, this.houseGenerationBounds.minRoomBounds.y);
		Gizmos.DrawLine(value, value2);
		Gizmos.DrawLine(value2, value4);
		Gizmos.DrawLine(value4, value3);
		Gizmos.DrawLine(value3, value);
	}
}
