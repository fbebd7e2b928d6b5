/*
 * Turns the object each frame toward the CameraController's camera, or directly away from it when
 * reverseDirection is set. It needs the controller instance and its camera to exist.
 */
using UnityEngine;

public class TextMeshBillboardCamera : MonoBehaviour
{
	private Transform myTranform;
	public bool reverseDirection;

	private void Awake()
	{
		myTranform = transform;
	}

	private void Update()
	{
		// The look direction runs from the camera through the object, so the object's forward axis
		// points away from the camera.
		if(reverseDirection)
			myTranform.rotation = Quaternion.LookRotation(myTranform.position - Singleton<CameraController>.instance.GetCamera().transform.position);
		else
			myTranform.LookAt(Singleton<CameraController>.instance.GetCamera().transform);
	}
}
