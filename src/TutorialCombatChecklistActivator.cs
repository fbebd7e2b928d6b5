/*
 * When enabled, creates the GameDataController singleton if it is missing. It then activates
 * tutorial3's object if the combat tutorial checklist isn't completed, otherwise tutorial4's; the
 * other object is left as it is.
 */
using UnityEngine;
using NodeCanvas.DialogueTrees;
using UnityEngine.EventSystems;





public class TutorialCombatChecklistActivator : MonoBehaviour {

	public TutorialChecklistController tutorial3;
	public TutorialChecklistController tutorial4;

	void OnEnable() {
		if (!GameDataController.HasInstance()) {
			GameDataController.CreateInstance();
		}

		if (!GameDataController.instance.HasCompletedCombatTutorialChecklist()) {
			tutorial3.gameObject.SetActive(true);
		} else {
			tutorial4.gameObject.SetActive(true);
		}

	}

}
