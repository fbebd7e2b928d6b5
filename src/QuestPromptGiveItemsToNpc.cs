/*
 * Condition that passes while the blackboard bool questPromptGiveItems is true.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Quests")]
[Name("Prompt Give Items To Npc")]
public class QuestPromptGiveItemsToNpc : ConditionTask
{
    protected override bool OnCheck()
    {
        return blackboard.GetValue<bool>("questPromptGiveItems");
    }
}
