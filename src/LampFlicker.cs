/*
 * Flickers a lamp by switching two object groups against each other: onObjs active with offObjs
 * inactive, or the reverse. OnEnable starts in the off look for initialDuration, then Update
 * toggles every repeatDuration and disables the component once the toggles run out and the lamp is
 * back on. GetDuration gives callers the total time this takes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LampFlicker : MonoBehaviour
{
	public List<GameObject> onObjs;
	public List<GameObject> offObjs;

	public MyAudioEventData flickerAudio;

	public float initialDuration = 0.5f;
	public float repeatDuration = 0.07f;
	public int repeats = 2;

	private int repeatsLeft;
	private float timer;

	private bool state;

	public void OnEnable()
	{
		// Each repeat is an off-then-on pair, so the count is doubled; repeats 2 gives 4.
		repeatsLeft = repeats * 2;
		state = true;
		// When initialDuration is zero or less, the objects are not switched and the timer keeps
		// its previous value.
		if (initialDuration > 0f)
		{
			timer = initialDuration;
			ToggleObjects(false);
		}
		if (flickerAudio != null)
		{
			MyEventController.PlayAudioEvent(flickerAudio);
		}
	}

	public void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			repeatsLeft--;
			ToggleObjects(!state);
			timer = repeatDuration;
			// Stopping only while state is true makes the lamp end lit. With repeats 2, the fifth
			// toggle (repeatsLeft -1) turns it on at initialDuration + 4 × repeatDuration, which
			// matches GetDuration.
			if (repeatsLeft < 0 && state)
			{
				enabled = false;
			}
		}
	}

	private void ToggleObjects(bool toggle)
	{
		state = toggle;
		foreach (GameObject item in onObjs)
		{
			item.SetActive(toggle);
		}
		foreach (GameObject item2 in offObjs)
		{
			item2.SetActive(!toggle);
		}
	}

	public float GetDuration()
	{
		return initialDuration + (float)repeats * 2f * repeatDuration;
	}
}
