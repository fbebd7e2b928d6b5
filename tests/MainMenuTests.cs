/*
 * Starts the game and reads what UIHost.Show lists for the main menu: the version text and the
 * clickable NewGame, Settings and Exit buttons. With no save, Continue is listed as disabled and
 * its CanvasGroup alpha is 0.5. Sending the quit command must then set Engine.QuitRequested.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class MainMenuTests : PlayTest
{
	[Fact]
	public void StartShowsTheMainMenuAndQuitEndsTheRun()
	{
		StartGame();

		var shown = UIHost.Show();
		Assert.Contains("MainMenuCanvas/MainMenu/Version/Text: version " + GameSettingsConfig.so.versionNumber, shown);
		Assert.Contains("[click] MainMenuCanvas/MainMenu/Buttons/NewGame", shown);
		Assert.Contains("[click] MainMenuCanvas/MainMenu/Buttons/Settings", shown);
		Assert.Contains("[click] MainMenuCanvas/MainMenu/Buttons/Exit", shown);
		// No save yet: Continue is dimmed and can't be pressed.
		Assert.Contains("[click] MainMenuCanvas/MainMenu/Buttons/ContinueGame (disabled)", shown);
		var continueButton = GameObject.Find("MainMenuCanvas/MainMenu/Buttons/ContinueGame");
		Assert.Equal(0.5f, continueButton.GetComponent<CanvasGroup>().alpha);

		Program.Run("quit");
		Assert.True(Engine.QuitRequested);
	}
}
