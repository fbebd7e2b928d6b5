/*
 * Action that tells the tutorial checklist controller to show its next checklist, then ends
 * successfully on the same call.
 */
using ParadoxNotion.Design;
using NodeCanvas;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("In Game Advance and Show Next Checklist")]
	[Category ("Dialogue")]
	public class DialogueInGameAdvanceAndShowNextChecklist : ActionTask {

		protected override void OnExecute () {
			Singleton<TutorialChecklistController>.instance.ShowNextChecklist ();
			EndAction (true);
		}

	}
}
