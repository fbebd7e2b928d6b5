/*
 * Scene-wide entry point for quest actions. Begin, complete and status queries pass straight
 * through to the GameDataController singleton and its quest data. TalkToNPC starts the dialogue
 * tree for Redback or Banjo. GiveQuestItemsToNpc removes the required items and clues of every
 * objective from the player's data.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using NodeCanvas.DialogueTrees;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;

public class QuestController : Singleton<QuestController>
{
	public DialogueTreeController redbackDialogueTree;
	public DialogueTreeController banjoDialogueTree;
	public GameObject blockingOverlayGo;

	public void BeginQuest(QuestStats questStats)
	{
		Singleton<GameDataController>.instance.BeginQuest (questStats: questStats);
	}

	public void CompleteQuest(QuestStats questStats)
	{
		Singleton<GameDataController>.instance.CompleteQuest (questStats: questStats);
	}

	public bool IsAbleToCompleteQuest(QuestStats questStats)
	{
		return Singleton<GameDataController>.instance.IsAbleToCompleteQuest (questStats);
	}

	/// <summary>
	/// Any NPC other than Redback or Banjo does nothing.
	/// </summary>
	public void TalkToNPC(NPCPeople npcPeople)
	{
		if (npcPeople == NPCPeople.Redback)
		{
			redbackDialogueTree.StartDialogue ();
		}
		else if (npcPeople == NPCPeople.Banjo)
		{
			banjoDialogueTree.StartDialogue ();
		}
	}

	/// <summary>
	/// Only removes; nothing here checks first that the player holds everything. Each listed item
	/// removes quantity 1 from the first matching entry, so an item listed twice is removed twice.
	/// With no matching entry, null is passed on. Objectives of other types are skipped.
	/// </summary>
	public void GiveQuestItemsToNpc(QuestStats questStats)
	{
		foreach (var objective in questStats.objectives)
		{
			if (objective.questObjectiveType == QuestObjectiveType.ListOfItems)
			{
				foreach (ItemStats itemStat in objective.requiredItems)
				{
					ItemData itemData = Singleton<GameDataController>.instance.gameData.playerData.items.FirstOrDefault (x => x.itemStats == itemStat);
					Singleton<GameDataController> .instance.RemoveItemData 
						(itemData: itemData, quantity: 1);
				}
			}
			else if (objective.questObjectiveType == QuestObjectiveType.ListOfClues)
			{
				foreach (ClueStats clueStats in objective.requiredClues)
				{
					// The clue entry given up is the first found by rarity in the order Useless,
					// Common, Valuable, Rare. No other rarity is ever picked, and when none
					// matches, null is passed to RemoveJournalItemData.
					JournalItemData journalItemData = null;
					if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Exists(x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Useless))
					{
						journalItemData = Singleton<GameDataController>.instance.gameData.playerData.journalItems.First (x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Useless);
					}
					else if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Exists(x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Common))
					{
						journalItemData = Singleton<GameDataController>.instance.gameData.playerData.journalItems.First (x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Common);
					}
					else if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Exists(x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Valuable))
					{
						journalItemData = Singleton<GameDataController>.instance.gameData.playerData.journalItems.First (x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Valuable);
					}
					else if (Singleton<GameDataController>.instance.gameData.playerData.journalItems.Exists(x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Rare))
					{
						journalItemData = Singleton<GameDataController>.instance.gameData.playerData.journalItems.First (x => x.clueStats == clueStats && x.clueRarity == ClueRarity.Rare);
					}

					Singleton<GameDataController> .instance.RemoveJournalItemData 
						(journalItemData: journalItemData, quantity: 1);
				}
			}
		}
	}

	public bool IsQuestInProgress(QuestStats questStats)
	{
		return Singleton<GameDataController>.instance.gameData.questData.IsQuestInProgress (questStats);
	}

	public bool IsQuestComplete(QuestStats questStats)
	{
		return Singleton<GameDataController>.instance.gameData.questData.IsQuestComplete (questStats);
	}
}
