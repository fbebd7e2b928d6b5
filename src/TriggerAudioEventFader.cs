/*
 * After delay on each enable, asks a TriggerAudioEvent on the same object to fade its sources to
 * volume over crossFade, and does nothing if none is attached.
 */
using UnityEngine;

public class TriggerAudioEventFader : MonoBehaviour {
	public float delay;
	public float volume;
	public float crossFade;

	void FadeSound() {
		TriggerAudioEvent trigger = GetComponent<TriggerAudioEvent>();
		if (trigger != null) trigger.FadeSound(volume, crossFade);
	}

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			FadeSound();
		});
	}
}
