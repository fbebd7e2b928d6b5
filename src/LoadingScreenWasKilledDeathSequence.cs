/*
 * Begins the death transition by fading in the black screen over fadeDuration and activating this
 * object.
 */
using UnityEngine;

public class LoadingScreenWasKilledDeathSequence : MonoBehaviour
{
	public float fadeDuration;

	public void PlaySequence()
	{
		Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(fadeDuration, true);
		gameObject.SetActive(true);
	}
}
