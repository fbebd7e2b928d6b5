/*
 * Fades its material's _Opacity as the player moves away: distances across fadeDistanceRange map
 * from 1 down to 0, and SmoothStep then places that value within opacityRange.
 */
using UnityEngine;

public class ShadowbeastEyesFade : MonoBehaviour
{
	public FloatRange fadeDistanceRange;
	public FloatRange opacityRange;

	Material mat;
	Transform player;

	// Use this for initialization
	void Start ()
	{
		mat = GetComponent<Renderer>().material;
		GameObject pgo = GameExtensions.GetPlayerGameObject();

		if (pgo == null)
		{
			// Disabling here keeps Update from using a null player.
			enabled = false;
			return;
		}

		player = pgo.transform;
	}

	void Update ()
	{
		float dist = Vector3.Distance(transform.position, player.position);

		float op = RemapRange(dist, fadeDistanceRange.min, fadeDistanceRange.max, 1, 0);
		// SmoothStep clamps, so beyond the distance range the opacity stops at min or max.
		op = Mathf.SmoothStep(opacityRange.min, opacityRange.max, op);

		mat.SetFloat("_Opacity", op);
	}

	private float RemapRange(float src, float x1, float x2, float y1, float y2)
	{
		float m = (y2 - y1) / (x2 - x1);
		float c = y1 - (m * x1);		
		return (m * src) + c;
	}
}
