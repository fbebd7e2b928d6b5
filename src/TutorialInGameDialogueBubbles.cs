/*
 * Serializable data for a dialogue bubble: player id, delay and multiline text.
 */
using UnityEngine;

[System.Serializable]
public class TutorialInGameDialogueBubbles {
	public int playerId;
	public float delay;
	[Multiline]
	public string text;
}
