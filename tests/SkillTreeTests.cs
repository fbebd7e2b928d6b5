using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// J5: the skill table (key U): learn a skill with skill points at the safehouse, unlearn it for gold;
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

	// The skill's item in the Investigation tree. Which skill sat where in the trees was the scene's
	// layout, which is not here; the item is made as the scene held it: an icon, a "Selected" child.
	static SkillUpgradeItem Item(SkillUpgradeStats skill)
	{
		var tree = Table.upgradeTrees.First(x => x.upgradeTreeTabType == UpgradeTreeTabType.Investigation);
		var item = tree.GetComponentsInChildren<SkillUpgradeItem>(true).FirstOrDefault(x => x.skillUpgradeStats == skill);
		if (item == null)
		{
			var go = new GameObject(skill.name, typeof(RectTransform));
			go.SetActive(false);
			go.transform.SetParent(tree.transform, false);
			new GameObject("Selected", typeof(RectTransform)).transform.SetParent(go.transform, false);
			item = go.AddComponent<SkillUpgradeItem>();
			item.skillUpgradeStats = skill;
			item.iconImage = go.AddComponent<Image>();
			item.requiredSkillUpgrades = new List<SkillUpgradeItem>();
			go.SetActive(true);
			Engine.Run(0.1f);
		}
		Click(Table.investigationTabButton);
		return item;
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
		Assert.True(UIHost.Hover(UIHost.PathOf(item.gameObject)));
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

	// Each unlearn costs the linear step more than the one before; the skills every class starts with
	// can't be unlearnt.
	[Fact]
	public void EachUnlearnCostsMoreAndBasicSkillsStay()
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
		var basic = SkillUpgradeConfigs.so.defaultStartingSkills[0];
		Unlearn(basic);
		Assert.Equal("Not Allowed: You can't unlearn basic skills", PopupText());
		Assert.True(Data.IsSkillUnlocked(basic));
	}
}
