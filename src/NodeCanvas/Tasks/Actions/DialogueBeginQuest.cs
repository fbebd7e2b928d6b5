/*
 * Action that passes the assigned quest to the quest controller's BeginQuest and then ends
 * successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {

	[Name ("Begin Quest")]
	[Category ("Dialogue")]
	[Description ("Begin a quest")]
	public class DialogueBeginQuest : ActionTask {

		public QuestStats questStats;

		protected override void OnExecute () {
			Singleton<QuestController>.instance.BeginQuest (questStats);
			EndAction (true);
		}

	}
}
