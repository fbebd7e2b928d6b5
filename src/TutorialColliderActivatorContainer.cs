/*
 * A serializable pair of a collider and the enabled state that TutorialColliderActivator gives it.
 */
using UnityEngine;

[System.Serializable]
public class TutorialColliderActivatorContainer {
	public Collider collider;
	public bool state;
}
