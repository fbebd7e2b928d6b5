using System.IO;
using Xunit;

// The shipped settings log analytics locally: a new game and a job started write their events to
// analytics_output_<version without dots>.dat in the data folder, headed by the player's nickname.
public class AnalyticsTests : PlayTest
{
	[Fact]
	public void ANewGameAndAJobAreLogged()
	{
		StartScoutingJob();

		var log = File.ReadAllText(Path.Combine(dataDir, "analytics_output_" + GameSettingsConfig.so.versionNumber.Replace(".", "") + ".dat"));
		Assert.StartsWith("Analytics for Tester", log);
		Assert.Contains("newGameSlot", log);
		Assert.Contains("loadMission", log);
		Assert.Contains("missionType: Scouting", log);
	}
}
