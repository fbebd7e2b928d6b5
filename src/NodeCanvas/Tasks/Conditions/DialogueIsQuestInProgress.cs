/*
 * Condition that returns the quest controller's in-progress state for the assigned quest.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Name ("Is Quest In Progress")]
	[Category("Dialogue")]
	[Description ("Check if a quest is in progress")]
	public class DialogueIsQuestInProgress : ConditionTask {

		public QuestStats questStats;

		protected override bool OnCheck () {
			return Singleton<QuestController>.instance.IsQuestInProgress (questStats);
		}
	}
}
