using UnityEngine;

/// <summary>
/// Keeps the torch beam at a fixed height above the floor under it, so the beam lies on the floor
/// however the torch is held.
/// </summary>
public class TorchSetFloorHeight : MonoBehaviour
{
	public float heightAboveFloor = 0.05f;
	public float rayLength = 4f;

	private void LateUpdate()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, rayLength, LayerMask.GetMask(Layers.Floor)))
		{
			Vector3 position = transform.position;
			position.y = hit.point.y + heightAboveFloor;
			transform.position = position;
		}
	}
}
