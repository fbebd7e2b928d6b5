// The second tutorial's checklist prefab (JobSelectionController.tutorial2checklistControllerPrefab), made on the
// overworld while a tutorial 2 quest runs: the checklist window with its own canvas, its pages of tasks across the
// bar, the safehouse and the overworld, and the objects its pages switch on (the dealer's hotspot, the quest
// after the safehouse visit, the combat job on the board).
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

public static class OverworldTutorial
{
	public static void Build(JobSelectionController c)
	{
		// The bar stands on the map from the start: the first tutorial returns to the map without redoing it from the quests.
		c.jobSelectionLocationController.barLocationGo.SetActive(true);
		c.tutorial2checklistControllerPrefab = Engine.CreatePrefab("Tutorial2Checklist", root =>
		{
			root.AddComponent<RectTransform>();
			// Redback can be talked to once Banjo sent the player to him.
			var dealer = Switched(root, "DealerHotspotOn");
			var hotspot = dealer.AddComponent<TutorialEnableBarHotspotActivator>();
			hotspot.barHotspotType = BarHotspotType.ShadyBlueprintGuy;
			hotspot.state = true;
			// After the look around the safehouse: back to Banjo.
			var settled = Switched(root, "SafehouseSettled");
			settled.AddComponent<TutorialCompleteQuestActivator>().questStats = QuestConfigs.so.tutorial2aQuest;
			settled.AddComponent<TutorialBeginQuestActivator>().questStats = QuestConfigs.so.tutorial2bQuest;
			// Banjo's next job goes on the board.
			var job = Switched(root, "CombatJobShown");
			var shown = job.AddComponent<TutorialJobSelectionMissionActivator>();
			shown.showMissionTypes = true;
			shown.missionType = JobSelectionMissionType.Tutorial3;

			var checklist = MissionTutorial.Checklist(root);
			// As the code reads it: with tutorial 2b running the checklist starts at its sixth page.
			checklist.tutorialId = 1;
			checklist.tutorialChecklistContainers = new List<TutorialChecklistContainer>
			{
				MissionTutorial.Page("Meet Banjo", 0f, null, null,
					(TutorialChecklistType.Tutorial2_GoToBarAndTalkToBanjo, "Go to the bar and talk to Banjo")),
				MissionTutorial.Page("Find the dealer", 0f, dealer, null,
					(TutorialChecklistType.Tutorial2_FindAndTalkToShadyDealer, "Find Redback and talk to him")),
				MissionTutorial.Page("Sell your signs", 0f, null, null,
					(TutorialChecklistType.Tutorial2_SellCluesForMoney, "Sell all your signs to Redback")),
				MissionTutorial.Page("Go home", 0f, null, null,
					(TutorialChecklistType.Tutorial2_GoBackToYourSafehouse, "Go to your safehouse")),
				MissionTutorial.Page("Settle in", 0f, null, settled,
					(TutorialChecklistType.Tutorial2_OpenJournalViaHotkey, "Open your journal [J]"),
					(TutorialChecklistType.Tutorial2_OpenSkillsViaHotkey, "Open your skills [U]"),
					(TutorialChecklistType.Tutorial2_OpenTheCraftingTable, "Open the crafting table")),
				MissionTutorial.Page("Back to Banjo", 0f, null, job,
					(TutorialChecklistType.Tutorial2_GoToBarAndTalkToHunter, "Go to the bar and talk to Banjo")),
			};
		});
	}

	// An object a page switches on, off until then.
	static GameObject Switched(GameObject root, string name)
	{
		var go = Kit.Path(root.transform, name);
		go.SetActive(false);
		return go;
	}
}
