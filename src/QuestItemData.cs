/*
 * Serializable per-quest save record: the quest's id and reference, plus progress, popup and
 * reward flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class QuestItemData
{
	public string questStatsId;
	public QuestStats questStats;
	public bool isComplete;
	public bool isInProgress;
	public bool hasShownCanCompletePopup;
	public bool hasGivenQuestRewards;
}
