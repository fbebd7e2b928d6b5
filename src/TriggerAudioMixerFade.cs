/*
 * Runs a volume envelope on every mixer group flagged in audioMixerTypes: wait fadeDelayTime, ramp
 * from fadeRange.min to max over fadeInTime, hold fadeStayTime, then ramp back to min over
 * fadeOutTime. The coroutine runs on SoundController's instance rather than on this component, so
 * it keeps going after this object is disabled; re-enabling stops the run in flight and starts
 * over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerAudioMixerFade : MonoBehaviour {
	public AudioMixerType audioMixerTypes;
	public float fadeDelayTime;
	public float fadeInTime;
	public float fadeStayTime;
	public float fadeOutTime;
	public FloatRange fadeRange;
	
	private Coroutine fadeCoroutine;
	
	void OnEnable() {
		if (fadeCoroutine != null) SoundController.instance.StopCoroutine(fadeCoroutine);
		fadeCoroutine = SoundController.instance.StartCoroutine(FadeCo());
	}

	IEnumerator FadeCo() {
		yield return new WaitForSeconds(fadeDelayTime);

		List<AudioMixerType> types = new List<AudioMixerType>();
		// Enum.GetValues yields every member, and HasFlag keeps each one whose bits are all set in
		// audioMixerTypes.
		foreach (AudioMixerType mixerType in System.Enum.GetValues(typeof(AudioMixerType))) {
			if (audioMixerTypes.HasFlag(mixerType)) {
				types.Add(mixerType);
			}
		}

		// fade in
		float elapsedTime = 0f;
		while (elapsedTime < fadeInTime) {
			foreach (AudioMixerType type in types) {
				SoundController.instance.SetAudioMixerVolume(type, Mathf.Lerp(fadeRange.min, fadeRange.max, elapsedTime/fadeInTime));
			}
			// Steps by fixedDeltaTime once per physics step; with fadeInTime 1 and a 0.02 step the
			// volume is set 50 times, at t = 0, 0.02 … 0.98.
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		// The loop stops before t reaches 1, so the end value is set here; with fadeInTime 0 the
		// loop is skipped and volume jumps straight to max.
		foreach (AudioMixerType type in types) {
			SoundController.instance.SetAudioMixerVolume(type, fadeRange.max);
		}
		
		// fade stay
		yield return new WaitForSeconds(fadeStayTime);
		
		// fade out
		elapsedTime = 0f;
		while (elapsedTime < fadeOutTime) {
			foreach (AudioMixerType type in types) {
				SoundController.instance.SetAudioMixerVolume(type, Mathf.Lerp(fadeRange.max, fadeRange.min, elapsedTime/fadeOutTime));
			}
			elapsedTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		foreach (AudioMixerType type in types) {
			SoundController.instance.SetAudioMixerVolume(type, fadeRange.min);
		}

		// Cleared so the next OnEnable does not try to stop a finished coroutine.
		fadeCoroutine = null;
	}
}
