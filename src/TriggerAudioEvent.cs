/*
 * Plays an audio event after a fixed or randomized delay each time the object is enabled, either
 * one-shot or looped, placed at this transform's position or passed the transform itself, and can
 * replay it on an interval. The last source of each kind is kept so FadeSound, which
 * TriggerAudioEventFader calls, can change its volume. OnDisable stops pending repeats and the
 * looped source.
 */
using UnityEngine;
using System.Collections;

public class TriggerAudioEvent : MonoBehaviour {
	public float delay;
	public FloatRange delayRange;
	public bool randomizeDelay;

	public bool attachToGo;

	public MyAudioEventData audio;

	public bool loop;
	public bool endlessRepeat;
	public float repeatCount;
	public float repeatInterval;

	private Coroutine repeatCoroutine;
	private AudioSource loopAudioSource;
	private AudioSource audioSource;

	void PlaySound() {
		if (loop) {
			if (attachToGo) loopAudioSource = MyEventController.PlayAudioEventLooped(audio, transform);
			else loopAudioSource = MyEventController.PlayAudioEventLooped(audio, transform.position);
		}
		else {
			if (attachToGo) audioSource = MyEventController.PlayAudioEvent(audio, transform);
			else audioSource = MyEventController.PlayAudioEvent(audio, transform.position);
		}
	}

	void HandleRepeat() {
		if (repeatInterval > 0f) {
			repeatCoroutine = StartCoroutine(RepeatCo());
		}
	}

	void OnEnable() {
		float delayTime = delay;
		if (randomizeDelay) delayTime = Random.Range(delayRange.min, delayRange.max);

		this.ExecuteAfter(delayTime, () => {
			PlaySound();
			HandleRepeat();
		});
	}

	void OnDisable() {
		if (repeatCoroutine != null) StopCoroutine(repeatCoroutine);
		if (loop && loopAudioSource != null) loopAudioSource.Stop();
	}

	IEnumerator RepeatCo() {
		// The count runs down as a float, so repeatCount 2.5 gives three replays (2.5, 1.5, 0.5)
		// after the first play, each repeatInterval apart; endlessRepeat uses a very large count.
		float times = endlessRepeat ? 9999999 : repeatCount;
		while (times > 0) {
			yield return new WaitForSeconds(repeatInterval);
			PlaySound();
			times--;
		}
	}

	public void FadeSound(float volume, float crossFade) {
		if (audioSource != null) {
			audioSource.Fade(crossFade, audioSource.volume, volume);
		}
		if (loopAudioSource != null) {
			loopAudioSource.Fade(crossFade, loopAudioSource.volume, volume);
		}
	}
}
