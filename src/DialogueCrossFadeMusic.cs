/*
 * Action that cross-fades to the menu, overworld or bar track, using the main menu controller's
 * crossfade and idle times. The flags are checked in that order, so only the first true one is
 * used. With none set, the music is left alone and the task still succeeds.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name ("Cross Fade Music")]
[Category ("Dialogue")]
public class DialogueCrossFadeMusic : ActionTask {

	public bool fadeToMenuMusic;
	public bool fadeToOverworldMusic;
	public bool fadeToBarMusic;

	protected override void OnExecute () {
		if (fadeToMenuMusic) {
			Singleton<SoundController>.instance.CrossFadeMusic (Singleton<AudioEventData>.instance.MenuMusic, Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
		} else if (fadeToOverworldMusic) {
			Singleton<SoundController>.instance.CrossFadeMusic (Singleton<AudioEventData>.instance.OverworldMusic, Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
		} else if (fadeToBarMusic) {
			Singleton<SoundController>.instance.CrossFadeMusic (Singleton<AudioEventData>.instance.BarMusic, Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations, Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations);
		}
		EndAction (true);
	}
}
