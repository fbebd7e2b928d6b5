using System.Linq;
using UnityStandIn;
using Xunit;

// J12: tutorial prompts' progress (how often each prompt was shown), kept in tutorialData.dat across runs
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
}
