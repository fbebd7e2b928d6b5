/*
 * When enabled, writes each entry's bool, int and string values into the dialogue tree's
 * blackboard under their names, skipping any value whose name is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialDialogueVariableSetterActivator : MonoBehaviour {

	public NodeCanvas.DialogueTrees.DialogueTreeController dialogueTree;
	public List<TutorialDialogueVariableSetterActivatorContainer> variables;

	void OnEnable() {

		foreach (var v in variables) {
			
			if (v.boolName.Length > 0) {
				dialogueTree.blackboard.SetValue(v.boolName, v.boolValue);
			}

			if (v.intName.Length > 0) {
				dialogueTree.blackboard.SetValue(v.intName, v.intValue);
			}

			if (v.stringName.Length > 0) {
				dialogueTree.blackboard.SetValue(v.stringName, v.stringValue);
			}

		}

	}

}
