using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The skill table (key U): learn a skill with skill points at the safehouse, unlearn it for gold;
// who may learn what where, and what unlearning costs.
public class SkillTreeTests : PlayTest
{
	static SkillUpgradeTable Table { get { return Menu.skillUpgradeTable; } }

	// A new game, driven from the overworld to the safehouse (or left on the overworld), with the skill
	// table opened by its key.
	void OpenTable(bool atSafehouse = true)
	{
		StartGame();
		NewGame();
		if (atSafehouse)
		{
			DriveTo(x => x.safehouseLocationGo);
			Assert.Equal(MainMenuLocationType.Safehouse, Menu.currentMainMenuLocation);
		}
		Engine.PressKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Skills));
		Engine.Run(0.2f);
		Assert.True(Table.IsShowing());
	}

	// The skill's item, its tree's tab opened as the player would.
	static SkillUpgradeItem Item(SkillUpgradeStats skill)
	{
		var tree = Table.upgradeTrees.First(x => x.GetComponentsInChildren<SkillUpgradeItem>(true).Any(i => i.skillUpgradeStats == skill));
		var tab = tree.upgradeTreeTabType;
		Click(tab == UpgradeTreeTabType.Investigation ? Table.investigationTabButton : tab == UpgradeTreeTabType.Guns ? Table.gunsTabButton
			: tab == UpgradeTreeTabType.Survival ? Table.survivalTabButton : Table.trapsTabButton);
		return tree.GetComponentsInChildren<SkillUpgradeItem>().First(i => i.skillUpgradeStats == skill);
	}

	void Learn(SkillUpgradeStats skill)
	{
		Click(Item(skill));
		Assert.StartsWith("Learn Skill?", PopupText());
		Answer("Learn");
	}

	void Unlearn(SkillUpgradeStats skill)
	{
		var item = Item(skill);
		Assert.True(UIHost.Hover(PathOf(item.gameObject)));
		Click(item.GetComponentInChildren<SkillUpgradeItemUnlearnButton>());
	}

	static SkillUpgradeStats Deduction1 { get { return SkillUpgradeConfigs.so.ghostDeductionLevel1Skill; } }

	[Fact]
	public void ASkillIsLearntWithPointsAndUnlearntForGold()
	{
		OpenTable();
		int points = Player.skillPoints;
		int gold = Player.gold;

		Learn(Deduction1);
		Assert.True(Data.IsSkillUnlocked(Deduction1));
		Assert.Equal(points - Deduction1.pointsRequired, Player.skillPoints);

		int cost = RpgDataConfigs.so.GetRedistributeSkillPointsCost();
		Unlearn(Deduction1);
		Assert.Contains("for $" + cost, PopupText());
		Answer("Unlearn");

		Assert.False(Data.IsSkillUnlocked(Deduction1));
		Assert.Equal(points, Player.skillPoints);
		Assert.Equal(gold - cost, Player.gold);
	}

	// Learning asks for the safehouse, then the skill's level, then enough points.
	[Theory]
	[InlineData(false, "Deduction I", "Not Allowed: You can only learn/unlearn skills in your safehouse")]
	[InlineData(true, "Deduction II", "Not Allowed: Requires level 4 to learn this skill")]
	[InlineData(true, "Electrician", "Not Enough Skill Points")]
	public void ASkillThatCannotBeLearntSaysWhy(bool atSafehouse, string skillName, string why)
	{
		OpenTable(atSafehouse);
		if (skillName == "Electrician")
			Learn(Deduction1);
		var skill = SkillUpgradeConfigs.so.skillUpgrades.First(x => x.name == skillName);

		Click(Item(skill));

		Assert.StartsWith(why, PopupText());
		Assert.False(Data.IsSkillUnlocked(skill));
	}

	// Each unlearn costs the linear step more than the one before.
	[Fact]
	public void EachUnlearnCostsMoreThanTheOneBefore()
	{
		OpenTable();
		Data.AddGoldToPlayer(1000);
		Learn(Deduction1);
		Unlearn(Deduction1);
		Answer("Unlearn");
		Learn(Deduction1);
		int gold = Player.gold;

		Unlearn(Deduction1);
		Answer("Unlearn");

		var rpg = RpgDataConfigs.so;
		Assert.True(rpg.unlearnSkillHasLinearCost);
		Assert.Equal(gold - (rpg.unlearnSkillStartCost + rpg.unlearnSkillLinearAdditionCost), Player.gold);
	}

	// Unlearning is refused for the skills every class starts with, without the gold it costs, and
	// while a skill that needs it is learnt (then the button does nothing).
	[Theory]
	[InlineData("basic", "Not Allowed: You can't unlearn basic skills")]
	[InlineData("poor", "Not Enough Gold: You don't have enough gold to unlearn this skill")]
	[InlineData("linked", "")]
	public void ASkillThatCannotBeUnlearntStays(string why, string popup)
	{
		OpenTable();
		var skill = Deduction1;
		if (why == "basic")
			skill = SkillUpgradeConfigs.so.defaultStartingSkills.First(x => !Item(x).HasChildrenSkillsThatAreLeant());
		else
			Learn(skill);
		if (why == "poor")
			Data.AddGoldToPlayer(-Player.gold);
		if (why == "linked")
		{
			Data.AddExperienceToPlayer(RpgDataConfigs.so.GetExperienceNeededForLevel(SkillUpgradeConfigs.so.ghostDeductionLevel2Skill.levelRequired));
			Learn(SkillUpgradeConfigs.so.ghostDeductionLevel2Skill);
		}
		int gold = Player.gold;

		Unlearn(skill);

		Assert.Equal(popup, PopupText());
		Assert.True(Data.IsSkillUnlocked(skill));
		Assert.Equal(gold, Player.gold);
	}
}
