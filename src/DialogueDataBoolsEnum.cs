/*
 * Names thirty boolean dialogue flags, each valued by its position from zero to twenty-nine.
 */
using System;

[Serializable]
public enum DialogueDataBoolsEnum
{
    didBanjoIntroduceRedback,
    spokeToRedbackBeforeBanjoIntroduced,
    hasRedbackSaidIntroDialogue,
    hasSoldCluesToRedback,
    hasNoahSaidIntroDialogue,
    hasBanjoExplainedShadowRoomDeath,
    hasBigShotSaidIntroDialogue,
    hasZoeSaidIntroDialogue,
    hasZoePromptedAboutSummoning,
    hasMidgameCutscenePlayed,
    hasNoahAutomaticallyPromptedAboutDocksJob,
    hasRedbackCalledPlayerAboutNewTechUpgrade1,
    hasKennySaidIntroDialogue,
    hasZoeExplainedAfterEndCutscene,
    didCallRedbackTom,
    didTellRedbackRatherSuckDickForMoney,
    hasLeftySaidIntroDialogue,
    hasLeftStoreAfterGivingNoahMoneyForDocks,
    hasNoahAutomaticallyPromptedAboutDocksJobDone,
    hasNoahTalkedAboutTheDocksJob,
    didPayNoahForDockJob,
    didWinkAtZoeDuringQuest2,
    hasZoeTalkedAboutHellSignQuest2,
    didTellRedbackToPissOffOnPhoneQuest6,
    didSpeakToRedbackBeforeHeCalledYouQuest6,
    hasHelixExplainedEndOfEA,
    /// <summary>
    /// The quest-prefixed flags sit last, taking values twenty-six to twenty-nine.
    /// </summary>
    Quest7_HasZoePrompedAboutCollectAllClues,
    Quest5_HasZoePromptedAboutEvpClues,
    Quest6_HasRedbackPromptedAboutClearHouseJobInBar,
    /// <summary>
    /// Inserting a flag above this one renumbers every later flag; new flags go after it.
    /// </summary>
    Quest8_HasBouncerTalkedToBishopAboutGrimoire
}
