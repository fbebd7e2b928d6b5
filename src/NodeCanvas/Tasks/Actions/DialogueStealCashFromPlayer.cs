/*
 * Action that takes a random amount of gold from the player and stores it in a static field for
 * the safehouse wake-up message.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {
	[Name ("Steal Cash From Player")]
	[Category ("Dialogue")]
	public class DialogueStealCashFromPlayer : ActionTask{

		public int minAmountToSteal;
		public int maxAmountToSteal;

		public static int amountStolen = -1;

		protected override void OnExecute () {

			// Unity's integer Range leaves out the maximum, so min 10 and max 20 gives 10 to 19.
			var amount = UnityEngine.Random.Range (minAmountToSteal, maxAmountToSteal);
			Singleton<GameDataController>.instance.AddGoldToPlayer (-amount);
			amountStolen = amount;
			EndAction (true);
		}

	}
}
