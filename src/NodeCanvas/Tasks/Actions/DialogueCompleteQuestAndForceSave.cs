/*
 * Action that moves the tutorial quest chain forward. It matches the given quest by name against
 * the tutorial quests in QuestConfigs, completes that one and begins the next, then forces a save.
 * Quests 1, 2, 2a and 2b each start the quest after them, while 3 and 3b refresh the available
 * missions instead. A quest outside the chain is not completed, but the save and the success still
 * happen.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions {
	[Name("Complete Quest And Force Save")]
	[Category ("Dialogue")]
	public class DialogueCompleteQuestAndForceSave : ActionTask {

		public QuestStats questStats;

		protected override void OnExecute () {
			// The comparison is by name, so a different QuestStats object with the same name still
			// matches.
			if (questStats.name == QuestConfigs.so.tutorial1Quest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial1Quest);
				Singleton<GameDataController>.instance.BeginQuest (QuestConfigs.so.tutorial2Quest);
			} else if (questStats.name == QuestConfigs.so.tutorial2Quest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial2Quest);
				Singleton<GameDataController>.instance.BeginQuest (QuestConfigs.so.tutorial2aQuest);
			} else if (questStats.name == QuestConfigs.so.tutorial2aQuest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial2aQuest);
				Singleton<GameDataController>.instance.BeginQuest (QuestConfigs.so.tutorial2bQuest);
			} else if (questStats.name == QuestConfigs.so.tutorial2bQuest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial2bQuest);
				Singleton<GameDataController>.instance.BeginQuest (QuestConfigs.so.tutorial3Quest);
			}else if (questStats.name == QuestConfigs.so.tutorial3Quest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial3Quest);
				Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests ();
			} else if (questStats.name == QuestConfigs.so.tutorial3bQuest.name) {
				Singleton<GameDataController>.instance.CompleteQuest (QuestConfigs.so.tutorial3bQuest);
				Singleton<JobSelectionController>.instance.UpdateAvailableMissionsBasedOnQuests ();
			}
			Singleton<GameDataController>.instance.ForceSaveGame ();

			EndAction (true);
		}
	}
}
