/*
 * A config asset holding named quest references, plus quest and mission lists loaded from
 * Resources, with a startup check of those assets. Init sets the static so to the config asset
 * loaded from Resources, which need not be the instance it is called on. It loads every quest and
 * main mission asset and throws at the first inconsistency. Anything that reads so, quests or
 * missions must wait until Init has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
[CreateAssetMenu(menuName = "Quests/Quest Config")]
public class QuestConfigs : ScriptableObject
{
	public MissionControllerConfig tutorial1MissionConfig;

	public QuestStats tutorial1Quest;
	public QuestStats tutorial2Quest;
	public QuestStats tutorial2aQuest;
	public QuestStats tutorial2bQuest;
	public QuestStats tutorial3Quest;
	public QuestStats tutorial3bQuest;
	public QuestStats fetchQuest2;
	public QuestStats shadowPageQuest3;
	public QuestStats ghoulPartsQuest4;
	public QuestStats parabolicQuest5;
	public QuestStats clearHouseQuest6;
	public QuestStats findAllCluesQuest7;
	public QuestStats getGrimoireLeshiiQuest8;
	public QuestStats killBossForPartsQuest9;
	public QuestStats killBossForEctoplasmQuest10;

	public QuestStats chapter1CompleteQuest;

	public static QuestConfigs so { get; private set; }
	public List<QuestStats> quests { get; private set; }
	public List<MissionControllerConfig> missions { get; private set; }

	/// <summary>
	/// I don't want awake to be called before this is called
	/// </summary>
	public void Init()
	{
		so = Resources.Load <QuestConfigs>("Config/Shops/QuestConfig");
		quests = Resources.LoadAll<QuestStats> ("Config/Shops/Quests").ToList ();
		missions = Resources.LoadAll<MissionControllerConfig>("Config/Game/Missions/MainMissions").ToList();

		foreach (MissionControllerConfig mission in missions)
		{
			// Missions whose name contains "prototype" skip the check. Every other mission's asset
			// name must contain its missionType name, ignoring case, so renaming one without the
			// other throws.
			if (mission.name.Contains ("prototype", StringComparison.OrdinalIgnoreCase)) continue;

			if (!mission.name.Contains (mission.missionType.ToString (), StringComparison.OrdinalIgnoreCase))
			{
				throw new UnityException ("mission type has been changed for " + mission.name + ", check out the mission SO");
			}
		}

		foreach (QuestStats questStats in quests)
		{
			// Blank ids are rejected. The inner loop compares against the whole list, including
			// the quest itself, so one match is normal and a second means a duplicate id. The cost
			// grows with the square of the quest count.
			if (questStats.id == null || questStats.id.Length == 0) throw new UnityException ("Found Quest Stats SO with blank id: " + questStats.name);
			
			int questCount = 0;
			foreach (QuestStats questStatsToCheck in quests)
			{
				if (questStats.id == questStatsToCheck.id)
				{
					questCount += 1;

					if (questCount > 1)
					{
						throw new UnityException ("You have a duplicate Quest Stat SO id: " + questStats.name + " = " + questStatsToCheck.name);
					}
				}
			}
		}
	}
}
