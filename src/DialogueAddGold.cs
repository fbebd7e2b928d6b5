/*
 * Action that adds the configured gold to the player through the game data singleton, then ends
 * successfully at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name ("Add Gold To Player")]
[Category ("Quests")]
public class DialogueAddGold : ActionTask {

	public int gold;

	protected override void OnExecute () {
		Singleton<GameDataController>.instance.AddGoldToPlayer (gold);
		EndAction (true);
	}
}
