/*
 * Shows one quest notice at a time. Each public method builds an action that plays a sound, sets
 * the title and description, and starts the fade coroutine. The action runs at once if no popup is
 * showing; otherwise it joins a queue. When the coroutine ends it clears isShowingPopup and runs
 * the next queued action, so notices appear strictly in call order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestPopupController : MonoBehaviour 
{
	public CanvasGroup canvasGroup;
	public Text titleText;
	public Text descriptionText;
	public MyAudioEventData newQuestAudio;
	public MyAudioEventData completeQuestAudio;
	public MyAudioEventData canCompleteQuestAudio;

	/// <summary>
	/// Set by every popup action and cleared only at the end of FadeCanvasGroupCo. Deactivating
	/// this object mid-fade stops that coroutine and leaves this true, after which every later
	/// popup just queues.
	/// </summary>
	private bool isShowingPopup;
	private Queue<Action> popupActions = new Queue<Action> ();

	public void NewQuest(QuestStats questStats)
	{
		if (questStats.dontShowQuestPopups)
		{
			return;
		}

		Action action = () => 
			{
				if (newQuestAudio)
				{
					MyEventController.PlayAudioEvent (newQuestAudio);
				}
				titleText.text = "NEW QUEST!";
				descriptionText.text = questStats.questDescription;

				isShowingPopup = true;
				gameObject.SetActive (true);
				StartCoroutine (FadeCanvasGroupCo ());
			};

		if (isShowingPopup)
		{
			popupActions.Enqueue (action);
		}
		else
		{
			action ();
		}
	}

	public void CanCompleteQuest(QuestStats questStats)
	{
		Action action = () => 
			{
				if (canCompleteQuestAudio)
				{
					MyEventController.PlayAudioEvent (canCompleteQuestAudio);
				}
				titleText.text = "CAN COMPLETE QUEST";
				descriptionText.text = questStats.questDescription;

				isShowingPopup = true;
				gameObject.SetActive (true);
				StartCoroutine (FadeCanvasGroupCo ());
			};

		if (isShowingPopup)
		{
			popupActions.Enqueue (action);
		}
		else
		{
			action ();
		}
	}

	/// <summary>
	/// Finishing tutorial3bQuest marks tutorials as completed in local settings and never shows a
	/// popup, whatever its dontShowQuestPopups flag.
	/// </summary>
	public void CompletedQuest(QuestStats questStats)
	{
		if (questStats == QuestConfigs.so.tutorial3bQuest)
		{
			Singleton<LocalSettings>.instance.SetHasCompletedTutorials ();
		}

		if (questStats.dontShowQuestPopups || questStats == QuestConfigs.so.tutorial3bQuest)
		{
			return;
		}

		Action action = () => 
			{
				if (completeQuestAudio)
				{
					MyEventController.PlayAudioEvent (completeQuestAudio);
				}
				titleText.text = "QUEST COMPLETE!";
				descriptionText.text = questStats.questDescription;

				isShowingPopup = true;
				gameObject.SetActive (true);
				StartCoroutine (FadeCanvasGroupCo ());
			};

		if (isShowingPopup)
		{
			popupActions.Enqueue (action);
		}
		else
		{
			action ();
		}
	}

	public void UnlockedFakeItem(FakeItemType fakeItemType)
	{
		Action action = () => 
			{
				if (completeQuestAudio)
				{
					MyEventController.PlayAudioEvent (completeQuestAudio);
				}
				titleText.text = "NEW UNLOCK!";
				descriptionText.text = GetFakeItemUnlockDescription(fakeItemType);

				isShowingPopup = true;
				gameObject.SetActive (true);
				StartCoroutine (FadeCanvasGroupCo ());
			};

		if (isShowingPopup)
		{
			popupActions.Enqueue (action);
		}
		else
		{
			action ();
		}
	}


	/// <summary>
	/// An unlisted type throws when the popup action runs. If the action was queued, that is later,
	/// inside the fade coroutine, not in UnlockedFakeItem.
	/// </summary>
	private string GetFakeItemUnlockDescription(FakeItemType fakeItemType)
	{
		switch (fakeItemType)
		{
			case FakeItemType.ScoutingJobsUnlock:
				return "Scouting Jobs";
			case FakeItemType.InfestationJobsUnlock:
				return "Sweeping Jobs";
			case FakeItemType.HuntingJobsUnlock:
				return "Hunting Jobs";
			case FakeItemType.BlackmarketStoreUnlock1:
				return "Advanced Equipment";
			case FakeItemType.ShadyMerchantStoreUnlock1:
				return "Advanced Artifacts";
			default:
				throw new UnityException ("Didn't define the fake item unlock popup description");
		}
	}

	/// <summary>
	/// Fades in at 4 alpha per second of fixed time (about 0.25 s from zero), holds 2 s, then fades
	/// out at 1 per second (about 1 s). It then hides the object and starts the next queued popup.
	/// Alpha starts from whatever the group holds, so a group already at 1 skips the fade-in.
	/// </summary>
	private IEnumerator FadeCanvasGroupCo()
	{
		while (canvasGroup.alpha < 1)
		{
			canvasGroup.alpha += Time.fixedDeltaTime * 4;
			yield return new WaitForFixedUpdate ();
		}

		canvasGroup.alpha = 1;

		yield return new WaitForSeconds (2);

		while (canvasGroup.alpha > 0)
		{
			canvasGroup.alpha -= Time.fixedDeltaTime * 1;
			yield return new WaitForFixedUpdate ();
		}

		canvasGroup.alpha = 0;

		gameObject.SetActive (false);
		isShowingPopup = false;

		if (popupActions.Count > 0)
		{
			popupActions.Dequeue ().Invoke ();
		}
	}
}
