/*
 * Plays the wake-up animation after the player goes down: eyelid-open animations, a died fade
 * image and a series of random zooms on the safehouse. It can also play a randomly picked demon
 * line with matching voice and breathing audio. The demon text and safehouse coroutines run on
 * LoadingScreenController, so deactivating this object once hideAfterDuration has passed does not
 * stop them. The safehouse routine ends by restoring the safehouse scale, hiding the fade image
 * and deactivating LoadingGo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenWasKilledWakeUpSequence : MonoBehaviour
{
	public Animator bottomEyeAnimator;
	public Animator topEyeAnimator;

	public float demonTextDelay;
	public MyAudioEventData demonTextAudio;
	public Text demonText;

	public MyAudioEventData breathingAudio;

	/// <summary>
	/// Delay after which LoadingScreenController hides this object and opens the post-game stats.
	/// </summary>
	public float hideAfterDuration;

	public Animator diedFadeImageAnimator;

	/// <summary>
	/// The safehouse zoom currently running; each new zoom stops it first so two never write the
	/// scale.
	/// </summary>
	private Coroutine scaleCoroutine;

	/// <summary>
	/// Indexed by the same random number as the demon audio clip, so the clip count must not exceed
	/// these three lines.
	/// </summary>
	private readonly string[] demonTexts = new string[] 
	{
		"I still need you alive...",
		"You can't die just yet, stay alive a little longer...",
		"I have big plans for you, so you must live on..."
	};

	public void PlaySequence(bool showDemonText = true)
	{
		gameObject.SetActive(true);

		demonText.SetAlpha(0);
		demonText.gameObject.SetActive(false);

		bottomEyeAnimator.Play("bottom_eyelid_open");
		topEyeAnimator.Play("top_eyelid_open");
		ShowDiedFadeImageEffect(true);

		Singleton<LoadingScreenController>.instance.StartCoroutine(SafehouseScreenMoveCo());

		if (showDemonText)
		{
			Singleton<LoadingScreenController>.instance.StartCoroutine(HandleDemonTextCo());
		}
	}

	/// <summary>
	/// True enables the image and its animator and plays the fade clip; false stops the animator
	/// and disables both.
	/// </summary>
	public void ShowDiedFadeImageEffect(bool state)
	{
		if (state)
		{
			diedFadeImageAnimator.GetComponent<Image>().enabled = true;
			diedFadeImageAnimator.enabled = true;
			diedFadeImageAnimator.Play("postgame_died_fade");
		}
		else
		{
			diedFadeImageAnimator.Stop();
			diedFadeImageAnimator.GetComponent<Image>().enabled = false;
			diedFadeImageAnimator.enabled = false;
		}
	}

	private IEnumerator HandleDemonTextCo()
	{
		// Wait a little
		yield return new WaitForSeconds(demonTextDelay);

		// Pick a random demon text

		int index = Random.Range(0, demonTextAudio.GetAudioClips().Length);
		// Random.Range with ints excludes the upper bound, so the index covers every clip and
		// picks the line at the same position.
		MyEventController.PlayAudioEvent(demonTextAudio, index);
		MyEventController.PlayAudioEvent(breathingAudio);

		demonText.text = demonTexts[index];
		demonText.color = new Color(1, 1, 1, 0);
		demonText.gameObject.SetActive(true);

		// Fade in the text
		while (demonText.color.a < 0.85f)
		{
			demonText.AddToAlpha(0.025f);
		}

		// Scale it
		var targetScale = new Vector3(Random.Range(1.05f, 1.15f), Random.Range(1.02f, 1.05f), 1);
		// Stretches the text wider than tall, then taller than wide, then back to 1, one second
		// each.
		Singleton<LoadingScreenController>.instance.StartCoroutine(ScaleCo(demonText.gameObject, 1, targetScale));

		yield return new WaitForSeconds(1);

		// Scale it
		targetScale = new Vector3(Random.Range(1.02f, 1.05f), Random.Range(1.05f, 1.15f), 1);
		Singleton<LoadingScreenController>.instance.StartCoroutine(ScaleCo(demonText.gameObject, 1, targetScale));

		yield return new WaitForSeconds(1);

		// Scale it
		targetScale = Vector3.one;
		Singleton<LoadingScreenController>.instance.StartCoroutine(ScaleCo(demonText.gameObject, 1, targetScale));
		yield return new WaitForSeconds(1);

		// Fade out the text
		while (demonText.color.a > 0)
		{
			demonText.AddToAlpha(-0.025f);
		}

		demonText.gameObject.SetActive(false);
	}

	private IEnumerator SafehouseScreenMoveCo()
	{
		// Zoom the safehouse in by a random amount
		if (scaleCoroutine != null)
		{
			StopCoroutine(scaleCoroutine);
		}

		// Each zoom scales from wherever the last one stopped; the x and y ranges swap between the
		// first two steps.
		var targetScale = new Vector3(Random.Range(1.1f, 1.35f), Random.Range(1.05f, 1.1f), 1);
		scaleCoroutine = StartCoroutine(ScaleCo(Singleton<SafeHouseController>.instance.gameObject, 1, targetScale));

		yield return new WaitForSeconds(1);

		if (scaleCoroutine != null)
		{
			StopCoroutine(scaleCoroutine);
		}

		targetScale = new Vector3(Random.Range(1.05f, 1.1f), Random.Range(1.1f, 1.35f), 1);
		scaleCoroutine = StartCoroutine(ScaleCo(Singleton<SafeHouseController>.instance.gameObject, 1, targetScale));

		yield return new WaitForSeconds(1);

		if (scaleCoroutine != null)
		{
			StopCoroutine(scaleCoroutine);
		}

		targetScale = new Vector3(Random.Range(1.1f, 1.35f), Random.Range(1.05f, 1.1f), .75f);
		scaleCoroutine = StartCoroutine(ScaleCo(Singleton<SafeHouseController>.instance.gameObject, .75f, targetScale));

		yield return new WaitForSeconds(.75f);

		// Scale the safeHouseController back to 100%
		float duration = .75f;
		// Lerps back to scale 1 over 0.75 seconds from the scale left by the zooms, then snaps to
		// exactly Vector3.one.
		float elapsedTime = 0;
		Vector3 currentScale = Singleton<SafeHouseController>.instance.transform.localScale;

		while (!Singleton<SafeHouseController>.instance.transform.localScale.ApproximatelyEquals(Vector3.one, .5f) || elapsedTime > duration)
		{
			Singleton<SafeHouseController>.instance.transform.localScale = Vector3.Lerp(currentScale, Vector3.one, elapsedTime / duration);
			elapsedTime += Time.fixedDeltaTime;

			yield return new WaitForFixedUpdate();
		}

		Singleton<SafeHouseController>.instance.transform.localScale = Vector3.one;

		yield return new WaitForSeconds(1);

		// A second after the scale resets, the fade image is turned off and the whole loading
		// overlay deactivated.
		ShowDiedFadeImageEffect(false);
		Singleton<LoadingScreenController>.instance.LoadingGo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Lerps localScale from its value at start toward targetScale, advancing one fixedDeltaTime
	/// per fixed update. With 0.02 and a duration of 1, that is 50 steps. It stops before elapsed
	/// reaches duration, so the exact target is not written.
	/// </summary>
	private IEnumerator ScaleCo(GameObject go, float duration, Vector3 targetScale)
	{
		GameObject targetGo = go;

		float elapsedTime = 0;

		Vector3 currentScale = targetGo.transform.localScale;
		
		while (elapsedTime < duration)
		{
			targetGo.transform.localScale = Vector3.Lerp(currentScale, targetScale, elapsedTime / duration);
			elapsedTime += Time.fixedDeltaTime;
		
			yield return new WaitForFixedUpdate();
		}
	}
}
