/*
 * Makes the assigned button interactable every time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialEnableButtonActivator : MonoBehaviour {

	public Button button;

	void OnEnable() {
		button.interactable = true;
	}

}
