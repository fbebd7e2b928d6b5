/*
 * Shows a list of splash screens in order, then fades out a black overlay and removes itself. Show
 * starts a coroutine that plays each entry's audio and then fades its image in, holds it and fades
 * it out. After the last entry it calls OnComplete and destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour {
	public Image splashImage;
	public CanvasGroup blackImageCanvasGroup;
	public float blackImageFadeDuration;
	public List<SplashScreenContainer> splashScreens;

	public delegate void OnCompleteEvent();
	/// <summary>
	/// Starts as an empty lambda, so calling OnComplete works even with no subscriber.
	/// </summary>
	public OnCompleteEvent OnComplete = () =>{};

	public void Show(){
		gameObject.SetActive(true);
		StartCoroutine(ShowCo());

	}

	IEnumerator ShowCo(){
		foreach(var container in splashScreens){

			splashImage.color = new Color(1f, 1f, 1f, 0f);
			splashImage.sprite = container.sprite;
			MyEventController.PlayAudioEvent(container.audio, Vector3.zero);
			float elapsedTime = 0f;
			while(elapsedTime < container.fadeInDuration){
				splashImage.color = new Color(splashImage.color.r, splashImage.color.g, splashImage.color.b, Mathf.Lerp(0f, 1f, elapsedTime / container.fadeInDuration));
				// Advances by one fixed timestep per physics step. Example: a 0.5 s fade with a
				// 0.02 s timestep takes 25 steps, and a duration of 0 skips the loop.
				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			// The loop stops just short of full opacity, so this sets alpha to 1 explicitly.
			splashImage.color = Color.white;

			yield return new WaitForSeconds(container.remainDuration);

			elapsedTime = 0f;
			while(elapsedTime < container.fadeOutDuration){
				splashImage.color = new Color(splashImage.color.r, splashImage.color.g, splashImage.color.b, Mathf.Lerp(1f, 0f, elapsedTime / container.fadeOutDuration));
				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			splashImage.color = new Color(1f, 1f, 1f, 0f);

			yield return new WaitForFixedUpdate();
		}
		
		// Black fade out
		blackImageCanvasGroup.Fade(1f, 0f, blackImageFadeDuration);
		yield return new WaitForSeconds(blackImageFadeDuration);
		OnComplete();

		Destroy(gameObject);
	}
}
