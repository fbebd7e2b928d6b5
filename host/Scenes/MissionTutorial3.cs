// Scene "Tutorial3" on top of the mission scene (MissionScene.Build calls this): what the combat tutorial's scene held
// on top: its two checklists, switched on by TutorialCombatChecklistActivator: the combat checklist the first time
// (draw, aim and fire, kill a spiderling, dodge, kick a door open, then clear the house), the house alone once the
// combat checklist was done.
using System.Collections.Generic;
using UnityEngine;

public static class MissionTutorial3
{
	public static void Build()
	{
		var canvas = GameObject.FindGameObjectWithTag(Tags.Canvas).transform;
		var clear = (TutorialChecklistType.Tutorial3_ClearLevel, "Clear the house");

		var combat = Checklist(canvas, "TutorialChecklistCombat",
			MissionTutorial.Page("Arm yourself", 3f, null, null, (TutorialChecklistType.Tutorial3_DrawGun, "")),
			MissionTutorial.Page("Shoot", 0f, null, null,
				(TutorialChecklistType.Tutorial3_PrecisionAim, "Hold the right mouse button to aim"),
				(TutorialChecklistType.Tutorial3_Fire, "Click to fire")),
			MissionTutorial.Page("Fight", 0f, null, null,
				(TutorialChecklistType.Tutorial3_KillASpiderling, "Kill a spiderling"),
				(TutorialChecklistType.Tutorial3_Dodge, "Dodge [Space]")),
			MissionTutorial.Page("Doors", 0f, null, null, (TutorialChecklistType.Tutorial3_KickDoorOpen, "Kick a door open")),
			MissionTutorial.Page("The house", 0f, null, null, clear));
		var house = Checklist(canvas, "TutorialChecklistHouse", MissionTutorial.Page("The house", 3f, null, null, clear));

		var activatorGo = new GameObject("TutorialCombatChecklist");
		activatorGo.SetActive(false);
		var activator = activatorGo.AddComponent<TutorialCombatChecklistActivator>();
		activator.tutorial3 = combat;
		activator.tutorial4 = house;
		activatorGo.SetActive(true);
	}

	// A checklist under the canvas, off until the activator turns it on.
	static TutorialChecklistController Checklist(Transform canvas, string name, params TutorialChecklistContainer[] pages)
	{
		var go = Kit.Path(canvas, name);
		go.SetActive(false);
		var checklist = MissionTutorial.Checklist(go);
		checklist.tutorialId = 3;
		checklist.tutorialChecklistContainers = new List<TutorialChecklistContainer>(pages);
		return checklist;
	}
}
