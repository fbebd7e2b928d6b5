/*
 * Condition that returns the game data's answer on whether the player holds the chosen fake item
 * type.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Name ("Has Fake Item")]
	[Category ("Dialogue")]
	[Description ("Check if player has the fake item")]
	public class DialogueHasFakeItem : ConditionTask {

		public FakeItemType fakeItem;

		protected override bool OnCheck () {
			return Singleton<GameDataController>.instance.HasFakeItem (fakeItem);
		}
	}
}
