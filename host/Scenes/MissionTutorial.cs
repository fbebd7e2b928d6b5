// Scene "Tutorial1" on top of the mission scene (MissionScene.Build calls this): what the first tutorial's scene held on top: the
// checklist window (TutorialChecklistController with its pages of tasks, the task row it clones), the trigger
// area at the bloody corpse in the bedroom (its collider switched on with its page), Banjo's two talks behind the van
// (TutorialDialogueTrigger areas switched on by their pages), and the objects the last page
// switches on when done (complete the tutorial quest, begin the next, free the van's retreat button).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MissionTutorial
{
	// Called by MissionScene.Build when the scene is Tutorial1.
	public static void Build()
	{
		var canvas = GameObject.FindGameObjectWithTag(Tags.Canvas).transform;

		// The end of the tutorial: switched on when the last page's task completes.
		var end = new GameObject("TutorialEnd");
		end.SetActive(false);
		end.AddComponent<TutorialCompleteQuestActivator>().questStats = QuestConfigs.so.tutorial1Quest;
		end.AddComponent<TutorialBeginQuestActivator>().questStats = QuestConfigs.so.tutorial2Quest;
		end.AddComponent<TutorialEnableButtonActivator>().button = canvas.FindByName("RetreatButton").GetComponent<Button>();

		// The tutorial's own clues, always at the same spots in the entrance, one each side of the way in: EMF
		// clues of blood and of pathology (a set one: a bite), each on a box.
		ClueBox("TutorialClueBox1", new Vector3(3.5f, 0f, 2.75f), ClueFamilyType.Blood);
		ClueBox("TutorialClueBox2", new Vector3(3.5f, 0f, 4.75f), ClueFamilyType.Pathology, "Config/Clues/Clues/Pathology/Clue_Pathology1");

		// The corpse area: completes "find the body" once that task is shown and the player stays in it.
		var corpse = new GameObject("BloodyCorpseTrigger");
		corpse.transform.position = new Vector3(12.25f, 0f, 1.75f);
		// The page that sends the player to the body switches the corpse area on.
		var corpsePageShown = AreaShownByPage(corpse, new Vector3(6f, 2f, 6f), "TutorialColliders1");
		corpse.AddComponent<TutorialCompleteChecklistItemTrigger>().triggerType = TutorialCompleteChecklistItemTriggerType.FoundCorpse;

		// Banjo waits behind the van: the page that sends the player to him switches on the first talk's area, the one
		// after the body the second's. Each talk shows the next page itself.
		var banjo = new GameObject("Banjo");
		banjo.transform.position = new Vector3(-4.5f, 0f, 0.5f);
		var talks = new TutorialDialogueTrigger[2];
		var talkShown = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var talk = Kit.Path(banjo.transform, "Talk" + (i + 1));
			talkShown[i] = AreaShownByPage(talk, new Vector3(3f, 2f, 2f), "TutorialTalk" + (i + 1));
			talks[i] = talk.AddComponent<TutorialDialogueTrigger>();
			talks[i].triggerType = i == 0 ? TutorialDialogueTriggerType.Tutorial1_Dialogue1 : TutorialDialogueTriggerType.Tutorial1_Dialogue2;
			talks[i].dialogue = talk.AddComponent<NodeCanvas.DialogueTrees.DialogueTreeController>();
		}
		Conversations.Tutorial1(talks[0].dialogue, talks[1].dialogue);

		var checklist = Checklist(Kit.Path(canvas, "TutorialChecklist"));
		checklist.tutorialId = 1;
		checklist.dialogueController = Object.FindObjectOfType<DialogueController>();
		checklist.tutorialChecklistContainers = new List<TutorialChecklistContainer>
		{
			Page("Get your bearings", 3f, null, null,
				(TutorialChecklistType.Tutorial1_MoveYourPlayer, "Move around [WASD]")),
			Talk("Meet Banjo", talkShown[0], TutorialChecklistType.Tutorial1_TalkToBanjo1, "Talk to Banjo behind the van"),
			Page("Investigate the house", 0f, null, null,
				(TutorialChecklistType.Tutorial1_GoIntoHouse, "Go into the house"),
				(TutorialChecklistType.Tutorial1_EquipEmfGadget, "Equip your EMF reader"),
				(TutorialChecklistType.Tutorial1_UseEmfGadget, "Find a clue with the EMF reader")),
			Page("Find the victim", 0f, corpsePageShown, null,
				(TutorialChecklistType.Tutorial1_FindBloodyCorpse, "Find the bloody corpse")),
			Talk("Report back", talkShown[1], TutorialChecklistType.Tutorial1_HeadBackToVan1, "Head back to Banjo at the van"),
			Page("Study the clues", 0f, null, end,
				(TutorialChecklistType.Tutorial1_ToggleJournal, "Open your journal [J]"),
				(TutorialChecklistType.Tutorial1_DragItemsToJournalSlots, "Drag a clue into a journal slot"),
				(TutorialChecklistType.Tutorial1_DecipherCorrectEnemy, "Decipher the enemy")),
		};
	}

	// A checklist on that object: its window (with its own canvas) holding a title and the task rows (a Toggle with
	// its Label), cloned from the hidden row; it shows its first page when it starts.
	public static TutorialChecklistController Checklist(GameObject go)
	{
		var window = Kit.Add<CanvasGroup>(go.transform, "Window");
		window.gameObject.AddComponent<Canvas>();
		window.gameObject.SetActive(false);
		var row = Kit.Path(window.transform, "Tasks/Task");
		Kit.Text(Kit.Add<Toggle>(row.transform, "Toggle").transform, "Label");
		row.SetActive(false);
		var checklist = go.AddComponent<TutorialChecklistController>();
		checklist.shouldShowFirstChecklistOnStart = true;
		checklist.canvasGroup = window;
		checklist.titleText = Kit.Text(window.transform, "Title");
		checklist.taskItemPrefab = row;
		return checklist;
	}

	static void ClueBox(string name, Vector3 position, ClueFamilyType family, string stats = null)
	{
		var clue = new GameObject(name);
		clue.layer = LayerMask.NameToLayer(Layers.Furniture);
		clue.transform.position = position;
		var box = clue.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.3f, 0f);
		box.size = new Vector3(0.6f, 0.6f, 0.6f);
		clue.AddComponent<MeshRenderer>();
		var forced = clue.AddComponent<ForceClue>();
		forced.investigationClueType = InvestigationClueType.Emf;
		forced.clueFamilyType = family;
		// The tutorial's set clue, so its journal deduction has a known answer.
		if (stats != null)
			forced.overrideClueStats = new List<ClueStats> { Resources.Load<ClueStats>(stats) };
	}

	// A trigger area on the object (size, standing on the ground), off until the returned object, a page's
	// activatedOnDisplay, switches it on.
	static GameObject AreaShownByPage(GameObject go, Vector3 size, string name)
	{
		var area = go.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.center = new Vector3(0f, 1f, 0f);
		area.size = size;
		area.enabled = false;
		var shown = new GameObject(name);
		shown.SetActive(false);
		shown.AddComponent<TutorialColliderActivator>().colliders = new List<TutorialColliderActivatorContainer>
		{
			new TutorialColliderActivatorContainer { collider = area, state = true },
		};
		return shown;
	}

	// A page done by starting a talk; the talk, not the page, moves the checklist on.
	static TutorialChecklistContainer Talk(string title, GameObject shown, TutorialChecklistType type, string text)
	{
		var page = Page(title, 0f, shown, null, (type, text));
		page.continuesToNextChecklist = false;
		return page;
	}

	// One page of the checklist; the last item switches on `done` when completed.
	public static TutorialChecklistContainer Page(string title, float delay, GameObject shown, GameObject done, params (TutorialChecklistType type, string text)[] items)
	{
		var page = new TutorialChecklistContainer { title = title, continuesToNextChecklist = true, delayBeforeDisplaying = delay,
			activatedOnDisplay = shown, tutorialChecklistItems = new List<TutorialChecklistItem>() };
		foreach (var (type, text) in items)
			page.tutorialChecklistItems.Add(new TutorialChecklistItem { tutorialChecklistType = type, description = text });
		page.tutorialChecklistItems[page.tutorialChecklistItems.Count - 1].activatedOnCompletion = done;
		return page;
	}
}
