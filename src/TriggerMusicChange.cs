/*
 * After delay on each enable, cross-fades SoundController's music to musicAudioEvent over
 * crossFadeDuration, starting the new track at playbackPosition seconds, with 0 passed as the
 * third argument.
 */
using UnityEngine;

public class TriggerMusicChange : MonoBehaviour {
	public MyAudioEventData musicAudioEvent;
	public float delay;
	public float crossFadeDuration;
	[Tooltip("The playback position in seconds to play the track from")]
	public float playbackPosition;

	void CrossFadeMusic() {
		SoundController.instance.CrossFadeMusic(musicAudioEvent, crossFadeDuration, 0f, playbackPosition);
	}

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			CrossFadeMusic();
		});
	}
}
