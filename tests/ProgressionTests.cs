using Xunit;

// Experience, levels, skill points and gold, as a mission's end (or the cheat panel) adds them
// through GameDataController; the skill table's header follows the level.
public class ProgressionTests : PlayTest
{
	static int Threshold(int level)
	{
		return RpgDataConfigs.so.GetExperienceNeededForLevel(level);
	}

	[Fact]
	public void ExperienceToTheNextThresholdLevelsUpAndGoldIsAdded()
	{
		StartGame();
		NewGame();
		int level = Player.level;
		int points = Player.skillPoints;
		int gold = Player.gold;

		Data.AddExperienceToPlayer(Threshold(level + 1) - Player.experience);
		Data.AddGoldToPlayer(250);

		Assert.Equal(level + 1, Player.level);
		Assert.Equal(points + RpgDataConfigs.so.skillPointsPerLevel, Player.skillPoints);
		Assert.Equal("Level " + (level + 1) + " " + Player.className, Menu.skillUpgradeTable.levelText.text);
		Assert.Equal(gold + 250, Player.gold);
		Assert.Equal(250, Player.totalGoldEarnt);
	}

	// One short of a threshold is no level; a gain across several thresholds raises each level in turn.
	[Theory]
	[InlineData(1, -1, 0)]
	[InlineData(3, 0, 3)]
	public void ALevelIsGainedForEachThresholdReached(int levelsAhead, int offset, int levelsGained)
	{
		StartGame();
		NewGame();
		int level = Player.level;
		int points = Player.skillPoints;

		Data.AddExperienceToPlayer(Threshold(level + levelsAhead) - Player.experience + offset);

		Assert.Equal(level + levelsGained, Player.level);
		Assert.Equal(points + levelsGained * RpgDataConfigs.so.skillPointsPerLevel, Player.skillPoints);
	}

	// At the top level the experience stops at its threshold and later gains are ignored.
	[Fact]
	public void ExperienceStopsAtTheMaximumLevel()
	{
		StartGame();
		NewGame();
		int max = RpgDataConfigs.so.maxPlayerLevel;

		Data.AddExperienceToPlayer(Threshold(max) * 2);
		int earnt = Player.totalExperienceEarnt;
		Data.AddExperienceToPlayer(10);

		Assert.Equal(max, Player.level);
		Assert.Equal(Threshold(max), Player.experience);
		Assert.Equal(earnt, Player.totalExperienceEarnt);
		Assert.Equal("MAX LEVEL", Menu.skillUpgradeTable.experienceText.text);
	}

	[Fact]
	public void GoldNeverDropsBelowZeroAndLossesAreNotEarnings()
	{
		StartGame();
		NewGame();

		Data.AddGoldToPlayer(-(Player.gold + 100));

		Assert.Equal(0, Player.gold);
		Assert.Equal(0, Player.totalGoldEarnt);
	}
}
