/*
 * Fills a mission detail panel when a job mission is picked, and clears it when the panel closes.
 * Show rebuilds the panel from a MissionControllerConfig in several steps. It destroys the reward
 * rows left by the last call and gates the shared start button by the mission type's unlock item.
 * It then sets the title, icon, description, risk bar and clue bar, clones one reward row per
 * reward plus a summed full-completion row, and toggles the clue icons. Hide closes hover popups,
 * clears the selected mission's outline and deactivates the panel. While the start button is
 * locked, hover events on it toggle startButtonDisabledMessageGo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JobSelectionMissionInfo : MonoBehaviour
{    
	/// <summary>
	/// Hover texts shown on the disabled start button, picked by mission type in
	/// HandleLockedMissions; Multiline gives them multi-line fields in the inspector.
	/// </summary>
	[Multiline]
	public string scoutingLockedMessage;
	[Multiline]
	public string infestationLockedMessage;
	[Multiline]
	public string scouting2LockedMessage;
	[Multiline]
	public string huntingLockedMessage;

	public Text titleText;
	public Text descriptionText;
	public Image iconImage;
	public Image difficultyFillImage;
	public Image clueValueFillImage;
	public GameObject clueValueGo;
    /// <summary>
    /// Template row: each reward clone is created under the template's parent and reads child
    /// objects named Title and Value.
    /// </summary>
    public GameObject rewardItemPrefab;
	public GameObject fullCompletionRewardItem;
	public GameObject cluesDetectedGo;

	public GameObject startButtonDisabledMessageGo;
	
	private string messageInStartButtonDisabledPrompt;
	/// <summary>
	/// Reward rows cloned by the last Show. They are destroyed at the start of the next Show so
	/// rows never pile up, and Hide walks them to close their popups.
	/// </summary>
	private List<GameObject> rewardItems = new List<GameObject>();

	public bool IsShowing ()
	{
		return gameObject.activeSelf;
	}

	public void Show (MissionControllerConfig missionConfig, JobSelectionMission jobSelectionMission, JobSelectionMissionType jobSelectionMissionType)
	{
        rewardItems.ForEach(x => Destroy(x));
        rewardItems.Clear();

		// Runs before the panel activates, and sets the start button state and its locked message
		// for this mission type.
		HandleLockedMissions (jobSelectionMissionType);

		gameObject.SetActive (true);
		titleText.text = missionConfig.title;
		iconImage.sprite = missionConfig.icon;

		descriptionText.text = GetMissionDescription (missionConfig, jobSelectionMission);		

		// Risk and clue value map onto a 0..8 scale: each is clamped, then divided by 8 for the
		// fill. Risk 6 gives 0.75, and risk 12 gives a full bar.
		float riskValue = Mathf.Clamp(missionConfig.risk, 0, 8);
		difficultyFillImage.fillAmount = riskValue/8;

		float clueValue = Mathf.Clamp(missionConfig.clueValue, 0, 8);
		// A clue value of 0 or less hides the clue bar entirely.
		clueValueGo.SetActive (clueValue > 0);
		clueValueFillImage.fillAmount = clueValue/8;

		int totalBonus = 0;
		for (int i = 0; i < missionConfig.missionsRewards.Count; i++)
		{
			MissionRewards missionReward = missionConfig.missionsRewards [i];

			// Clones become siblings of the template, and SetAsLastSibling puts each after the
			// rows already placed, so rows follow the config's reward order.
			GameObject rewardItem = Instantiate (rewardItemPrefab, rewardItemPrefab.transform.parent);

			rewardItem.SetActive (true);

			rewardItem.transform.SetAsLastSibling ();

			JobSelectionMissionInfoRewardInfo infoRewardInfo = rewardItem.GetComponentInChildren<JobSelectionMissionInfoRewardInfo> ();
			// Hands the reward type to the row's hover popup, which looks up its description on
			// pointer enter.
			infoRewardInfo.Setup (missionReward.rewardType);

			rewardItems.Add (rewardItem);

			rewardItem.transform.FindChild ("Title").GetComponent<Text> ().text = string.Format("{0}", missionReward.rewardType.ToPrettyString().ToUpper());
			rewardItem.transform.FindChild ("Value").GetComponent<Text> ().text = string.Format("${0}", missionReward.bonus);

			// Rewards of 100 and 250 give a full completion value of $350; with no rewards it
			// shows $0.
			totalBonus += missionReward.bonus;
		}

		fullCompletionRewardItem.transform.FindChild ("Title").GetComponent<Text> ().text = string.Format("{0}", "FULL COMPLETION");
		fullCompletionRewardItem.transform.FindChild ("Value").GetComponent<Text> ().text = string.Format("${0}", totalBonus);

		// Passing true includes inactive icons, which is needed because icons hidden by an earlier
		// Show must be found to be shown again.
		JobSelectionMissionInfoClueIcons[] clueIcons = cluesDetectedGo.GetComponentsInChildren<JobSelectionMissionInfoClueIcons> (true);
		foreach (JobSelectionMissionInfoClueIcons clueIcon in clueIcons)
		{
			if (clueIcon.clueType == InvestigationClueType.UV)
			{
				// An icon shows only when the mission's minimum clue count for that type is above
				// zero; clue types other than these four keep their current state.
				clueIcon.gameObject.SetActive (missionConfig.numUvClues.min > 0);
			}
			else if (clueIcon.clueType == InvestigationClueType.Emf)
			{
				clueIcon.gameObject.SetActive (missionConfig.numEmfClues.min > 0);
			}
			else if (clueIcon.clueType == InvestigationClueType.ParabolicMic)
			{
				clueIcon.gameObject.SetActive (missionConfig.numParabolicMicClues.min > 0);
			}
			else if (clueIcon.clueType == InvestigationClueType.ThermalScanner)
			{
				clueIcon.gameObject.SetActive (missionConfig.numThermalScannerClues.min > 0);
			}
		}
	}

	/// <summary>
	/// Closes every hover popup before deactivating, so none is left open when the panel is shown
	/// again.
	/// </summary>
	public void Hide ()
	{
		JobSelectionMissionInfoClueIcons[] clueIcons = cluesDetectedGo.GetComponentsInChildren<JobSelectionMissionInfoClueIcons> (true);
		foreach (JobSelectionMissionInfoClueIcons clueIcon in clueIcons)
		{
			clueIcon.HideHelperText ();
		}

		foreach (GameObject rewardItem in rewardItems)
		{
			JobSelectionMissionInfoRewardInfo infoRewardInfo = rewardItem.GetComponentInChildren<JobSelectionMissionInfoRewardInfo> (true);
			if (infoRewardInfo)
			{
				infoRewardInfo.HideHelperText ();
			}
		}

		// The current selection may be null, hence the check before removing its outline.
		if (Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission () != null)
		{
			Singleton<JobSelectionController>.instance.GetCurrentSelectedJobMission ().ShowSelectionOutline (false);
		}

		gameObject.SetActive (false);
	}

	private string GetMissionDescription (MissionControllerConfig missionConfig, JobSelectionMission jobSelectionMission)
	{
		// A non-empty override on the mission wins; null or empty falls back to the config
		// description.
		if (jobSelectionMission.overrideDescriptionText != null && jobSelectionMission.overrideDescriptionText.Length > 0)
		{
			return jobSelectionMission.overrideDescriptionText;
		}

		return missionConfig.description;
	}

	/// <summary>
	/// Each locked type enables the start button only when the player owns its unlock item.
	/// Scouting needs ScoutingJobsUnlock and Infested needs InfestationJobsUnlock. Hunting and
	/// Scouting2 share HuntingJobsUnlock but show different messages. Every other type is always
	/// enabled and gets no message change.
	/// </summary>
	private void HandleLockedMissions(JobSelectionMissionType jobSelectionMissionType)
	{
		if (jobSelectionMissionType == JobSelectionMissionType.Scouting)
		{
			Singleton<JobSelectionController>.instance.missionStartButton.enabled = Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.ScoutingJobsUnlock);
			HandleStartButtonPointerEvents(Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.ScoutingJobsUnlock));
			// The message is written even when the type is unlocked; it only appears through the
			// hover entries added while the button is locked.
			startButtonDisabledMessageGo.transform.FindChild("Bg/Message").GetComponent<Text>().text = scoutingLockedMessage;
		}
		else if (jobSelectionMissionType == JobSelectionMissionType.Infested)
		{
			Singleton<JobSelectionController>.instance.missionStartButton.enabled = Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.InfestationJobsUnlock);
			HandleStartButtonPointerEvents(Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.InfestationJobsUnlock));
			startButtonDisabledMessageGo.transform.FindChild("Bg/Message").GetComponent<Text>().text = infestationLockedMessage;
		}
		else if (jobSelectionMissionType == JobSelectionMissionType.Hunting || jobSelectionMissionType == JobSelectionMissionType.Scouting2)
		{
			Singleton<JobSelectionController>.instance.missionStartButton.enabled = Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.HuntingJobsUnlock);
			HandleStartButtonPointerEvents(Singleton<GameDataController>.instance.HasFakeItem (FakeItemType.HuntingJobsUnlock));
			startButtonDisabledMessageGo.transform.FindChild("Bg/Message").GetComponent<Text>().text = jobSelectionMissionType == JobSelectionMissionType.Hunting ? huntingLockedMessage : scouting2LockedMessage;
		}
		else
		{
			Singleton<JobSelectionController>.instance.missionStartButton.enabled = true;
			HandleStartButtonPointerEvents(true);
		}
	}

	/// <summary>
	/// Unlocked buttons lose their EventTrigger, so hovering shows nothing. Locked buttons get
	/// PointerEnter and PointerExit entries that show and hide the locked message.
	/// </summary>
	private void HandleStartButtonPointerEvents(bool isInteractable)
	{
		// Remove event listeners
		if (isInteractable)
		{
			var trigger = Singleton<JobSelectionController>.instance.missionStartButton.gameObject.GetComponent<EventTrigger>();
			if (trigger != null)
			{
				// Destroy takes effect at the end of the frame, not immediately.
				Destroy (trigger);
			}
		}
		// Add event listeners
		else
		{
			var trigger = Singleton<JobSelectionController>.instance.missionStartButton.gameObject.GetOrAddComponent<EventTrigger>();
			// on pointer enter
			var entryEnter = new EventTrigger.Entry()
			{
				eventID = EventTriggerType.PointerEnter
			};
			entryEnter.callback.AddListener((data) => { OnStartButtonPointerEnter((PointerEventData)data); });
			trigger.triggers.Add(entryEnter);

			// on pointer exit
			var entryExit = new EventTrigger.Entry()
			{
				eventID = EventTriggerType.PointerExit
			};
			entryExit.callback.AddListener((data) => { OnStartButtonPointerExit((PointerEventData)data); });
			trigger.triggers.Add(entryExit);
		}
	}

	private void OnStartButtonPointerEnter(PointerEventData pointerEventData)
	{
		startButtonDisabledMessageGo.gameObject.SetActive (true);
	}

	private void OnStartButtonPointerExit(PointerEventData pointerEventData)
	{
		startButtonDisabledMessageGo.gameObject.SetActive (false);
	}
}
