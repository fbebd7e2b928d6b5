using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Tutorial prompts' progress (how often each prompt was shown), kept in tutorialData.dat across runs
// and started over when the player turns tutorials off in the settings.
public class TutorialPromptTests : PlayTest
{
	static TutorialPromptController Prompts { get { return Singleton<TutorialPromptController>.instance; } }

	[Fact]
	public void ShownPromptsAreRememberedUntilTutorialsAreTurnedOff()
	{
		StartGame();
		// What closing a prompt records (TutorialDisplayer.HideTutorial); the prompts themselves were
		// the scene's, which is not here.
		var prompt = new TutorialDisplayer { displayOrder = 3 };
		Prompts.SetTutorialComplete(prompt);
		Prompts.SetTutorialComplete(prompt);

		Restart();
		var status = Prompts.tutorialData.tutorialStatuses.Single();
		Assert.Equal(3, status.displayOrder);
		Assert.Equal(2, status.shownCount);

		Program.Run("click MainMenu/Buttons/Settings");
		Click(Menu.popupController.settingsController.tutorialsToggle);
		Assert.False(Singleton<LocalSettings>.instance.localSettingsData.tutorialsOn);
		Assert.Empty(Prompts.tutorialData.tutorialStatuses);
		Restart();
		Assert.Empty(Prompts.tutorialData.tutorialStatuses);
	}

	// The first dry fire with ammo to spare shows the reload prompt with the player's key; Okay hides it, and
	// once seen it does not show in a later run.
	[Fact]
	public void TheReloadPromptShowsOnceAndOkayHidesIt()
	{
		StartScoutingJob();
		var reload = Prompts.tutorials.Single(x => x.tutorialCondition.conditionType == TutorialConditionType.ReloadGun);
		DryFire();
		Assert.True(reload.objectToEnable.activeInHierarchy);
		Assert.Equal("Out of ammo. Reload with [R].", reload.messageText.text);
		Click(reload.okayButton);
		Assert.False(Prompts.canvasGo.activeSelf);

		Restart();
		Program.Run("click MainMenu/Buttons/ContinueGame");
		Engine.Run(3f);
		var board = Singleton<JobSelectionController>.instance;
		Click(board.jobSelectionLocationController.missions.First(x => x.gameObject.activeInHierarchy && x.jobSelectionMissionType == JobSelectionMissionType.Scouting));
		Click(board.missionStartButton);
		Engine.Run(15f);
		DryFire();
		Assert.False(Prompts.canvasGo.activeSelf);
	}

	// The sidearm drawn and fired until its clip is empty, then once more.
	static void DryFire()
	{
		Program.Run("key Alpha2");
		Engine.Run(1f);
		for (int shot = 0; shot < 30 && !Prompts.canvasGo.activeSelf; shot++)
		{
			Engine.PressKey(KeyCode.Mouse0);
			Engine.Run(0.5f);
		}
		var gun = Singleton<PlayerController>.instance.GetEquippedGun();
		Assert.True(gun.GetGunItemRuntimeStats(gun.inventoryItem).IsClipEmpty());
	}
}
