/*
 * After delay on each enable, glitches the camera for duration at intensity and plays glitchAudio
 * at the world origin, then, if repeatInterval is above zero, repeats that pair every
 * repeatInterval, repeatCount times or practically without end. OnDisable stops pending repeats.
 */
using UnityEngine;
using System.Collections;

public class TriggerCameraGlitch : MonoBehaviour {
	public float duration = 0.8f;
	public float intensity = 1f;
	public MyAudioEventData glitchAudio;
	public float delay;

	public bool endlessRepeat;
	public float repeatCount;
	public float repeatInterval;
	
	private Coroutine repeatCoroutine;
	
	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			CameraController.instance.GlitchCamera(duration, intensity);
			MyEventController.PlayAudioEvent(glitchAudio, new Vector3());

			HandleRepeat();
		});
	}
	
	void OnDisable() {
		if (repeatCoroutine != null) StopCoroutine(repeatCoroutine);
	}
	
	void HandleRepeat() {
		if (repeatInterval > 0f) {
			repeatCoroutine = StartCoroutine(RepeatCo());
		}
	}
	
	IEnumerator RepeatCo() {
		// Counts down as a float, so a fractional repeatCount such as 1.5 still gives two repeats.
		float times = endlessRepeat ? 9999999 : repeatCount;
		while (times > 0) {
			yield return new WaitForSeconds(repeatInterval);
			CameraController.instance.GlitchCamera(duration, intensity);
			MyEventController.PlayAudioEvent(glitchAudio, new Vector3());
			times--;
		}
	}
}
