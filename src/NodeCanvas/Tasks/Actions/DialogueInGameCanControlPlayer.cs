/*
 * Action that passes the state flag to the player controller's CanControl and ends successfully
 * right away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("In Game Can Control Player")]
	[Category ("Dialogue")]
	public class DialogueInGameCanControlPlayer : ActionTask {

		public bool state;

		protected override void OnExecute () {
			Singleton<PlayerController>.instance.CanControl (state);
			EndAction (true);
		}
	}
}
