/*
 * After delay on each enable, has PlayerLightsController fade the player's lights over fadeTime to
 * intensityMultiplier, which the inspector limits to 0..1 and GetIntensityMultiplier exposes.
 */
using UnityEngine;

public class TriggerLightsFade : MonoBehaviour {
	[SerializeField]
	private float delay;
	[SerializeField]
	private float fadeTime;
	[Range(0f, 1f)]
	[SerializeField]
	private float intensityMultiplier;
	
	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			PlayerLightsController.instance.FadeLights(fadeTime, intensityMultiplier);
		});
	}

	public float GetIntensityMultiplier() {
		return intensityMultiplier;
	}
}
