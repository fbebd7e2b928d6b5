using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityStandIn;
using Xunit;

// An achievement a cutscene unlocks when it shows (CutsceneUnlockAchievementOnShow) is set in Steam
// under "achievement_NN" and stored on the next frame.
public class AchievementTests : PlayTest
{
	[Theory]
	[InlineData("KILLED_A_BIRD", "achievement_02")]
	[InlineData("SUMMONED_MOTHER_BIRD", "achievement_10")]
	public void AShownCutsceneUnlocksItsAchievement(string achievement, string steamName)
	{
		StartGame();
		// The cutscene prefab holds the component with its achievement set, as a scene file sets it.
		var go = new GameObject("Cutscene");
		go.SetActive(false);
		var unlock = go.AddComponent<CutsceneUnlockAchievementOnShow>();
		var field = typeof(CutsceneUnlockAchievementOnShow).GetField("achievementType", BindingFlags.Instance | BindingFlags.NonPublic);
		field.SetValue(unlock, System.Enum.Parse(field.FieldType, achievement));
		bool stored = false;
		Callback<UserAchievementStored_t>.Create(x => stored |= x.m_rgchAchievementName == steamName);

		go.SetActive(true);
		Engine.Run(0.2f);

		bool achieved;
		Assert.True(SteamUserStats.GetAchievement(steamName, out achieved));
		Assert.True(achieved);
		Assert.True(stored);
	}
}
