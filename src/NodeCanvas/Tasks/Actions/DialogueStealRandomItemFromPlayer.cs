/*
 * Action that removes a random unimportant item from the player and keeps it in a static field,
 * which the safehouse task reads and then clears.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {
	[Name ("Steal Random Item From Player")]
	[Category ("Dialogue")]
	public class DialogueStealRandomItemFromPlayer : ActionTask {

		public static ItemStats stolenItemStats;

		protected override void OnExecute () {
			var itemStats = Singleton<GameDataController>.instance.RemoveRandomUnimportantItemFromPlayer ();
			stolenItemStats = itemStats;
			EndAction (true);
		}
	}
}
