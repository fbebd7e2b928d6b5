/*
 * Action that passes the assigned quest to the quest controller's CompleteQuest and then ends
 * successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("Complete Quest")]
	[Category ("Dialogue")]
	[Description ("Complete a quest")]
	public class DialogueCompleteQuest : ActionTask {

		public QuestStats questStats;

		protected override void OnExecute () {
			Singleton<QuestController>.instance.CompleteQuest (questStats);
			EndAction (true);
		}

	}


}
