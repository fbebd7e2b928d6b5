/*
 * Action that passes the state flag to the player controller's ShowingUiWindow and ends
 * successfully right away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("In Game Is Showing UI Window")]
	[Category ("Dialogue")]
	public class DialogueInGameIsShowingUiWindow : ActionTask {

		public bool state;

		protected override void OnExecute () {
			Singleton<PlayerController>.instance.ShowingUiWindow (state);
			EndAction (true);
		}
	}
}
