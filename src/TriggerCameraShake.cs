/*
 * Shakes the camera through CameraController after delay on each enable, then, if repeatInterval
 * is above zero, repeats the same shake every repeatInterval, repeatCount times or practically
 * without end. OnDisable stops pending repeats.
 */
using UnityEngine;
using System.Collections;

public class TriggerCameraShake : MonoBehaviour {
	public float length = 0.1f;
	public float lengthFade = 1f;
	public float amplitude;
	public float speed;
	public float delay;

	public bool endlessRepeat;
	public float repeatCount;
	/// <summary>
	/// Repeats start only when this is above zero; at zero, repeatCount and endlessRepeat have no
	/// effect.
	/// </summary>
	public float repeatInterval;

	private Coroutine repeatCoroutine;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			CameraController.instance.ShakeCamera(length, lengthFade, amplitude, speed, 0);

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
		float times = endlessRepeat ? 9999999 : repeatCount;
		while (times > 0) {
			yield return new WaitForSeconds(repeatInterval);
			CameraController.instance.ShakeCamera(length, lengthFade, amplitude, speed, 0);
			times--;
		}
	}
}
