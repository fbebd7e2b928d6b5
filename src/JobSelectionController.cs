using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The overworld: a map with the bar, the safehouse, the black market and the job offers. It is
/// shown after a game loads and after a mission returns. Clicking a location drives there (behind
/// the loading screen when useDrivingEffectBetweenLocations is set); clicking a job opens jobInfo,
/// and missionStartButton drives to that job's mission.
/// The location objects of jobSelectionLocationController need a Button each. screenGo is a child,
/// so the controller stays findable and its delayed drives keep running while the map is hidden.
/// </summary>
public class JobSelectionController : Singleton<JobSelectionController>
{
	public GameObject screenGo;
	public JobSelectionLocationController jobSelectionLocationController;
	public JobSelectionMissionInfo jobInfo;
	public Button missionStartButton;
	public GameObject tutorial2checklistControllerPrefab;

	/// <summary>
	/// How long the loading screen covers a drive before the next location shows; every screen
	/// that drives to or from the overworld waits this long.
	/// </summary>
	public float delayBetweenLocations = 1f;
	public bool useDrivingEffectBetweenLocations = true;
	public MyAudioEventData driveBetweenLocationsAudio;

	private JobSelectionMission currentSelectedJobMission;
	private bool isStartingMission;

	public bool IsShowing()
	{
		return screenGo.activeSelf;
	}

	/// <summary>
	/// Shows the map as it was left; UpdateAvailableMissionsBasedOnQuests decides what is on it.
	/// extraCrossfadeTime lengthens the change to the overworld music, e.g. coming from the main
	/// menu. Returns the screen so the main menu can put it on its back stack.
	/// </summary>
	public GameObject Show(float extraCrossfadeTime = 0f)
	{
		isStartingMission = false;
		Singleton<MainMenuController>.instance.currentMainMenuLocation = MainMenuLocationType.JobSelection;
		Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.OverworldMusic,
			Singleton<MainMenuController>.instance.CrossfadeMusicTimeBetweenLocations + extraCrossfadeTime,
			Singleton<MainMenuController>.instance.CrossfadeMusicIdleTimeBetweenLocations + extraCrossfadeTime);

		// A job picked on an earlier visit is not kept.
		if (jobInfo.IsShowing())
		{
			jobInfo.Hide();
		}
		ClearSelectedJobMission();

		screenGo.SetActive(true);
		Singleton<MainMenuController>.instance.quickMenuController.Show(true);

		// Unlocks may have changed while away, so the shown offers redo their lock dimming.
		jobSelectionLocationController.missions.ForEach(x =>
		{
			if (x.gameObject.activeSelf)
			{
				x.UpdateJobLockedState();
			}
		});

		CheckForChecklistController();
		return screenGo;
	}

	public void Hide()
	{
		if (jobInfo.IsShowing())
		{
			jobInfo.Hide();
		}
		ClearSelectedJobMission();
		screenGo.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the map from quest progress: the bar once the first tutorial is done, the safehouse
	/// once the clues are sold (tutorial 2), the black market once the tutorials are done, the
	/// combat tutorial's job while it runs, the random jobs after it (locked kinds show dimmed),
	/// and each quest job while its quest runs.
	/// </summary>
	public void UpdateAvailableMissionsBasedOnQuests()
	{
		GameDataController gameDataController = Singleton<GameDataController>.instance;

		jobSelectionLocationController.HideAllLocations();
		jobSelectionLocationController.HideAllMissions();

		if (gameDataController.HasCompletedQuest(QuestConfigs.so.tutorial1Quest))
		{
			jobSelectionLocationController.ShowBarLocation();
		}

		if (gameDataController.HasCompletedQuest(QuestConfigs.so.tutorial2Quest))
		{
			jobSelectionLocationController.ShowSafehouseLocation();
		}

		if (gameDataController.HasCompletedTutorials())
		{
			jobSelectionLocationController.ShowBlackMarketLocation();
		}

		if (gameDataController.IsQuestInProgress(QuestConfigs.so.tutorial3Quest))
		{
			jobSelectionLocationController.tutorial3Mission.gameObject.SetActive(true);
			jobSelectionLocationController.ShowMissions(JobSelectionMissionType.Tutorial3);
		}

		if (gameDataController.HasCompletedQuest(QuestConfigs.so.tutorial3Quest))
		{
			ShowRandomJobs(JobSelectionMissionType.Scouting, MissionType.Scouting);
			ShowRandomJobs(JobSelectionMissionType.Infested, MissionType.Infestation);
			ShowRandomJobs(JobSelectionMissionType.Scouting2, MissionType.Scouting2);
			ShowRandomJobs(JobSelectionMissionType.Hunting, MissionType.Hunting);
		}

		if (gameDataController.IsQuestInProgress(QuestConfigs.so.clearHouseQuest6))
		{
			jobSelectionLocationController.clearHouseQuest6Mission.gameObject.SetActive(true);
			jobSelectionLocationController.ShowMissions(JobSelectionMissionType.ClearHouseQuest6);
		}

		if (gameDataController.IsQuestInProgress(QuestConfigs.so.findAllCluesQuest7))
		{
			jobSelectionLocationController.findAllSignsQuest7Mission.gameObject.SetActive(true);
			jobSelectionLocationController.ShowMissions(JobSelectionMissionType.FindAllCluesQuest7);
		}

		// A selected job that was just taken off the map loses its info panel.
		if (currentSelectedJobMission != null && !currentSelectedJobMission.gameObject.activeSelf)
		{
			if (jobInfo.IsShowing())
			{
				jobInfo.Hide();
			}
			ClearSelectedJobMission();
		}
	}

	/// <summary>
	/// An offer with no job yet gets a random one of its kind from QuestConfigs.so.missions, as
	/// the board does when it swaps offers, before it is shown.
	/// </summary>
	private void ShowRandomJobs(JobSelectionMissionType jobSelectionMissionType, MissionType missionType)
	{
		var missionConfigs = QuestConfigs.so.missions.Where(x => x.missionType == missionType).ToList();
		foreach (var mission in jobSelectionLocationController.missions.Where(x => x.jobSelectionMissionType == jobSelectionMissionType))
		{
			if (mission.missionConfig == null && missionConfigs.Count > 0)
			{
				mission.missionConfig = missionConfigs.RandomElement();
			}
		}
		jobSelectionLocationController.ShowMissions(jobSelectionMissionType);
	}

	/// <summary>
	/// Null while no job is picked.
	/// </summary>
	public JobSelectionMission GetCurrentSelectedJobMission()
	{
		return currentSelectedJobMission;
	}

	/// <summary>
	/// Selects the job and opens its info panel, which also sets whether the start button works
	/// for this kind of job.
	/// </summary>
	public void OnMissionClicked(JobSelectionMission jobSelectionMission, JobSelectionMissionType jobSelectionMissionType)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		if (currentSelectedJobMission != null)
		{
			currentSelectedJobMission.ShowSelectionOutline(false);
		}

		currentSelectedJobMission = jobSelectionMission;
		currentSelectedJobMission.ShowSelectionOutline(true);
		jobInfo.Show(jobSelectionMission.missionConfig, jobSelectionMission, jobSelectionMissionType);
	}

	/// <summary>
	/// Drives to the selected job as the intro drives to the first mission: loading screen, drive
	/// audio, then the mission loads after delayBetweenLocations. A locked job's start button is
	/// disabled and does nothing.
	/// </summary>
	private void OnMissionStartClicked()
	{
		if (currentSelectedJobMission == null || !missionStartButton.enabled || isStartingMission)
		{
			return;
		}

		isStartingMission = true;
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		MissionControllerConfig missionConfig = currentSelectedJobMission.missionConfig;
		missionConfig.SetJobSelectionMissionType(currentSelectedJobMission.jobSelectionMissionType);

		Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);
		if (driveBetweenLocationsAudio)
		{
			MyEventController.PlayAudioEvent(driveBetweenLocationsAudio);
		}

		this.ExecuteAfter(delayBetweenLocations, () =>
		{
			Hide();
			Singleton<MainMenuController>.instance.LoadMission(missionConfig);
		});
	}

	private void OnBarClicked()
	{
		DriveToLocation(() => Singleton<BarController>.instance.Show());
	}

	private void OnSafehouseClicked()
	{
		DriveToLocation(() => Singleton<SafeHouseController>.instance.Show());
	}

	private void OnBlackMarketClicked()
	{
		DriveToLocation(() => Singleton<BlackMarketController>.instance.Show());
	}

	/// <summary>
	/// The way back from each location, run the other way round.
	/// </summary>
	private void DriveToLocation(System.Action showLocation)
	{
		MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

		if (useDrivingEffectBetweenLocations)
		{
			Singleton<LoadingScreenController>.instance.FadeLoadingScreenIn(0.5f, true);
			if (driveBetweenLocationsAudio)
			{
				MyEventController.PlayAudioEvent(driveBetweenLocationsAudio);
			}

			this.ExecuteAfter(delayBetweenLocations, () =>
			{
				Hide();
				showLocation();
				Singleton<LoadingScreenController>.instance.FadeLoadingScreenOut(0.5f, true);
			});
		}
		else
		{
			Hide();
			showLocation();
		}
	}

	private void ClearSelectedJobMission()
	{
		if (currentSelectedJobMission != null)
		{
			currentSelectedJobMission.ShowSelectionOutline(false);
		}
		currentSelectedJobMission = null;
	}

	/// <summary>
	/// The second tutorial's checklist runs across the overworld, the bar and the safehouse. It is
	/// made once, 2 s after arriving (as the safehouse does), while one of its quests runs.
	/// </summary>
	private void CheckForChecklistController()
	{
		if (tutorial2checklistControllerPrefab == null)
		{
			return;
		}

		Singleton<LoadingScreenController>.instance.ExecuteAfter(2f, () =>
		{
			if (!Singleton<GameDataController>.instance.IsWithinGame() || Singleton<TutorialChecklistController>.HasInstance())
			{
				return;
			}

			if (
				Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2Quest) ||
				Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2aQuest) ||
				Singleton<GameDataController>.instance.IsQuestInProgress(QuestConfigs.so.tutorial2bQuest)
			) {
				Instantiate(tutorial2checklistControllerPrefab);
			}
		});
	}

	protected override void Awake()
	{
		base.Awake();

		missionStartButton.onClick.AddListener(OnMissionStartClicked);
		jobSelectionLocationController.barLocationGo.GetComponent<Button>().onClick.AddListener(OnBarClicked);
		jobSelectionLocationController.safehouseLocationGo.GetComponent<Button>().onClick.AddListener(OnSafehouseClicked);
		jobSelectionLocationController.blackMarketLocationGo.GetComponent<Button>().onClick.AddListener(OnBlackMarketClicked);
	}
}
