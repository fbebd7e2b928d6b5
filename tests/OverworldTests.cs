using System.Linq;
using UnityStandIn;
using Xunit;

// The overworld's job board: the offers quest progress puts on the map, a job's info panel, and
// Start driving to the job's mission; a kind of job stays locked until its unlock is bought.
public class OverworldTests : PlayTest
{
	static JobSelectionController Board { get { return Singleton<JobSelectionController>.instance; } }

	static JobSelectionMission Offer(JobSelectionMissionType type)
	{
		var offer = Board.jobSelectionLocationController.missions.FirstOrDefault(x => x.gameObject.activeInHierarchy && x.jobSelectionMissionType == type);
		Assert.True(offer != null, "no " + type + " job on the map");
		return offer;
	}

	static void BuyUnlock(FakeItemType unlock)
	{
		Data.BoughtItem(BlackMarketStoreItemConfigs.so.fakeItems.First(x => ((FakeItemStats)x.itemStats).fakeItemType == unlock));
	}

	[Fact]
	public void StartingAPickedJobLoadsItsMission()
	{
		StartGame();
		NewGame();
		BuyUnlock(FakeItemType.ScoutingJobsUnlock);
		var job = Offer(JobSelectionMissionType.Scouting);

		Click(job);
		Assert.Equal(job.missionConfig.title, Board.jobInfo.titleText.text);
		Assert.Same(job, Board.GetCurrentSelectedJobMission());
		Click(Board.missionStartButton);
		Engine.Run(Board.delayBetweenLocations + 1f);

		Assert.Same(job.missionConfig, GameController.Config);
		Assert.Equal(job.missionConfig.sceneToLoad, GameController.LoadedSceneName);
		Assert.True(MainMenuController.IsInMission());
		Assert.False(Board.IsShowing());
	}

	// Each kind of job waits for its own unlock (skipping the tutorials hands over scouting's); until then its offer
	// is dimmed and Start does nothing.
	[Theory]
	[InlineData(JobSelectionMissionType.Infested)]
	[InlineData(JobSelectionMissionType.Hunting)]
	public void ALockedKindOfJobCannotBeStarted(JobSelectionMissionType type)
	{
		StartGame();
		NewGame();
		var job = Offer(type);

		Click(job);
		Click(Board.missionStartButton);
		Engine.Run(Board.delayBetweenLocations + 1f);

		Assert.False(Board.missionStartButton.enabled);
		Assert.Equal(0.55f, job.GetComponent<UnityEngine.CanvasGroup>().alpha);
		Assert.Null(GameController.Config);
		Assert.True(Board.IsShowing());
	}

	// Each location is driven to from the map and its Back drives home again.
	[Theory]
	[InlineData(MainMenuLocationType.Bar)]
	[InlineData(MainMenuLocationType.Safehouse)]
	[InlineData(MainMenuLocationType.BlackMarket)]
	public void ALocationsBackDrivesBackToTheMap(MainMenuLocationType location)
	{
		StartGame();
		NewGame();
		UnityEngine.UI.Button back;
		if (location == MainMenuLocationType.Bar)
		{
			DriveTo(x => x.barLocationGo);
			back = Singleton<BarController>.instance.backButton;
		}
		else if (location == MainMenuLocationType.Safehouse)
		{
			DriveTo(x => x.safehouseLocationGo);
			back = Singleton<SafeHouseController>.instance.backButton;
		}
		else
		{
			DriveTo(x => x.blackMarketLocationGo);
			back = Singleton<BlackMarketController>.instance.backButton;
		}
		Assert.Equal(location, Menu.currentMainMenuLocation);
		Assert.False(Board.IsShowing());

		Click(back);
		Engine.Run(Board.delayBetweenLocations + 1f);

		Assert.True(Board.IsShowing());
		Assert.Equal(MainMenuLocationType.JobSelection, Menu.currentMainMenuLocation);
		Assert.False(back.gameObject.activeInHierarchy);
	}
}
