/*
 * Each frame, passes the main camera's screen position of the world origin to the material's
 * _ScreenOffset. x and y are fractions of the pixel size, z is the depth, and w is the aspect
 * ratio.
 */
using UnityEngine;

public class MatRelativeScreenOffset : MonoBehaviour
{
	private Material mat;

	public Vector4 camOffset = default(Vector3);

	private void Start()
	{
		mat = GetComponent<Renderer>().material;
	}

	private void Update()
	{
		// Example: the origin at pixel 960,540 on a 1920×1080 view gives x and y of 0.5. w starts
		// at 0 and is set below.
		camOffset = Camera.main.WorldToScreenPoint(Vector3.zero);
		camOffset[0] /= Camera.main.pixelWidth;
		camOffset[1] /= Camera.main.pixelHeight;
		camOffset[3] = Camera.main.aspect;
		mat.SetVector("_ScreenOffset", camOffset);
	}
}
