/*
 * Action that writes a dialogue flag in the game data: to false, to true, or to the opposite of
 * its current value.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions {
[Category("Dialogue")]
[Name ("Set Dialogue Data Bool")]
[Description ("Set dialogue data bool to value")]
public class SetDialogueDataBool : ActionTask{

	public enum BoolSetModes { False, True, Toggle };
	public BBParameter<DialogueDataBoolsEnum> boolEnum;
	public BoolSetModes setTo = BoolSetModes.True;

	/// <summary>
	/// Editor label, for example "Toggle" followed by the flag name, or "Set" with the flag name
	/// and the target value.
	/// </summary>
	protected override string info {
		get {
			if(setTo == BoolSetModes.Toggle)
			{
				return "Toggle " + boolEnum.value.ToString();
			}
			return "Set " + boolEnum.value.ToString() + " to " + setTo.ToString();
		}
	}

	protected override void OnExecute() {
		if(setTo == BoolSetModes.Toggle)
		{
			// Toggle reads the current value and writes back its opposite, so running it twice
			// gives back the original value.
			Singleton<GameDataController>.instance.gameData.dialogueData.SetBoolFromEnum (boolEnum.value, !Singleton<GameDataController>.instance.gameData.dialogueData.GetBoolFromEnum (boolEnum.value));
		}
		else
		{
			var setToBool = setTo == BoolSetModes.True;
			Singleton<GameDataController>.instance.gameData.dialogueData.SetBoolFromEnum (boolEnum.value, setToBool);
		}
		EndAction ();
	}
}
}
