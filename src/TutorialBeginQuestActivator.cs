/*
 * Starts the assigned quest through GameDataController each time this object is enabled.
 */
using UnityEngine;

public class TutorialBeginQuestActivator : MonoBehaviour
{
    public QuestStats questStats;

    private void OnEnable()
    {
        Singleton<GameDataController>.instance.BeginQuest(questStats);
    }
}
