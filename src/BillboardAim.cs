using UnityEngine;

/// <summary>
/// Keeps this object turned toward aimTarget, e.g. a darkness billboard facing the player.
/// </summary>
public class BillboardAim : MonoBehaviour
{
	public Transform aimTarget;

	private void LateUpdate()
	{
		if (aimTarget == null)
		{
			return;
		}
		Vector3 direction = aimTarget.position - transform.position;
		if (direction.sqrMagnitude > 0.000001f)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}
	}
}
