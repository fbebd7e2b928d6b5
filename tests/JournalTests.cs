using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// In a hunting job with the three deduction skills, signs go into the journal's summoning and identity slots, then
// into each weakness tier's slot, and one of the slot's words is picked: the tier analyses and shows the weakness's symbol
// in place of its question mark, its selector and its minion row; then the level-3 tier the same way. The right
// word deciphers a tier correctly, another word not. A hunting job has four signs; the dev panel's EMF spawn adds a fifth.
public class JournalTests : PlayTest
{
	static JournalTreeController Journal { get { return Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController; } }

	// The first sign left in the journal's list dropped into the slot; with a word picked (its own or another), analysed.
	static void Decipher(string slot, bool? right = null)
	{
		var sign = Journal.GetJournalItems().First(x => x != null && x.clueMono.ClueStats.ClueType == ClueType.Clue);
		var clue = sign.clueMono.ClueStats;
		Program.Run("drag " + PathOf(sign.gameObject) + " " + PathOf(Journal.gameObject) + "/" + slot);
		if (right != null)
			Click(Journal.transform.Find(slot + "/Options/Words").GetComponentsInChildren<JournalClueSelector>().First(x => (x.ClueStats == clue) == right));
		Engine.Run(Singleton<GameSettings>.instance.JournalClueAnalysisDuration + 0.5f);
	}

	static bool Shows(string part)
	{
		return Journal.transform.Find(part).gameObject.activeInHierarchy;
	}

	[Fact]
	public void TheWeaknessTiersAreDecipheredFromTheirSlotsOneAfterTheOther()
	{
		Random.InitState(1);
		StartJob(JobSelectionMissionType.Hunting, FakeItemType.HuntingJobsUnlock, null, () => new[] { SkillUpgradeConfigs.so.ghostDeductionLevel1Skill,
			SkillUpgradeConfigs.so.ghostDeductionLevel2Skill, SkillUpgradeConfigs.so.ghostDeductionLevel3Skill }.ToList().ForEach(Data.UnlockSkill));
		DevPanel();
		UIHost.PressGuiButton("Spawn EMF Clue (left-click to spawn on nearest furniture, right-click to cancel)");
		Engine.Run(0.2f);
		Program.Run("key Mouse0");
		for (int i = 0; i < 5; i++)
		{
			Program.Run("key P");
			Engine.Run(3f);
		}
		Program.Run("key J");
		Decipher("SummonSlots/Slot1");
		Decipher("SummonSlots/Slot2");
		Decipher("IdentitySlots/Slot1", true);
		Assert.True(Shows("WeaknessLevel2/question_mark"));
		Assert.False(Shows("WeaknessLevel2/Selector"));

		Decipher("WeaknessLevel2/Slot1", true);
		Assert.True(Journal.HasDecipheredLevelCorrectly(2));
		Assert.True(Shows("WeaknessLevel2/Symbol") && Shows("WeaknessLevel2/Selector") && Shows("MinionDeductions/weakness1SlotGo"));
		Assert.False(Shows("WeaknessLevel2/question_mark") || Shows("WeaknessLevel2/Analysing"));
		Assert.False(Shows("WeaknessLevel3/Selector"));

		Decipher("WeaknessLevel3/Slot1", false);
		Assert.True(Journal.HasDecipheredLevel(3));
		Assert.False(Journal.HasDecipheredLevelCorrectly(3));
		Assert.True(Shows("WeaknessLevel3/Symbol") && Shows("WeaknessLevel3/Selector") && Shows("MinionDeductions/weakness2SlotGo"));
		Assert.False(Shows("WeaknessLevel3/question_mark"));
	}
}
