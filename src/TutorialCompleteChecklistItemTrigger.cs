/*
 * A trigger volume for FoundCorpse types only. Once the static canTrigger flag is set, it raises
 * OnFoundBloodyCorpse 1.5 seconds after the player first stays inside.
 */
using UnityEngine;
using NodeCanvas.DialogueTrees;
using UnityEngine.EventSystems;

public class TutorialCompleteChecklistItemTrigger : MonoBehaviour {

	// type
	public TutorialCompleteChecklistItemTriggerType triggerType;

	// tmp
	bool hasTriggered;
	public static bool canTrigger;
	public delegate void OnFoundBloodyCorpseEvent();
	/// <summary>
	/// Starts as an empty delegate, so raising it with no subscribers doesn't throw.
	/// </summary>
	public static OnFoundBloodyCorpseEvent OnFoundBloodyCorpse = delegate { };

	void OnTriggerStay(Collider coll) {
		if (canTrigger && hasTriggered == false && coll.CompareTag(Tags.Player) && triggerType == TutorialCompleteChecklistItemTriggerType.FoundCorpse) {
			LoadingScreenController.instance.ExecuteAfter(1.5f, () => {
				OnFoundBloodyCorpse();
			});
			// Set right away, so later frames inside the volume can't schedule more calls during
			// the delay.
			hasTriggered = true;
		}
	}

}
