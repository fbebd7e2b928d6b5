using UnityEngine;

/// <summary>
/// Sits on the thermal vision camera and holds the picture's disturbance: the steady noise from the
/// scanner's reliability, and a glitch of some intensity that lasts a while (an enemy disrupting
/// thermal vision). Only the state is kept; nothing is drawn.
/// </summary>
public class ThermalCamera : MonoBehaviour
{
	[Range(0f, 1f)]
	[SerializeField]
	private float reliabilityNoise;

	private float glitchIntensity;
	private float glitchEndTime;

	public void SetReliabilityNoise(float reliabilityNoise)
	{
		this.reliabilityNoise = Mathf.Clamp01(reliabilityNoise);
	}

	/// <summary>
	/// Timed from now, so it runs out even while the camera is off.
	/// </summary>
	public void TriggerGlitch(float duration, float intensity)
	{
		glitchIntensity = intensity;
		glitchEndTime = Time.time + duration;
	}
}
