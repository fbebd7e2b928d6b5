/*
 * Fades a UI element in, holds it, fades it out and then deactivates it, all from one Fade call.
 * The coroutine runs on the GameController singleton rather than on this object, so it keeps going
 * while this object is inactive and can activate or disable it. Each loop step advances one fixed
 * step; optional behaviours run when the fade-in phase ends and when the whole fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiFadeInactive : MonoBehaviour {
	
	public enum FadeBehaviour
	{
		None,
		DisableScript,
		DisableObject,
		DestroyScript,
		DestroyObject
	}
	
	public FadeBehaviour fadeInBehaviour;
	public FadeBehaviour fadeOutBehaviour;
	public bool destroyOnFade;
	public bool noFadeOut;
	public float warmupTime;
	public float fadeTimeIn;
	public float fadeTimeHold;
	public float fadeTimeOut;
	private float fadeTimeLapsed;
	private bool pause;
	private Coroutine coroutine_fade;

	public void Fade()
	{
		gameObject.SetActive(true);
		fadeTimeLapsed = 0;
		if (fadeTimeIn > 0)
		{
			SetAlpha(0);
		}

		// Stops any earlier fade so two coroutines never write alpha at the same time.
		if (coroutine_fade != null)
		{
			Singleton<GameController>.instance.StopCoroutine(coroutine_fade);
		}
		coroutine_fade = Singleton<GameController>.instance.StartCoroutine(FadeCo());
	}

	void OnEnable () 
	{

	}

	IEnumerator FadeCo()
	{
		while(true)
		{
			if (destroyOnFade)
			{
				print("destroy on fade detected for " + gameObject.name);
				yield return new WaitForFixedUpdate();
			}

			// warmupTime itself is reduced, so a later Fade call has no warmup left.
			if (warmupTime > 0)
			{
				// Each warmup step waits a fixed step and holds the fade until the warmup is over.
				warmupTime -= Time.deltaTime;
				yield return new WaitForFixedUpdate();
				continue;
			}

			fadeTimeLapsed += Time.deltaTime;
			float alpha = 0;
			// Example with in 1, hold 2, out 1: at 0.5 seconds alpha is 0.5, between 1 and 3
			// seconds it is 1, at 3.5 it is 0.5, and after 4 seconds the object is deactivated.
			if (fadeTimeLapsed < fadeTimeIn)
			{
				alpha = Mathf.Lerp(0,1,fadeTimeLapsed/fadeTimeIn);
			}
			else if (fadeTimeLapsed >= fadeTimeIn && fadeTimeLapsed <= fadeTimeIn + fadeTimeHold)
			{
				alpha = 1;
			}
			else if (fadeTimeLapsed < fadeTimeIn + fadeTimeHold + fadeTimeOut || noFadeOut)
			{
				alpha = Mathf.Lerp(1,0,(fadeTimeLapsed-fadeTimeIn-fadeTimeHold)/fadeTimeOut);
			}
			else 
			{
				ProcessFadeBehaviour(fadeOutBehaviour);
				gameObject.SetActive(false);
				yield break;
			}

			// Forces full alpha and clears fadeInBehaviour, so the behaviour runs only once per
			// component.
			if (fadeTimeLapsed >= fadeTimeIn && fadeInBehaviour != FadeBehaviour.None)
			{
				alpha = 1;
				fadeTimeIn = 0; // becomes a problem with multiple fade in behaviours.
				ProcessFadeBehaviour(fadeInBehaviour);	
				fadeInBehaviour = FadeBehaviour.None;
			}

			SetAlpha(alpha);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Writes to the first of CanvasGroup, Image or Text found; other components are left
	/// unchanged.
	/// </summary>
	void SetAlpha(float alpha)
	{
		if (GetComponent<CanvasGroup>() != null)
		{
			GetComponent<CanvasGroup>().alpha = alpha;
		}
		else if (GetComponent<Image>() != null)
		{
			Color tempCol = GetComponent<Image>().color;
			tempCol.a = alpha;
			GetComponent<Image>().color = tempCol;
		}
		else if (GetComponent<Text>() != null)
		{
			Color tempCol = GetComponent<Text>().color;
			tempCol.a = alpha;
			GetComponent<Text>().color = tempCol;
		}
	}
	
	void ProcessFadeBehaviour(FadeBehaviour fadeBehaviour)
	{
		if (fadeBehaviour == FadeBehaviour.DisableScript)
		{
			enabled = false;
		}
		else if (fadeBehaviour == FadeBehaviour.DisableObject)
		{
			gameObject.SetActive(false);
		}
		else if (fadeBehaviour == FadeBehaviour.DestroyScript)
		{
			Destroy(this);
		}
		else if (fadeBehaviour == FadeBehaviour.DestroyObject)
		{
			Destroy(gameObject);
		}
	}
}
