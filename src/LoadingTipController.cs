/*
 * Cycles loading-screen hints drawn from quest data. ShowTips makes this object visible and starts
 * an endless coroutine on LoadingScreenController.instance, and StopTips halts it. Each pass fades
 * through every important tip in order, then through a shuffled list of repeating tips. The quest
 * lists are read again on each pass, so changes appear in the next cycle. Important tips come from
 * quests in progress, or from the last completed quest when no quest in progress has tips;
 * repeating tips come only from quests in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LoadingTipController : MonoBehaviour
{
    public Text tipText;
    public float tipFadeInDuration;
    public float tipRemainDuration;
    public float tipFadeOutDuration;
    public float delayBeforeNextTip;

    Coroutine showTipsCoroutine = null;

    public void ShowTips()
    {
        tipText.SetAlpha(0f);

        gameObject.SetActive(true);

        // Stopping first leaves at most one tip coroutine running after repeated ShowTips calls.
        StopTips();
        showTipsCoroutine = LoadingScreenController.instance.StartCoroutine(ShowTipsCo());
    }

    public void StopTips()
    {
        // The coroutine was started on LoadingScreenController.instance, so it must be stopped
        // there. StopCoroutine only finds coroutines started on the same behaviour.
        if(showTipsCoroutine != null)
            LoadingScreenController.instance.StopCoroutine(showTipsCoroutine);
        showTipsCoroutine = null;
    }

    List<string> GetImportantTipsFromCurrentQuest()
    {
        List<LoadingTipsContainer> loadingTipContainers = new List<LoadingTipsContainer>();

        List<QuestItemData> questsInProgress = GameDataController.instance.GetQuestsInProgress();
        foreach (QuestItemData quest in questsInProgress)
        {
            if(quest != null)
            {
                if(quest.questStats != null)
                {
                    if(quest.questStats.loadingTips != null)
                    {
                        loadingTipContainers.Add(quest.questStats.loadingTips);
                    }
                }                
            }
        }

        //if no quests in progress
        if(loadingTipContainers.Count == 0)
        {
            //get last completed quest tips
            List<QuestItemData> completedQuests = GameDataController.instance.GetCompletedQuests();
            // Count > 0 guards Last(), which throws on an empty sequence.
            if (completedQuests.Count > 0)
            {
                QuestItemData lastCompleteQuest = completedQuests.Last();
                if (lastCompleteQuest != null)
                {
                    if (lastCompleteQuest.questStats != null)
                    {
                        if (lastCompleteQuest.questStats.loadingTips != null)
                        {
                            loadingTipContainers.Add(lastCompleteQuest.questStats.loadingTips);
                        }
                    }
                }
            }
        }


        List<string> allImportantTips = new List<string>();

        foreach (LoadingTipsContainer ltc in loadingTipContainers)
        {
            // Null or empty importantTips lists are skipped, so the result is empty when no
            // container has tips.
            if(ltc.importantTips != null)
            {
                if(ltc.importantTips.Count > 0)
                {
                    allImportantTips.AddRange(ltc.importantTips);
                }
            }
        }

        return allImportantTips;
    }


    List<string> GetRepeatingTipsFromCurrentQuest()
    {
        List<LoadingTipsContainer> loadingTipContainers = new List<LoadingTipsContainer>();

        List<QuestItemData> questsInProgress = GameDataController.instance.GetQuestsInProgress();
        foreach (QuestItemData quest in questsInProgress)
        {
            if (quest != null)
            {
                if (quest.questStats != null)
                {
                    if (quest.questStats.loadingTips != null)
                    {
                        loadingTipContainers.Add(quest.questStats.loadingTips);
                    }
                }
            }
        }


        List<string> allRepeatingTips = new List<string>();

        foreach (LoadingTipsContainer ltc in loadingTipContainers)
        {
            allRepeatingTips.AddRange(ltc.repeatingTips);
        }


        return allRepeatingTips;
    }

    IEnumerator ShowTipsCo()
    {
        while (true)
        {
            foreach (string tip in GetImportantTipsFromCurrentQuest())
            {
                tipText.text = tip;

                // The fade-in raises alpha by speedIn once per physics step until it reaches 1, so
                // the fade follows the fixed timestep. The hold and the gap use real time and
                // ignore Time.timeScale.
                float speedIn = MyExtensions.GetSpeedBasedOnFixedUpdate(1f, tipFadeInDuration);
                while (tipText.color.a < 1f)
                {
                    tipText.color += new Color(0, 0, 0, speedIn);
                    yield return new WaitForFixedUpdate();
                }

                yield return new WaitForSecondsRealtime(tipRemainDuration);

                float speedOut = MyExtensions.GetSpeedBasedOnFixedUpdate(1f, tipFadeOutDuration);
                while (tipText.color.a > 0f)
                {
                    tipText.color -= new Color(0, 0, 0, speedOut);
                    yield return new WaitForFixedUpdate();
                }

                yield return new WaitForSecondsRealtime(delayBeforeNextTip);
            }

            // Repeating tips are shuffled again on each pass, so their order changes between
            // cycles while important tips keep their stored order.
            List<string> repeatingTips = new List<string>(GetRepeatingTipsFromCurrentQuest());
            repeatingTips.Shuffle();

            foreach (string tip in repeatingTips)
            {
                tipText.text = tip;

                float speedIn = MyExtensions.GetSpeedBasedOnFixedUpdate(1f, tipFadeInDuration);
                while (tipText.color.a < 1f)
                {
                    tipText.color += new Color(0, 0, 0, speedIn);
                    yield return new WaitForFixedUpdate();
                }

                yield return new WaitForSecondsRealtime(tipRemainDuration);
               
                float speedOut = MyExtensions.GetSpeedBasedOnFixedUpdate(1f, tipFadeOutDuration);
                while (tipText.color.a > 0f)
                {
                    tipText.color -= new Color(0, 0, 0, speedOut);
                    yield return new WaitForFixedUpdate();
                }

                yield return new WaitForSecondsRealtime(delayBeforeNextTip);
            }

            // Without this yield, empty tip lists would make the outer loop spin without returning
            // control, freezing the frame. It waits one frame before reading the quests again.
            yield return null;
        }
    }
}

/// <summary>
/// Serializable, so Unity stores both lists with the quest stats. Important tips open every cycle
/// in order, and repeating tips follow them shuffled.
/// </summary>
[System.Serializable]
public class LoadingTipsContainer
{
    public List<string> importantTips;
    public List<string> repeatingTips;
}
