/*
 * Drives the alpha of a CanvasGroup, Image or Text from the opacity that the ArtFader base
 * computes, checking them in that order. The source alpha is read once in Awake, and OnEnable
 * applies the opacity for time 0 straight away.
 */
using UnityEngine;

public class UiFade : ArtFader {
	
	public bool scaleSourceAlpha;
	public Vector2 alphaRange = new Vector2(0,1);
	private float srcAlpha;



	public override void Awake()
	{
		GetSrcAlpha();
		// Sets the inherited unscaledTime flag, whose use lies in ArtFader.
		unscaledTime = true;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		ProcessAllFades(0);
	}

	public override void ProcessAllFades(float inputTime)
	{
		float alpha = GetOpacity(inputTime);
		
		SetAlpha(alpha);
	}

	/// <summary>
	/// Maps opacity into alphaRange before optional scaling: with range 0.2 to 0.8 an opacity of
	/// 0.5 gives 0.5, and with scaleSourceAlpha and a source alpha of 0.5 the result is 0.25.
	/// </summary>
	void SetAlpha(float alpha)
	{
		alpha = Mathf.Lerp(alphaRange.x, alphaRange.y, alpha);

		if (scaleSourceAlpha)
		{
			alpha *= srcAlpha;
		}
		
		if (GetComponent<CanvasGroup>() != null)
		{
			GetComponent<CanvasGroup>().alpha = alpha;
		}
		else if (GetComponent<UnityEngine.UI.Image>() != null)
		{
			Color tempCol = GetComponent<UnityEngine.UI.Image>().color;
			tempCol.a = alpha;
			GetComponent<UnityEngine.UI.Image>().color = tempCol;
		}
		else if (GetComponent<UnityEngine.UI.Text>() != null)
		{
			Color tempCol = GetComponent<UnityEngine.UI.Text>().color;
			tempCol.a = alpha;
			GetComponent<UnityEngine.UI.Text>().color = tempCol;
		}
	}

	void GetSrcAlpha()
	{
		if (GetComponent<CanvasGroup>() != null)
		{
			srcAlpha = GetComponent<CanvasGroup>().alpha;
		}
		else if (GetComponent<UnityEngine.UI.Image>() != null)
		{
			Color tempCol = GetComponent<UnityEngine.UI.Image>().color;
			srcAlpha = tempCol.a;
		}
		else if (GetComponent<UnityEngine.UI.Text>() != null)
		{
			srcAlpha = GetComponent<UnityEngine.UI.Text>().color.a;
		}
	}
}
