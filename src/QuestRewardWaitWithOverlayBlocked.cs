/*
 * Shows the quest controller's blocking overlay on execute. Once the action's elapsed time reaches
 * delay, it hides the overlay and ends; a delay of zero ends on the first update.
 */
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Name("Quest Wait With Overlay Blocker")]
[Category("Quests")]
public class QuestRewardWaitWithOverlayBlocked : ActionTask
{
    public BBParameter<float> delay;

    protected override void OnExecute()
    {
        QuestController.instance.blockingOverlayGo.SetActive(true);
    }

    protected override void OnUpdate()
    {
        if (elapsedTime >= delay.value)
        {
            QuestController.instance.blockingOverlayGo.SetActive(false);

            EndAction();
        }
    }
}
