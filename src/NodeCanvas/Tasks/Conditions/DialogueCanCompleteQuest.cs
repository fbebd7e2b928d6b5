/*
 * Condition that returns the quest controller's answer on whether the player can complete the
 * assigned quest right now.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Name ("Can Complete Quest")]
	[Category ("Dialogue")]
	[Description ("Check if player can complete quest")]
	public class DialogueCanCompleteQuest : ConditionTask {

		public QuestStats questStats;

		protected override bool OnCheck () {
			return Singleton<QuestController>.instance.IsAbleToCompleteQuest (questStats);
		}
	}
}
