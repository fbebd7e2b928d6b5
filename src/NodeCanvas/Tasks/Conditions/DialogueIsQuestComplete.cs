/*
 * Condition that returns the quest controller's completion state for the assigned quest.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Name ("Is Quest Complete")]
	[Category("Dialogue")]
	[Description ("Check if a quest is complete")]
	public class DialogueIsQuestComplete : ConditionTask {

		public QuestStats questStats;

		protected override string info {
			get {
				// The editor label shows NULL when no quest is assigned.
				return string.Format("Quest: {0} Complete", questStats == null ? "NULL" : questStats.questName);
			}
		}

		protected override bool OnCheck () {
			return Singleton<QuestController>.instance.IsQuestComplete (questStats);
		}
	}
}
