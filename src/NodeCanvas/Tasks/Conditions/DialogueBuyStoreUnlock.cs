/*
 * Condition with a side effect: if the player's gold covers cost, it buys the item through the
 * store purchase path and returns true; otherwise nothing changes and it returns false.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {
	[Name ("Buy Store Unlock")]
	[Category ("Dialogue")]
	public class DialogueBuyStoreUnlock : ConditionTask {

		public ItemStats itemStats;
		public int cost;

		protected override bool OnCheck () {

			if (Singleton<GameDataController>.instance.gameData.playerData.gold >= cost) {
				var sid = new StoreItemData ();
				sid.cost = cost;
				sid.itemStats = itemStats;
				Singleton<GameDataController>.instance.BoughtItem (sid);
				return true;
			}
			return false;
		}
	}
}
