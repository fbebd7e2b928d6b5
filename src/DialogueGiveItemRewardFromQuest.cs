/*
 * Action that hands out a quest's rewards. When GivePlayerQuestRewards returns true, it shows a
 * reward popup for three seconds before ending. The static IsShowingQuestRewards flag is set on
 * entry and cleared on both paths before EndAction.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;

[Name ("Give Item Reward From Quest")]
[Category ("Quests")]
public class DialogueGiveItemRewardFromQuest : ActionTask {

	public BBParameter<QuestStats> questStats;

	protected override void OnExecute () {
		DialogueController.IsShowingQuestRewards (true);
		if (Singleton<GameDataController>.instance.GivePlayerQuestRewards (questStats.value)) {
			StartCoroutine (HandleWaitingALittleCo ());
		} else {
			DialogueController.IsShowingQuestRewards (false);
			EndAction (true);
		}
	}

	/// <summary>
	/// Hides the dialogue window and turns on the blocking overlay while the popup shows, then
	/// restores both after the wait.
	/// </summary>
	IEnumerator HandleWaitingALittleCo() {
		Singleton<MainMenuController>.instance.popupController.rewardPopupController.Show (questStats.value.questReward);
		Singleton<DialogueController>.instance.ShowDialogueWindow (false);
		Singleton<QuestController>.instance.blockingOverlayGo.SetActive (true);
		yield return new UnityEngine.WaitForSeconds (3);
		Singleton<QuestController>.instance.blockingOverlayGo.SetActive (false);
		Singleton<DialogueController>.instance.ShowDialogueWindow (true);
		DialogueController.IsShowingQuestRewards (false);
		EndAction (true);
	}
}
