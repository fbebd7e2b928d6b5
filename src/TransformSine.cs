using UnityEngine;

/// <summary>
/// Swings the local rotation (euler angles) between fadeRotation.min and max on a sine, one full
/// swing there and back every repeatInterval seconds, e.g. a hanging lamp.
/// </summary>
public class TransformSine : MonoBehaviour
{
	public Vector3Fade fadeRotation = new Vector3Fade();
	public float repeatInterval = 2f;

	private void Update()
	{
		if (repeatInterval <= 0f)
		{
			return;
		}
		// 0 at min, 1 at max: starts halfway and reaches max a quarter interval in.
		float t = (Mathf.Sin(Time.time * 2f * Mathf.PI / repeatInterval) + 1f) * 0.5f;
		transform.localEulerAngles = Vector3.Lerp(fadeRotation.min, fadeRotation.max, t);
	}
}
