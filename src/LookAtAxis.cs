/*
 * Each LateUpdate turns this object to face along the world-space lookVector (world up by
 * default), after movement in Update.
 */
using UnityEngine;

public class LookAtAxis : MonoBehaviour
{
	public Vector3 lookVector = new Vector3(0f, 1f, 0f);

	private void Start()
	{
	}

	private void LateUpdate()
	{
		Vector3 position = base.transform.position + lookVector;
		base.transform.LookAt(position);
	}
}
