/*
 * A serializable entry holding optional named bool, int and string values for the blackboard
 * setter.
 */
using NodeCanvas.DialogueTrees;
using UnityEngine;

[System.Serializable]
public class TutorialDialogueVariableSetterActivatorContainer {
	public string boolName;
	public bool boolValue;
	public string intName;
	public int intValue;
	public string stringName;
	public string stringValue;
}
