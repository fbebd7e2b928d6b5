/*
 * Starts the assigned dialogue the first time the player stays inside this trigger. First it
 * clears the player's highlight, marks a UI window as showing, and blocks control and menu
 * toggling.
 */
using NodeCanvas.DialogueTrees;
using UnityEngine;
using System.Collections;

public class TutorialDialogueTrigger : MonoBehaviour {

	public float delayBeforeEnabled;
	public TutorialDialogueTriggerType triggerType;
	public DialogueTreeController dialogue;
	bool hasTriggered;

	/// <summary>
	/// With a positive delay the collider is enabled only once the delay has passed; otherwise it
	/// keeps its state from the scene.
	/// </summary>
	IEnumerator Start() {
		if (delayBeforeEnabled > 0) {
			yield return new WaitForSeconds(delayBeforeEnabled);
			GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Both trigger types run the same steps; any other type does nothing and leaves hasTriggered
	/// false.
	/// </summary>
	void OnTriggerStay(Collider coll) {
		if (hasTriggered == false && coll.CompareTag(Tags.Player)) {
			if (triggerType == TutorialDialogueTriggerType.Tutorial1_Dialogue1) {
				PlayerController.instance.DeselectCurrentHighlightedObject(true);
				hasTriggered = true;
				PlayerController.instance.ShowingUiWindow(true);
				PlayerController.instance.CanControl(false, true);
				PlayerController.instance.CanToggleMenus(false);
				dialogue.StartDialogue();
			} else if (triggerType == TutorialDialogueTriggerType.Tutorial1_Dialogue2) {
				PlayerController.instance.DeselectCurrentHighlightedObject(true);
				hasTriggered = true;
				PlayerController.instance.ShowingUiWindow(true);
				PlayerController.instance.CanControl(false, true);
				PlayerController.instance.CanToggleMenus(false);
				dialogue.StartDialogue();
			}
		}
	}

}
