/*
 * Settings for one splash screen: its sprite, its sound, and fade-in, hold and fade-out times in
 * seconds.
 */
using UnityEngine;
using System;

[Serializable]
public class SplashScreenContainer {

	public Sprite sprite;
	public MyAudioEventData audio;
	public float fadeInDuration;
	public float remainDuration;
	public float fadeOutDuration;

}
