/*
 * Condition that is true when the player's stored gold is at least amount, read straight from the
 * game data.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions {
	[Name ("Has Gold")]
	[Category ("Dialogue")]
	[Description ("Check if player has gold")]
	public class DialogueHasGold : ConditionTask {

		public int amount;

		protected override bool OnCheck () {
			return Singleton<GameDataController>.instance.gameData.playerData.gold >= amount;
		}
	}
}
