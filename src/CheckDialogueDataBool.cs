/*
 * Condition that returns the dialogue flag chosen by the blackboard enum, read from the game data
 * with no side effects.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Dialogue")]
[Name("Check Dialogue Data Bool")]
[Description("Checks the dialogue data bools in the game data")]
public class CheckDialogueDataBool: ConditionTask {

	public BBParameter<DialogueDataBoolsEnum> boolEnum;

	protected override bool OnCheck() {
		return Singleton<GameDataController>.instance.gameData.dialogueData.GetBoolFromEnum(boolEnum.value);
	}
}
