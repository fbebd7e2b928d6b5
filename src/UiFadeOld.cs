/*
 * Fades a UI element from Update, either along a timed in, hold and out sequence or, with
 * manualFade, toward full or zero alpha on FadeIn and FadeOut calls. OnEnable restarts the
 * timeline and reads the source alpha only once, so later enables reuse the first value. In manual
 * mode manualFadeState is 0 when idle, 1 while fading in and 2 while fading out, and the in and
 * out steps rescale the elapsed time so alpha does not jump when the direction changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFadeOld : MonoBehaviour {
	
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
	public bool manualFade;
	private int manualFadeState;
	public bool noFadeOut;
	public bool scaleSourceAlpha;
	private float srcAlpha;
	private bool srcAlphaRead;
	public float warmupTime;
	private float warmupTimeCur;
	public float fadeTimeIn;
	public float fadeTimeHold;
	public float fadeTimeOut;
	private float fadeTimeLapsed;
	private bool pause;

	public void ResetLapsedTime()
	{
		fadeTimeLapsed = 0;
	}

	/// <summary>
	/// Lets other code restart the fade without toggling the object.
	/// </summary>
	public void ForceOnEnable()
	{
		Debug.Log("enabled");
		OnEnable();
	}

	void OnEnable () 
	{
		warmupTimeCur = warmupTime;
		if (!srcAlphaRead)
		{
			GetSrcAlpha();
			srcAlphaRead = true;
		}
		fadeTimeLapsed = 0;
		if (fadeTimeIn > 0)
		{
			SetAlpha(0);
		}
	}

	void Update()
	{
		if (manualFade)
		{
			ManualFadeUpdate();
			return;
		}

		// Unlike the timeline, the warmup counter is reset from warmupTime on each enable.
		if (warmupTimeCur > 0)
		{
			warmupTimeCur -= Time.deltaTime;
			return;
		}

		fadeTimeLapsed += Time.deltaTime;
		float alpha = 0;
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
			// Once the timeline has ended this runs every frame, with alpha left at 0.
			ProcessFadeBehaviour(fadeOutBehaviour);
		}

		if (fadeTimeLapsed >= fadeTimeIn && fadeInBehaviour != FadeBehaviour.None)
		{
			alpha = 1;

			// Forces full alpha and clears fadeInBehaviour, so the behaviour runs only once.
			fadeTimeIn = 0; // becomes a problem with multiple fade in behaviours.
			ProcessFadeBehaviour(fadeInBehaviour);	
			fadeInBehaviour = FadeBehaviour.None;
		}

		SetAlpha(alpha);
	}

	void ManualFadeUpdate()
	{
		float alpha = 0;

		// State 1 caps the elapsed time at fadeTimeIn, so alpha stays at 1 until FadeOut is
		// called.
		if (manualFadeState == 1)
		{
			fadeTimeLapsed += Time.deltaTime;
			alpha = Mathf.Clamp01(fadeTimeLapsed/fadeTimeIn);
			if (fadeTimeLapsed > fadeTimeIn)
			{
				fadeTimeLapsed = fadeTimeIn;
			}
		}
		else if (manualFadeState == 2)
		{
			fadeTimeLapsed -= Time.deltaTime;
			alpha = Mathf.Clamp01(fadeTimeLapsed/fadeTimeOut);
			// The last step still sets alpha to 0 through Clamp01 before the state returns to
			// idle.
			if (fadeTimeLapsed < 0)
			{
				fadeTimeLapsed = 0;
				manualFadeState = 0;
			}
		}
		else
		{
			return;
		}

		SetAlpha(alpha);
	}

	public void FadeIn()
	{
		if (manualFadeState == 2)
		{
			// Keeps the current alpha: with out 2 and in 1, an elapsed 1 (alpha 0.5) becomes 0.5,
			// which is still alpha 0.5 for fading in.
			fadeTimeLapsed = fadeTimeLapsed / fadeTimeOut * fadeTimeIn;
		}
		manualFadeState = 1;
	}

	public void FadeOut()
	{
		// The reverse mapping; with in 1 and out 2, an elapsed 0.5 becomes 1, so alpha stays 0.5.
		fadeTimeLapsed = fadeTimeLapsed / fadeTimeIn * fadeTimeOut;
		manualFadeState = 2;
	}

	void GetSrcAlpha()
	{
		if (GetComponent<CanvasGroup>() != null)
		{
			srcAlpha = GetComponent<CanvasGroup>().alpha;
		}
		else if (GetComponent<Image>() != null)
		{
			Color tempCol = GetComponent<Image>().color;
			srcAlpha = tempCol.a;
		}
		else if (GetComponent<Text>() != null)
		{
			srcAlpha = GetComponent<Text>().color.a;
		}
	}

	/// <summary>
	/// With scaleSourceAlpha, full opacity means the alpha read at the first enable rather than 1.
	/// </summary>
	void SetAlpha(float alpha)
	{
		if (scaleSourceAlpha)
		{
			alpha *= srcAlpha;
		}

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
