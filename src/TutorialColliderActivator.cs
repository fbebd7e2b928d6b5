/*
 * When enabled, sets each listed collider's enabled flag to the state paired with it.
 */
using NodeCanvas.DialogueTrees;
using System.Collections.Generic;
using UnityEngine;

public class TutorialColliderActivator : MonoBehaviour {

	public List<TutorialColliderActivatorContainer> colliders;

	void OnEnable() {
		foreach (var v in colliders) {
			v.collider.enabled = v.state;
		}
	}

}
