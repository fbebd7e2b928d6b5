/*
 * After delay on each enable, makes PlayerLightsController flicker the player's lights for
 * duration seconds.
 */
using UnityEngine;

public class TriggerLightsFlicker : MonoBehaviour {
	[SerializeField]
	private float delay;
	[SerializeField]
	private float duration;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			PlayerLightsController.instance.FlickerLights(duration);
		});
	}
}
