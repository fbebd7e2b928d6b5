/*
 * Action that passes the state flag to the player controller's CanToggleMenus and ends
 * successfully right away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("In Game Can Toggle Menus")]
	[Category ("Dialogue")]
	public class DialogueInGameCanToggleMenus : ActionTask {

		public bool state;

		protected override void OnExecute () {
			Singleton<PlayerController>.instance.CanToggleMenus (state);
			EndAction (true);
		}
	}
}
