/*
 * Stores the player's one-shot dialogue and story choices as plain public bool flags, so the whole
 * set is saved and loaded with the rest of the game data. Code that only has a
 * DialogueDataBoolsEnum value reads a flag through GetBoolFromEnum and writes it through
 * SetBoolFromEnum. Both methods are a switch that pairs each enum member with one field by hand.
 * Adding a flag therefore needs four edits kept in step: the field, a matching enum member, and a
 * case in each of the two switches. If a case is missing, the lookup throws at run time.
 */
using UnityEngine;
using System;

[Serializable]
public class DialogueData
{
	/// <summary>
	/// False is the fresh-game state for every flag, since the fields have no initializers and
	/// GameData builds a new instance of this class in its constructor.
	/// </summary>
	public bool didBanjoIntroduceRedback;
	public bool spokeToRedbackBeforeBanjoIntroduced;
	public bool hasRedbackSaidIntroDialogue;
	public bool hasSoldCluesToRedback;
	public bool hasNoahSaidIntroDialogue; //nobody else said anything about hell gold, thats why we track just noah
	public bool hasBanjoExplainedShadowRoomDeath;
	public bool hasBigShotSaidIntroDialogue;
	public bool hasZoeSaidIntroDialogue;
	public bool hasZoeTalkedAboutPreCutscene;   											//"we need to prepare for the rev, what ever the hell that means"
	public bool hasMidgameCutscenePlayed;
	public bool hasNoahAutomaticallyPromptedForStoreUnlock1; 	// dock guy
	public bool hasRedbackCalledPlayerAboutNewTechUpgrade1; 	// first tech upgrade
	public bool hasKennySaidIntroDialogue; 					// cheap first guns for safe house
	public bool hasZoeExplainedAfterEndCutscene;
	public bool didCallRedbackTom;
	public bool didTellRedbackRatherSuckDickForMoney;
	public bool hasLeftySaidIntroDialogue;
	public bool hasLeftStoreAfterGivingNoahMoneyForDocks;
	public bool hasNoahAutomaticallyPromptedAboutDocksJobDone;
	public bool hasNoahTalkedAboutTheDocksJob;
	public bool didPayNoahForDockJob;
	public bool didWinkAtZoeDuringQuest2;
	public bool hasZoeTalkedAboutHellSignQuest2;
	public bool didTellRedbackToPissOffOnPhoneQuest6;
	public bool didSpeakToRedbackBeforeHeCalledYouQuest6;
	public bool hasHelixExplainedEndOfEA;
	public bool Quest7_HasZoePrompedAboutCollectAllClues;
	public bool Quest5_HasZoePromptedAboutEvpClues;
	public bool Quest6_HasRedbackPromptedAboutClearHouseJobInBar;
	public bool Quest8_HasBouncerTalkedToBishopAboutGrimoire;

	/// <summary>
	/// Returns the field that the switch pairs with enumValue. Each case returns straight away, so
	/// control only falls past the switch for a value with no case. Example: passing
	/// DialogueDataBoolsEnum.didPayNoahForDockJob returns the didPayNoahForDockJob field, which is
	/// false on a fresh save.
	/// </summary>
	public bool GetBoolFromEnum(DialogueDataBoolsEnum enumValue)
	{
		switch (enumValue)
		{
			// Cases follow the field declaration order, but order has no effect on the result,
			// since each enum value can match at most one case label.
			case DialogueDataBoolsEnum.didBanjoIntroduceRedback: 							return didBanjoIntroduceRedback;						
			case DialogueDataBoolsEnum.spokeToRedbackBeforeBanjoIntroduced: 				return spokeToRedbackBeforeBanjoIntroduced;			
			case DialogueDataBoolsEnum.hasRedbackSaidIntroDialogue: 						return hasRedbackSaidIntroDialogue;					
			case DialogueDataBoolsEnum.hasSoldCluesToRedback:  return hasSoldCluesToRedback;
			case DialogueDataBoolsEnum.hasNoahSaidIntroDialogue: 							return hasNoahSaidIntroDialogue;						
			case DialogueDataBoolsEnum.hasBanjoExplainedShadowRoomDeath: 					return hasBanjoExplainedShadowRoomDeath;				
			case DialogueDataBoolsEnum.hasBigShotSaidIntroDialogue: 						return hasBigShotSaidIntroDialogue;					
			case DialogueDataBoolsEnum.hasZoeSaidIntroDialogue: 							return hasZoeSaidIntroDialogue;						
			// The enum member and the field it reads have different names here. This case and its
			// twin in SetBoolFromEnum are the only link between them, so a rename on either side
			// must update both cases.
			case DialogueDataBoolsEnum.hasZoePromptedAboutSummoning: 						return hasZoeTalkedAboutPreCutscene;					
			case DialogueDataBoolsEnum.hasMidgameCutscenePlayed: 							return hasMidgameCutscenePlayed;						
			// Another pair with differing names: the docks-job enum member reads
			// hasNoahAutomaticallyPromptedForStoreUnlock1. It must stay matched with the setter
			// case so that a flag written through the enum is read back from the same field.
			case DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJob: 			return hasNoahAutomaticallyPromptedForStoreUnlock1;	
			case DialogueDataBoolsEnum.hasRedbackCalledPlayerAboutNewTechUpgrade1: 			return hasRedbackCalledPlayerAboutNewTechUpgrade1;	
			case DialogueDataBoolsEnum.hasKennySaidIntroDialogue: 							return hasKennySaidIntroDialogue;						
			case DialogueDataBoolsEnum.hasZoeExplainedAfterEndCutscene: 					return hasZoeExplainedAfterEndCutscene;
			case DialogueDataBoolsEnum.didCallRedbackTom: 									return didCallRedbackTom;
			case DialogueDataBoolsEnum.didTellRedbackRatherSuckDickForMoney: 				return didTellRedbackRatherSuckDickForMoney;			
			case DialogueDataBoolsEnum.hasLeftySaidIntroDialogue:							return hasLeftySaidIntroDialogue;	
			case DialogueDataBoolsEnum.hasLeftStoreAfterGivingNoahMoneyForDocks:			return hasLeftStoreAfterGivingNoahMoneyForDocks;
			case DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJobDone:		return hasNoahAutomaticallyPromptedAboutDocksJobDone;
			case DialogueDataBoolsEnum.hasNoahTalkedAboutTheDocksJob:						return hasNoahTalkedAboutTheDocksJob;
			case DialogueDataBoolsEnum.didPayNoahForDockJob: 								return didPayNoahForDockJob;
			case DialogueDataBoolsEnum.didWinkAtZoeDuringQuest2: 							return didWinkAtZoeDuringQuest2;
			case DialogueDataBoolsEnum.hasZoeTalkedAboutHellSignQuest2: 					return hasZoeTalkedAboutHellSignQuest2;
			case DialogueDataBoolsEnum.didTellRedbackToPissOffOnPhoneQuest6: 				return didTellRedbackToPissOffOnPhoneQuest6;			
			case DialogueDataBoolsEnum.didSpeakToRedbackBeforeHeCalledYouQuest6: 			return didSpeakToRedbackBeforeHeCalledYouQuest6;		
			case DialogueDataBoolsEnum.hasHelixExplainedEndOfEA: 							return hasHelixExplainedEndOfEA;
			case DialogueDataBoolsEnum.Quest7_HasZoePrompedAboutCollectAllClues:			return Quest7_HasZoePrompedAboutCollectAllClues;
			case DialogueDataBoolsEnum.Quest5_HasZoePromptedAboutEvpClues:					return Quest5_HasZoePromptedAboutEvpClues;
			case DialogueDataBoolsEnum.Quest6_HasRedbackPromptedAboutClearHouseJobInBar:	return Quest6_HasRedbackPromptedAboutClearHouseJobInBar;
			case DialogueDataBoolsEnum.Quest8_HasBouncerTalkedToBishopAboutGrimoire:		return Quest8_HasBouncerTalkedToBishopAboutGrimoire;
		}

		// Reached only when enumValue matches no case. This happens for an enum member added
		// without a case here, or for an integer cast to the enum type that is not a defined
		// member. The lookup fails loudly instead of returning false, which would look like a
		// valid unset flag.
		throw new UnityException("the bool you are searching for was not handled, add it here");
	}

	/// <summary>
	/// Mirror of GetBoolFromEnum: it writes state into the field that the getter reads for the same
	/// enum value, then returns from inside the matching case. Both switches must map every member
	/// to the same field, otherwise a value set here would not be seen by the getter.
	/// </summary>
	public void SetBoolFromEnum(DialogueDataBoolsEnum enumValue, bool state)
	{
		switch (enumValue)
		{
			case DialogueDataBoolsEnum.didBanjoIntroduceRedback: 							didBanjoIntroduceRedback = state; return;
			case DialogueDataBoolsEnum.spokeToRedbackBeforeBanjoIntroduced:					spokeToRedbackBeforeBanjoIntroduced = state; return;
			case DialogueDataBoolsEnum.hasRedbackSaidIntroDialogue:							hasRedbackSaidIntroDialogue = state; return;
			case DialogueDataBoolsEnum.hasSoldCluesToRedback: hasSoldCluesToRedback = state; return;
			case DialogueDataBoolsEnum.hasNoahSaidIntroDialogue:							hasNoahSaidIntroDialogue = state; return;
			case DialogueDataBoolsEnum.hasBanjoExplainedShadowRoomDeath:					hasBanjoExplainedShadowRoomDeath = state; return;
			case DialogueDataBoolsEnum.hasBigShotSaidIntroDialogue:							hasBigShotSaidIntroDialogue = state; return;
			case DialogueDataBoolsEnum.hasZoeSaidIntroDialogue:								hasZoeSaidIntroDialogue = state; return;
			// Writes hasZoeTalkedAboutPreCutscene, the same field the getter reads for
			// hasZoePromptedAboutSummoning.
			case DialogueDataBoolsEnum.hasZoePromptedAboutSummoning:						hasZoeTalkedAboutPreCutscene = state; return;
			case DialogueDataBoolsEnum.hasMidgameCutscenePlayed:							hasMidgameCutscenePlayed = state; return;
			// Writes hasNoahAutomaticallyPromptedForStoreUnlock1, matching the getter's mapping
			// for this enum member.
			case DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJob:			hasNoahAutomaticallyPromptedForStoreUnlock1 = state; return;
			case DialogueDataBoolsEnum.hasRedbackCalledPlayerAboutNewTechUpgrade1:			hasRedbackCalledPlayerAboutNewTechUpgrade1 = state; return;
			case DialogueDataBoolsEnum.hasKennySaidIntroDialogue:							hasKennySaidIntroDialogue = state; return;
			case DialogueDataBoolsEnum.hasZoeExplainedAfterEndCutscene:						hasZoeExplainedAfterEndCutscene = state; return;
			case DialogueDataBoolsEnum.didCallRedbackTom:									didCallRedbackTom = state; return;
			case DialogueDataBoolsEnum.didTellRedbackRatherSuckDickForMoney:				didTellRedbackRatherSuckDickForMoney = state; return;
			case DialogueDataBoolsEnum.hasLeftySaidIntroDialogue:							hasLeftySaidIntroDialogue = state; return;
			case DialogueDataBoolsEnum.hasLeftStoreAfterGivingNoahMoneyForDocks:			hasLeftStoreAfterGivingNoahMoneyForDocks = state; return;
			case DialogueDataBoolsEnum.hasNoahAutomaticallyPromptedAboutDocksJobDone:		hasNoahAutomaticallyPromptedAboutDocksJobDone = state; return;
			case DialogueDataBoolsEnum.hasNoahTalkedAboutTheDocksJob:						hasNoahTalkedAboutTheDocksJob = state; return;
			case DialogueDataBoolsEnum.didPayNoahForDockJob: 								didPayNoahForDockJob = state; return;
			case DialogueDataBoolsEnum.didWinkAtZoeDuringQuest2: 							didWinkAtZoeDuringQuest2 = state; return;
			case DialogueDataBoolsEnum.hasZoeTalkedAboutHellSignQuest2: 					hasZoeTalkedAboutHellSignQuest2 = state; return;
			case DialogueDataBoolsEnum.didTellRedbackToPissOffOnPhoneQuest6: 				didTellRedbackToPissOffOnPhoneQuest6 = state; return;
			case DialogueDataBoolsEnum.didSpeakToRedbackBeforeHeCalledYouQuest6: 			didSpeakToRedbackBeforeHeCalledYouQuest6 = state; return;
			case DialogueDataBoolsEnum.hasHelixExplainedEndOfEA: 							hasHelixExplainedEndOfEA = state; return;
			case DialogueDataBoolsEnum.Quest7_HasZoePrompedAboutCollectAllClues:			Quest7_HasZoePrompedAboutCollectAllClues = state; return;
			case DialogueDataBoolsEnum.Quest5_HasZoePromptedAboutEvpClues:					Quest5_HasZoePromptedAboutEvpClues = state; return;
			case DialogueDataBoolsEnum.Quest6_HasRedbackPromptedAboutClearHouseJobInBar:	Quest6_HasRedbackPromptedAboutClearHouseJobInBar = state; return;
			case DialogueDataBoolsEnum.Quest8_HasBouncerTalkedToBishopAboutGrimoire:		Quest8_HasBouncerTalkedToBishopAboutGrimoire = state; return;
		}

		// Same failure as in the getter: an unhandled value throws and leaves every field
		// unchanged.
		throw new UnityException("the bool you are searching for was not handled, add it here");
	}
}
