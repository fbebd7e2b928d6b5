// GameSettings values for playing a mission (the StartOnce scene's GameSettings held them): the gadgets' ranges
// (EMF, thermal scanner, parabolic mic) and their static noise, the dodge's invulnerability window, the minions that
// may join a room others hold, and the job board's reward titles with their help texts; and the reward help popup each
// reward row of the job board opens.
using System.Collections.Generic;
using UnityEngine;

public static class PlaySettings
{
	// Title and help text per reward type.
	static readonly (MissionRewardType type, string title, string help)[] Rewards =
	{
		(MissionRewardType.FindClue, "Find a clue", "Paid for each clue you collect."),
		(MissionRewardType.Investigation, "Investigation", "Paid when you deduce the enemy in your journal."),
		(MissionRewardType.KillMinion, "Kill a minion", "Paid for each minion you kill."),
		(MissionRewardType.KillBoss, "Kill the boss", "Paid when you kill the summoned boss."),
		(MissionRewardType.FindAllClues, "All clues", "Paid when you collect every clue in the house."),
		(MissionRewardType.KillAllMinions, "All minions", "Paid when you kill every minion in the house."),
	};

	public static void Apply(GameSettings s)
	{
		// Distances in units: the needle rises from 8 units off a clue and tops out within 2; the buzzer follows
		// the cursor within the gadget's range.
		s.EmfPlayerOuterRange = new FloatRange(2f, 8f);
		s.EmfPlayerInnerRange = new FloatRange(1f, 5f);
		s.EmfCursorRange = new FloatRange(0.5f, 1f);
		s.EmfPitchRange = new FloatRange(0.8f, 1.6f);
		s.EmfStaticNoiseVariance = new FloatRange(0f, 0.05f);
		// The breath shows within 6 units of a thermal clue; the scanner's picture is clear near the screen's
		// centre (viewport distances, times the scanner's range) and snows toward its edge.
		s.ThermalScannerHintRange = new FloatRange(1.5f, 6f);
		s.ThermalScannerNoiseDistance = new FloatRange(0.1f, 0.25f);
		s.ThermalScannerViewportOffset = Vector2.zero;
		s.ThermalScannerWidthFactor = 1f;
		s.ParabolicMicHintRange = new FloatRange(1.5f, 8f);
		s.ParabolicMicPlayerRange = new FloatRange(1.5f, 8f);
		s.ParabolicMicCursorRange = new FloatRange(0.5f, 1f);
		s.ParabolicMicHintTimer = new FloatRange(3f, 6f);
		s.ParabolicStaticNoiseVariance = new FloatRange(0f, 0.05f);
		// Safe from hits from 0.05 s into a roll until 0.35 s.
		s.PlayerDodgeInvulnerabilityWindow = new FloatRange(0.05f, 0.35f);
		// A ghoul may join a room the spiderlings (spawned first) already hold.
		s.enemyMinionConstraints = new List<EnemyMinionTypeConstraints>
		{
			new EnemyMinionTypeConstraints { minionType = EnemyMinionType.Ghoul, canSpawnWith = new List<EnemyMinionType> { EnemyMinionType.Spiderling } },
		};
		s.JobTypeInfos = new List<JobSelectionMissionRewardTypeInfo>();
		foreach (var (type, title, help) in Rewards)
			s.JobTypeInfos.Add(new JobSelectionMissionRewardTypeInfo { missionRewardType = type, rewardName = title, description = help });
	}

	// A reward row's help popups, one per reward type, each with its text; hidden until the pointer rests on the row.
	public static void RewardHelp(JobSelectionMissionInfoRewardInfo c)
	{
		foreach (var (type, _, _) in Rewards)
		{
			var popup = Kit.Path(c.transform, "help/" + type);
			Kit.Text(popup.transform, "Text");
			popup.SetActive(false);
			c.rewardTypes.Add(new JobSelectionMissionInfoRewardInfoContainer { rewardType = type, helperGo = popup });
		}
	}
}
