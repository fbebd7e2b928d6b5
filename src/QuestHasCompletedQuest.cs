/*
 * Condition that passes when the game data controller reports the quest in questStats as
 * completed.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Quests")]
[Name("Has Completed Quest")]
public class QuestHasCompletedQuest : ConditionTask
{
    public BBParameter<QuestStats> questStats;

    protected override bool OnCheck()
    {
        return GameDataController.instance.HasCompletedQuest(questStats.value);
    }
}
