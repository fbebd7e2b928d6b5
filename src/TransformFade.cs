using UnityEngine;

/// <summary>
/// Fades the local scale and rotation (euler angles) between min and max with the ArtFader
/// timeline, e.g. a door swinging open or a blood pool growing. A channel whose min equals its max
/// is left alone, so a scale-only fade keeps the rotation the object has.
/// </summary>
public class TransformFade : ArtFader
{
	public Vector3Fade fadeScale = new Vector3Fade { min = Vector3.one, max = Vector3.one };
	public Vector3Fade fadeRotation = new Vector3Fade();

	public override void ProcessAllFades(float inputTime)
	{
		float opacity = GetOpacity(inputTime);

		if (fadeScale != null && fadeScale.min != fadeScale.max)
		{
			transform.localScale = Vector3.Lerp(fadeScale.min, fadeScale.max, opacity);
		}
		if (fadeRotation != null && fadeRotation.min != fadeRotation.max)
		{
			transform.localEulerAngles = Vector3.Lerp(fadeRotation.min, fadeRotation.max, opacity);
		}
	}
}
