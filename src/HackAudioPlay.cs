/*
 * Plays the assigned audio event through MyEventController every time this object is enabled.
 */
using UnityEngine;

public class HackAudioPlay : MonoBehaviour
{
	public MyAudioEventData audioEventData;

	private void OnEnable()
	{
		MyEventController.PlayAudioEvent(audioEventData);
	}

	void Start ()
	{
		
	}
}
