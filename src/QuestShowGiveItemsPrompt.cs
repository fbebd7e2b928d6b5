/*
 * Quest action that asks the player, in a yes/no popup, whether to hand over a quest's required
 * items. OnExecute shows the blocking overlay, clears the questPromptGiveItems blackboard flag and
 * starts the prompt coroutine. The coroutine lists the names from each objective's items, clues or
 * enemy clues, then waits for either button. On yes it gives the items to the NPC and waits
 * giveItemsDelay before ending. The blackboard flag carries the answer to the rest of the graph.
 * On yes the overlay stays up; on no it is hidden 0.1 seconds after the action ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 109

[Name("Quest Show Give Items Prompt")]
[Category("Quests")]
public class QuestShowGiveItemsPrompt : ActionTask
{
    public BBParameter<QuestStats> questStats;
    public BBParameter<MyAudioEventData> giveItemsAudio;
    /// <summary>
    /// Set by either popup button; the coroutine polls it every frame.
    /// </summary>
    bool hasRespondedToPrompt;

    public BBParameter<float> giveItemsDelay = 1.5f;

    protected override void OnExecute()
    {
        Singleton<QuestController>.instance.blockingOverlayGo.SetActive(true);
        hasRespondedToPrompt = false;
        // Cleared before the popup so a yes from an earlier run is not read as this run's answer.
        blackboard.SetValue("questPromptGiveItems", false);
        StartCoroutine(PromptIfYouWantToGiveQuestItemsCo(questStats.value));
    }

    IEnumerator PromptIfYouWantToGiveQuestItemsCo(QuestStats questStats)
    {
        var body = "Give the following items?" + "\n";
        // Objectives of any other type add no lines to the list.
        foreach (var obj in questStats.objectives)
        {
            if (obj.questObjectiveType == QuestObjectiveType.ListOfItems)
            {
                foreach (var itemStats in obj.requiredItems)
                {
                    body += itemStats.myName + "\n";
                }
            }
            else if (obj.questObjectiveType == QuestObjectiveType.ListOfClues)
            {
                foreach (var clueStat in obj.requiredClues)
                {
                    body += clueStat.Name + "\n";
                }
            }
            else if (obj.questObjectiveType == QuestObjectiveType.CluesFromEnemy)
            {
                foreach (var clueStatsFromEnemy in obj.requiredCluesFromEnemy)
                {
                    body += clueStatsFromEnemy.clueStats.Name + "\n";
                }
            }
        }

        List<PopupWindowAction> windowActions = new List<PopupWindowAction>();

        var yesAction = new PopupWindowAction("Yes");
        yesAction.action = delegate
        {
            hasRespondedToPrompt = true;
            blackboard.SetValue("questPromptGiveItems", true);

            // Sound plays only on yes, and only when an audio event is assigned.
            if (giveItemsAudio.value) MyEventController.PlayAudioEvent(giveItemsAudio.value, Vector3.zero);
        };
        windowActions.Add(yesAction);

        var noAction = new PopupWindowAction("No");
        noAction.action = delegate
        {
            hasRespondedToPrompt = true;
            blackboard.SetValue("questPromptGiveItems", false);
        };
        windowActions.Add(noAction);

        Singleton<MainMenuController>.instance.popupController.Show("Are you sure?", body, windowActions, true);

        while (!hasRespondedToPrompt)
            yield return null;

        yield return new WaitForEndOfFrame();

        // The answer is read back from the blackboard flag that the button set, not from a local
        // value.
        if (blackboard.GetValue<bool>("questPromptGiveItems"))
        {
            Singleton<QuestController>.instance.GiveQuestItemsToNpc(questStats);
            yield return new WaitForSeconds(giveItemsDelay.value);
        }

        EndAction();

        // After a yes, the coroutine stops here and leaves the blocking overlay active.
        if (blackboard.GetValue<bool>("questPromptGiveItems")) yield break;

        yield return new WaitForSeconds(0.1f);

        // Only the no path reaches this line, so the overlay is hidden only after a refusal.
        Singleton<QuestController>.instance.blockingOverlayGo.SetActive(false);
    }
}
