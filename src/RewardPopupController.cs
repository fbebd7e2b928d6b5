/*
 * Shows a quest reward popup that fades in, holds for 2 seconds, fades out and deactivates itself.
 * Gold and experience rows are shown only when their amount is above zero. The item row has two
 * slots: the first reward item fills slot one and every later item is written into slot two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RewardPopupController : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject goldRewardGo;
    public GameObject expRewardGo;
    public GameObject itemsRewardGo;
    public GameObject item1RewardGo;
    public GameObject item2RewardGo;
    public MyAudioEventData showAudio;
    public void Show(QuestReward questReward)
    {
        gameObject.SetActive(true);
        if(showAudio){ MyEventController.PlayAudioEvent(showAudio); }
        // The fade starts before the rows are filled, but all of this runs in one frame, so the
        // first visible frame already has the new values.
        StartCoroutine(FadeCanvasGroupCo());

        goldRewardGo.SetActive(questReward.gold > 0);
        // The label is written even when the row is hidden; e.g. gold 250 reads "+$250".
        goldRewardGo.transform.FindChild("Bg/Text").GetComponent<Text>().text = string.Format("+${0}", questReward.gold);

        expRewardGo.SetActive(questReward.experience > 0);
        expRewardGo.transform.FindChild("Bg/Text").GetComponent<Text>().text = string.Format("+{0}xp", questReward.experience);

        // Both item slots are hidden first, so items from a previous reward never stay visible.
        item1RewardGo.SetActive(false);
        item2RewardGo.SetActive(false);
        itemsRewardGo.SetActive(questReward.items != null && questReward.items.Count > 0);
        if (questReward.items != null && questReward.items.Count > 0)
        {
            bool usedItem1 = false;
            // With three items, the third overwrites slot two, so only the first and last are
            // shown.
            foreach (var item in questReward.items)
            {
                if (!usedItem1)
                {
                    item1RewardGo.SetActive(true);
                    item1RewardGo.GetComponent<Image>().sprite = item.icon;
                    // Resizes the slot to the sprite's own pixel size, since icons can differ in
                    // size.
                    item1RewardGo.GetComponent<Image>().SetNativeSize();
                    item1RewardGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0}", item.myName);
                    usedItem1 = true;
                }
                else
                {
                    item2RewardGo.SetActive(true);
                    item2RewardGo.GetComponent<Image>().sprite = item.icon;
                    item2RewardGo.GetComponent<Image>().SetNativeSize();
                    item2RewardGo.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0}", item.myName);
                }
            }
        }
    }

    private IEnumerator FadeCanvasGroupCo()
    {
        // Starts from whatever alpha is current; each run ends at 0 and deactivated, so the next
        // Show fades in from 0.
        while (canvasGroup.alpha < 1f)
        {
            canvasGroup.alpha += Time.fixedDeltaTime * 4f;
            yield return new WaitForFixedUpdate();
        }
        canvasGroup.alpha = 1f;
        yield return new WaitForSeconds(2f);
        while (canvasGroup.alpha > 0f)
        {
            canvasGroup.alpha -= Time.fixedDeltaTime * 1f;
            yield return new WaitForFixedUpdate();
        }
        canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
