/*
 * Reveals a Text's starting content one character at a time, plays an audio event whenever the
 * visible count changes, then waits fadeDelay, fades the text out over fadeTime and deactivates
 * the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiTextTypewriter : MonoBehaviour {
	
	public float cps;
	public MyAudioEventData typeEvent;
	public float fadeDelay;
	public float fadeTime;
	private Text text;
	private string startText;
	private float elapsedTime;
	private int index;
	private bool isFading;
	private int lastIndex = -1;

	void Start () 
	{
		text = GetComponent<Text>();
		startText = text.text;	
	}
	
	void Update () 
	{
		if (isFading)
		{
			return;
		}

		// cps acts as seconds per character: with 0.05 and 0.32 seconds elapsed, 6 characters
		// show. A value of 0 shows everything at once.
		index = cps == 0 ? startText.Length : Mathf.FloorToInt(elapsedTime/cps);

		// lastIndex starts at -1, so the sound also plays on the first frame.
		if (index != lastIndex)
		{
			lastIndex = index;

			if (typeEvent)
			{
				MyEventController.PlayAudioEvent(typeEvent, Vector3.zero);
			}	
		}

		string str = string.Empty;
		for (int i=0; i<startText.Length; i++)
		{
			if (i < index)
			{
				str += startText[i];
			}

		}
		text.text = str;

		// An empty starting text matches on the first frame and starts fading immediately.
		if (text.text == startText)
		{
			isFading = true;
			StartCoroutine(FadeCo());
		}

		// Time is added after drawing, so the first frame shows no characters unless cps is 0.
		elapsedTime += Time.deltaTime;
	}

	IEnumerator FadeCo()
	{
		yield return new WaitForSeconds(fadeDelay);
		text.CrossFadeAlpha(0,fadeTime,false);
		yield return new WaitForSeconds(fadeTime);
		gameObject.SetActive(false);

	}
}
