/*
 * Completes the configured quest every time this object is enabled.
 */
using UnityEngine;

public class TutorialCompleteQuestActivator : MonoBehaviour {

	public QuestStats questStats;

	void OnEnable() {
		Singleton<GameDataController>.instance.CompleteQuest(questStats);
	}

}
