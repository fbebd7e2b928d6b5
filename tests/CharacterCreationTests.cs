using System.IO;
using System.Linq;
using UnityStandIn;
using Xunit;

// New Game on the main menu, the character creation screen, and what CreateGame gives a new player.
public class CharacterCreationTests : PlayTest
{
	[Fact]
	public void CreateMakesTheSaveOfTheChosenCharacterAndOpensTheOverworld()
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/NewGame");
		var creation = Singleton<CharacterCreationController>.instance;
		Click(creation.nextClassButton);
		Click(creation.nextPortraitButton);
		Click(creation.nicknameInputField);
		UIHost.Type("Rookie");
		Click(creation.skipTutorialsButton);
		Click(creation.createButton);
		Engine.Run(2f);

		Assert.True(File.Exists(SavePath(0)));
		Assert.True(Data.IsWithinGame());
		var mercenary = CharacterCreationConfigs.so.classes[1];
		Assert.Equal("Rookie", Player.nickname);
		Assert.Equal(mercenary.className, Player.className);
		Assert.Equal(CharacterCreationConfigs.so.playerPortraits[1].name, Player.portraitSpriteString);
		Assert.Equal(RpgDataConfigs.so.startingGold, Player.gold);
		Assert.True(Singleton<JobSelectionController>.instance.IsShowing());
	}

	[Fact]
	public void ABlankNicknameIsRefusedAndNoSaveIsMade()
	{
		StartGame();
		Program.Run("click MainMenu/Buttons/NewGame");
		Click(Singleton<CharacterCreationController>.instance.createButton);

		Assert.StartsWith("No nickname", PopupText());
		Assert.False(File.Exists(SavePath(0)));
		Assert.False(Data.IsWithinGame());
	}

	// The level comes from the class's starting skill points, the experience is that level's threshold,
	// and every class gets the default skills, the default journal pages and its starting recipes.
	[Fact]
	public void ANewPlayerStartsAtTheLevelOfItsStartingSkills()
	{
		StartGame();
		NewGame();

		var investigator = CharacterCreationConfigs.so.classes[0];
		int points = investigator.startingSkills.Sum(x => x.pointsRequired);
		int level = 1 + points / RpgDataConfigs.so.skillPointsPerLevel;
		Assert.Equal(level, Player.level);
		Assert.Equal(RpgDataConfigs.so.GetExperienceNeededForLevel(level), Player.experience);
		Assert.Equal(RpgDataConfigs.so.startingSkillPoints, Player.skillPoints);
		foreach (var skill in SkillUpgradeConfigs.so.defaultStartingSkills.Concat(investigator.startingSkills))
			Assert.True(Data.IsSkillUnlocked(skill), skill.name);
		Assert.True(Data.HasFakeItem(FakeItemType.JournalSpiderlingEntry));
		Assert.True(Data.HasFakeItem(FakeItemType.JournalBansheePage));
		Assert.True(Data.HasFakeItem(FakeItemType.JournalKelpiePage));
		foreach (var recipe in investigator.startingCraftingRecipes)
			Assert.True(Data.gameData.craftingData.PlayerOwnsCraftingRecipe(recipe), recipe.name);
	}

	// Playing the tutorials takes the EMF out of the inventory (the first tutorial hands it over);
	// skipping them leaves it there, and leaves what the last one hands over: scouting jobs, without its pay.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheEmfStaysInTheInventoryOnlyWhenTheTutorialsAreSkipped(bool skipTutorials)
	{
		StartGame();
		NewGame("Tester", skipTutorials);

		var emf = Player.items.First(x => x.itemStats.itemType == ItemType.Emf);
		Assert.Equal(skipTutorials, emf.itemLocation == PlayerInventoryItemLocation.Inventory);
		Assert.Equal(skipTutorials, Data.HasFakeItem(FakeItemType.ScoutingJobsUnlock));
		Assert.Equal(RpgDataConfigs.so.startingGold, Player.gold);
	}
}
