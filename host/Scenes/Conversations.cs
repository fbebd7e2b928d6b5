// The conversations the scenes held (their dialogue-tree assets are not here), one per DialogueTreeController field of
// BarController, BlackMarketController and QuestController: who speaks, short plain lines, and the game's own dialogue
// and quest tasks in the order the code implies. Each quest is offered by the NPC its text names, once the quest before
// it in that NPC's list is complete (the first once the tutorials are; Redback's house job after the parabolic mic, as
// the safehouse's phone call has it). The tutorial quests after Tutorial1 run through Banjo and Redback.
using System;
using System.Linq;
using NodeCanvas.DialogueTrees;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using UnityEngine;
using Node = NodeCanvas.DialogueTrees.DialogueTree.Node;

public static class Conversations
{
	public static void Bar(BarController c)
	{
		var q = QuestConfigs.so;
		var banjo = Actor(c, NPCPeople.Banjo);
		var redback = Actor(c, NPCPeople.Redback);
		var zoe = Actor(c, NPCPeople.Zoe);
		var kenny = Actor(c, NPCPeople.Kenny);
		var bouncer = Actor(c, NPCPeople.Bouncer);
		var bartender = Actor(c, NPCPeople.Bartender);
		var helix = Actor(c, NPCPeople.Helix);
		var safehouseOpen = new QuestHasCompletedQuest { questStats = q.tutorial2Quest };

		// Banjo walks the player through the tutorial quests (each step falls through to the next one it opens), then plays cards.
		Build(c.hunterDialogue, If(new DialogueIsQuestComplete { questStats = q.tutorial3bQuest }, Cards(banjo, "Fancy a hand of cards?"), N(
			If(InProgress(q.tutorial2Quest), N(
				Say(banjo, "Redback, at the back, buys signs. Sell him everything you found."),
				SetFlag(DialogueDataBoolsEnum.didBanjoIntroduceRedback),
				Do(new DialogueSetNpcCurrentlyInBar { npcHotspotType = BarHotspotType.ShadyBlueprintGuy, state = true }))),
			If(InProgress(q.tutorial2aQuest), N(
				Say(banjo, "Settled into your safehouse? Good."),
				Tutorial(q.tutorial2aQuest))),
			If(InProgress(q.tutorial2bQuest), N(
				Say(banjo, "Next job: something is breeding in a basement on Elm Street. [questreward]", q.tutorial3Quest),
				Tutorial(q.tutorial2bQuest),
				Say(banjo, "It's on your map.")), N(
			If(InProgress(q.tutorial3Quest), N(
				If(new DialogueCanCompleteQuest { questStats = q.tutorial3Quest }, N(
					Say(banjo, "You made it out of Elm Street. Barely."),
					Tutorial(q.tutorial3Quest),
					Do(new DialogueBeginQuest { questStats = q.tutorial3bQuest })),
				N(Say(banjo, "Elm Street is waiting. [questobjective]", q.tutorial3Quest))))))),
			If(InProgress(q.tutorial3bQuest), N(
				Say(banjo, "That dark room eats rookies. Nobody walks out of it the first time. You did fine. [questreward]", q.tutorial3bQuest),
				SetFlag(DialogueDataBoolsEnum.hasBanjoExplainedShadowRoomDeath),
				Tutorial(q.tutorial3bQuest),
				Do(new DialogueGiveItemRewardFromQuest { questStats = q.tutorial3bQuest }),
				Say(banjo, "Scouting jobs are yours now. Go earn."))))));

		// Redback: the tutorial's sale of signs, his quests, his blueprint shop; from the safehouse, his phone call. The
		// shadow page's $200 is his own price (no store lists the page).
		var page = Resources.Load<FakeItemStats>("Config/Items/FakeItems/Fake_JournalShadowPage");
		var trust = Resources.Load<FakeItemStats>("Config/Items/FakeItems/Fake_ShadyMerchantStoreUnlock1");
		var isPhoneCall = new BBParameter<bool> { name = "isPhoneCall" };
		Build(c.shadyBlueprintGuyDialogue, If(new CheckBoolean { valueA = isPhoneCall }, N(
				Do(new SetBoolean { boolVariable = isPhoneCall, setTo = SetBoolean.BoolSetModes.False })).Concat(RedbackCall(redback)).ToArray(),
			N(If(InProgress(q.tutorial2Quest),
				N(If(Flag(DialogueDataBoolsEnum.hasSoldCluesToRedback), N(
					Say(redback, "Pleasure doing business. Go get some sleep: you have a safehouse now."),
					Tutorial(q.tutorial2Quest)),
				N(Say(redback, "Banjo sent you? I pay for signs. Let's see them."),
					Do(new DialogueShowBlueprintShop())))),
				Quests(redback, N(Say(redback, "Blueprints for sale, and I pay for signs."),
						Choose(("Show me what you've got", null, N(Do(new DialogueShowBlueprintShop()))), ("Not now", null, N()))),
					(q.shadowPageQuest3, q.tutorial3bQuest, false, "I've got a journal page on shadows. It's yours for $200.", N(Say(redback, "Read it twice.")),
						pay => N(Say(redback, "The page is $200. [questobjective]", q.shadowPageQuest3), Choose(
							("Buy the page ($200)", null, N(If(new DialogueHasGold { amount = 200 },
								N(Do(new DialogueAddGold { gold = -200 }), Do(new DialogueGiveFakeItem { fakeItemStats = page })).Concat(pay).ToArray(),
								N(Say(redback, "No cash, no page."))))),
							("Not now", null, N())))),
					(q.clearHouseQuest6, q.parabolicQuest5, false, "Clear a house of critters for me and I'll make it worth your while.",
						N(Say(redback, "Clean work. My better blueprints are yours now."), Do(new DialogueGiveFakeItem { fakeItemStats = trust })), null))))));

		Build(c.questGiverDialogue,
			If(Not(Flag(DialogueDataBoolsEnum.hasZoeSaidIntroDialogue)), N(Say(zoe, "I'm Zoe. I study what you hunt."),
				SetFlag(DialogueDataBoolsEnum.hasZoeSaidIntroDialogue))),
			Quests(zoe, N(Say(zoe, "Bring me anything strange you find out there.")),
				(q.fetchQuest2, q.tutorial3bQuest, true, "Scouts keep finding a strange idol. Bring me one.", N(Say(zoe, "Fascinating. Thank you.")), null),
				(q.parabolicQuest5, q.fetchQuest2, false, "Some signs can only be heard. Get yourself a parabolic mic.", N(Say(zoe, "Now you can listen.")), null),
				(q.findAllCluesQuest7, q.parabolicQuest5, false, "Next time, find every sign in the house. Every one.", N(Say(zoe, "Thorough. I like that.")), null),
				(q.killBossForPartsQuest9, q.findAllCluesQuest7, false, "I need proof the big ones die. Kill one.", N(Say(zoe, "So they do die.")), null),
				(q.killBossForEctoplasmQuest10, q.killBossForPartsQuest9, false, "One more. I need its ectoplasm.", N(Say(zoe, "That's what I needed.")), null))[0]);

		Build(c.gamblingHunterDialogue, N(
			If(Not(Flag(DialogueDataBoolsEnum.hasKennySaidIntroDialogue)), N(Say(kenny, "Kenny. I play cards, and I play them well."),
				SetFlag(DialogueDataBoolsEnum.hasKennySaidIntroDialogue)))).Concat(Cards(kenny, "Cards are hot tonight. Care to lose some cash?")).ToArray());

		// The 10 and 20 are the bounds the steal task's comment gives.
		Build(c.bouncerDialogue, Say(bouncer, "Keep it civil in here."), Choose(("Sorry.", null, N()),
			("Make me.", safehouseOpen, N(Say(bouncer, "Wrong answer."),
				Do(new DialogueFadeOutBarChatterAudio()),
				Do(new DialogueStealCashFromPlayer { minAmountToSteal = 10, maxAmountToSteal = 20 }),
				Do(new DialogueStealRandomItemFromPlayer()),
				Do(new DialogueGoToSafehouse { playWakeUpSequence = true })))));

		Build(c.bartenderDialogue, Say(bartender, "What'll it be?"), Choose(
			("Call it a night", safehouseOpen, N(Do(new DialogueFadeOutBarChatterAudio()), Do(new DialoguePlayDrivingToLocationAudio()),
				Do(new DialogueGoToSafehouse()))),
			("Nothing", null, N())));

		// Helix comes forward on his own once the last quest is done (BarController.CheckForAutomatedDialogue).
		Build(c.helixDialogue, Say(helix, "You did what we needed. That's the end of chapter one."),
			SetFlag(DialogueDataBoolsEnum.hasHelixExplainedEndOfEA),
			Do(new DialogueBeginQuest { questStats = q.chapter1CompleteQuest }),
			Do(new DialogueCompleteQuest { questStats = q.chapter1CompleteQuest }),
			Do(new DialogueCrossFadeMusic { fadeToMenuMusic = true }),
			Do(new DialogueShowCutscene { cutsceneType = CutsceneType.EndGame }),
			Do(new DialogueShowFinishedEAMessage()));
	}

	// The shopkeeper: his quests, then the store unlock he sells, for its price in the store's stock.
	public static void Shopkeeper(BlackMarketController c)
	{
		var q = QuestConfigs.so;
		var noah = Actor(c, NPCPeople.Noah);
		var unlock = BlackMarketStoreItemConfigs.so.fakeItems.First(x => ((FakeItemStats)x.itemStats).fakeItemType == FakeItemType.BlackmarketStoreUnlock1);
		var price = string.Format("${0}", unlock.cost);
		Build(c.shopKeeperDialogue,
			If(Not(Flag(DialogueDataBoolsEnum.hasNoahSaidIntroDialogue)), N(Say(noah, "Noah. I run this place. Cash only, no questions."),
				SetFlag(DialogueDataBoolsEnum.hasNoahSaidIntroDialogue))),
			Quests(noah, N(),
				(q.ghoulPartsQuest4, q.tutorial3bQuest, true, "I need ghoul fangs for my research. Two of them.", N(Say(noah, "Perfect specimens.")), null),
				(q.getGrimoireLeshiiQuest8, q.ghoulPartsQuest4, false, "There's a grimoire on the leshii out there. Find it.", N(Say(noah, "I'll read it tonight.")), null))[0],
			If(new DialogueHasFakeItem { fakeItem = FakeItemType.BlackmarketStoreUnlock1 }, N(Say(noah, "Take a look around.")), N(
				Say(noah, "I can get you the " + unlock.itemStats.myName + " for " + price + "."),
				Choose(("Buy it (" + price + ")", null, N(If(new DialogueHasGold { amount = unlock.cost },
						N(If(new DialogueBuyStoreUnlock { itemStats = unlock.itemStats, cost = unlock.cost }, N(Say(noah, "Done. Special ammo is on the shelves.")))),
						N(Say(noah, "That's " + price + ". Come back when you have it."))))),
					("Not now", null, N())))));
	}

	// The calls QuestController.TalkToNPC places.
	public static void Phone(QuestController c)
	{
		Build(c.redbackDialogueTree, RedbackCall(Actor(c, NPCPeople.Redback)));
		var banjo = Actor(c, NPCPeople.Banjo);
		Build(c.banjoDialogueTree, Call(Say(banjo, "Banjo here. Come see me at the bar.")));
	}

	// Banjo at the van in the first mission: the talk before the house (Tutorial1_Dialogue1) and the one after the
	// body (Tutorial1_Dialogue2). The trigger took the player's control and menus; each talk hands them back and
	// shows the checklist's next page.
	public static void Tutorial1(DialogueTreeController first, DialogueTreeController second)
	{
		var banjo = Actor(first, NPCPeople.Banjo);
		Build(first, N(Say(banjo, "Someone called in screams from this house. Nobody's answered the door since."),
			Say(banjo, "Take the EMF reader in and see what's been here.")).Concat(BackToPlay()).ToArray());
		Build(second, N(Say(banjo, "That's a body, all right. Whatever did it left signs."),
			Say(banjo, "Let's work out what it was from your journal.")).Concat(BackToPlay()).ToArray());
	}

	static Node[] BackToPlay()
	{
		return N(Do(new DialogueInGameCanControlPlayer { state = true }), Do(new DialogueInGameCanToggleMenus { state = true }),
			Do(new DialogueInGameIsShowingUiWindow { state = false }), Do(new DialogueInGameAdvanceAndShowNextChecklist()));
	}

	// Redback's call about the house he wants cleared (SafeHouseController.CheckForAutomatedDialogue rings it).
	static Node[] RedbackCall(IDialogueActor redback)
	{
		var q = QuestConfigs.so;
		return Call(Say(redback, "Redback. I've got new tech coming, but first clear a house of critters for me. [questreward]", q.clearHouseQuest6),
			Choose(("I'm in", null, N(Do(new DialogueBeginQuest { questStats = q.clearHouseQuest6 }),
					Do(new DialogueSetNpcCurrentlyInBar { npcHotspotType = BarHotspotType.ShadyBlueprintGuy, state = true }))),
				("Piss off, Redback", null, N(SetFlag(DialogueDataBoolsEnum.didTellRedbackToPissOffOnPhoneQuest6),
					Say(redback, "Suit yourself. You know where I drink.")))));
	}

	static Node[] Call(params Node[] talk)
	{
		return N(Do(new DialoguePhoneCallFromNpc { showRandomPortrait = true })).Concat(talk)
			.Concat(N(Do(new DialoguePhoneCallFromNpc { showRandomPortrait = false }))).ToArray();
	}

	static Node[] Cards(IDialogueActor npc, string line)
	{
		return N(Say(npc, line), Choose(("Deal me in", null, N(Do(new DialogueShowBlackjackTable()))), ("Not now", null, N())));
	}

	// An NPC's quests: each is offered with its reward once `after` is complete; while it runs, the NPC names what it
	// still needs (or runs `meanwhile`, given the nodes that complete and pay it); once the player can complete it, what
	// it asks for is handed over at the game's prompt (handIn), and it is completed and paid. `otherwise`: what the NPC
	// says when no quest of theirs is open.
	static Node[] Quests(IDialogueActor npc, Node[] otherwise,
		params (QuestStats quest, QuestStats after, bool handIn, string offer, Node[] thanks, Func<Node[], Node[]> meanwhile)[] quests)
	{
		var rest = otherwise;
		foreach (var (quest, after, handIn, offer, thanks, meanwhile) in quests.Reverse())
		{
			var pay = N(Do(new DialogueCompleteQuest { questStats = quest }), Do(new DialogueGiveItemRewardFromQuest { questStats = quest }))
				.Concat(thanks).ToArray();
			var complete = !handIn ? pay : N(Do(new QuestShowGiveItemsPrompt { questStats = quest }),
				If(new QuestPromptGiveItemsToNpc(), N(Do(new QuestRewardWaitWithOverlayBlocked { delay = 0.5f })).Concat(pay).ToArray(),
					N(Say(npc, "Suit yourself. I'll be here."))));
			var waiting = (meanwhile == null ? null : meanwhile(pay)) ?? N(Say(npc, "Still waiting on it. [questobjective]", quest));
			rest = N(If(new DialogueIsQuestComplete { questStats = quest }, rest, N(
				If(InProgress(quest), N(If(new DialogueCanCompleteQuest { questStats = quest }, complete, waiting)), N(
					If(new QuestHasCompletedQuest { questStats = after }, N(
						Say(npc, offer + " [questreward]", quest),
						Choose(("I'm in", null, N(Do(new DialogueBeginQuest { questStats = quest }))), ("Not now", null, N()))),
					rest))))));
		}
		return rest;
	}

	// ---- the pieces of a tree ----

	// The NPC as the dialogue shows them: an actor under the owner, named after them, with their stats.
	static DialogueInitializeNPCStats Actor(Component owner, NPCPeople npc)
	{
		var actor = Kit.Add<DialogueInitializeNPCStats>(owner.transform, "Actors/" + npc);
		actor.npcStats = Array.Find(Resources.LoadAll<NPCStats>("Config/NPC"), x => x.npcType == npc);
		return actor;
	}

	static void Build(DialogueTreeController tree, params Node[] nodes)
	{
		tree.graph.nodes.AddRange(nodes);
	}

	static Node[] N(params Node[] nodes)
	{
		return nodes;
	}

	// A line; a quest's reward and objective fill "[questreward]" and "[questobjective]".
	static Node Say(IDialogueActor actor, string text, QuestStats quest = null)
	{
		return new DialogueTree.StatementNode { actor = actor, statement = new Statement(text) { questRewardStats = quest } };
	}

	static Node Do(ActionTask action)
	{
		return new DialogueTree.ActionNode { action = action };
	}

	static Node If(ConditionTask condition, Node[] then, Node[] otherwise = null)
	{
		var node = new DialogueTree.ConditionNode { condition = condition };
		node.onTrue.AddRange(then);
		if (otherwise != null)
			node.onFalse.AddRange(otherwise);
		return node;
	}

	static ConditionTask Not(ConditionTask condition)
	{
		condition.invert = true;
		return condition;
	}

	// The player's answers, each shown when its condition passes (none: always), each with what it does.
	static Node Choose(params (string answer, ConditionTask shownIf, Node[] then)[] answers)
	{
		var node = new DialogueTree.MultipleChoiceNode { showLastStatement = true };
		foreach (var (answer, shownIf, then) in answers)
		{
			var choice = new DialogueTree.Choice { statement = new Statement(answer), condition = shownIf };
			choice.nodes.AddRange(then);
			node.choices.Add(choice);
		}
		return node;
	}

	static ConditionTask InProgress(QuestStats quest)
	{
		return new DialogueIsQuestInProgress { questStats = quest };
	}

	static ConditionTask Flag(DialogueDataBoolsEnum flag)
	{
		return new CheckDialogueDataBool { boolEnum = flag };
	}

	static Node SetFlag(DialogueDataBoolsEnum flag)
	{
		return Do(new SetDialogueDataBool { boolEnum = flag });
	}

	// A tutorial quest completed by talk; the game begins the next one and saves.
	static Node Tutorial(QuestStats quest)
	{
		return Do(new DialogueCompleteQuestAndForceSave { questStats = quest });
	}
}
