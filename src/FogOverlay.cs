/*
 * Each frame passes the material the world origin's screen position times offsetScale × -0.0001,
 * with z holding the main camera's aspect.
 */
using UnityEngine;

public class fogOverlay : MonoBehaviour {

	Material mat;
	public float offsetScale = 15f;
	public Vector4 camOffset;
	void Start () {
		mat = GetComponent<Renderer>().material;
	}
	void Update () {
		camOffset = Camera.main.WorldToScreenPoint(Vector3.zero);
		camOffset *= offsetScale * -0.0001f;
		camOffset.z = Camera.main.aspect;
		mat.SetVector("_ScreenOffset", camOffset);
	}
}
