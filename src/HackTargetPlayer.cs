/*
 * A prototype action that puts the player into the agent's blackboard as "Target" when the player
 * exists and is close enough, and fails otherwise.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Prototype")]
public class HackTargetPlayer : ActionTask {

	public BBParameter<float> maxPlayerDist = 7f;

	protected override void OnExecute()
	{
		if(Singleton<PlayerController>.instance == null) {
			EndAction(false);
			return;
		}

		GameObject player = Singleton<PlayerController>.instance.gameObject;

		if(player == null) {
			EndAction(false);
			return;
		}
			
		float distance = UnityEngine.Vector3.Distance(agent.transform.position, player.transform.position);
		// A zero or negative maxPlayerDist turns the range check off; with the default 7, a player
		// 8 units away fails while one 6 units away becomes the target.
		if(maxPlayerDist.value != 0 && maxPlayerDist.value > 0 && distance > maxPlayerDist.value) {
			EndAction(false);

		} else {
			agent.GetComponent<Blackboard>().SetValue("Target", player);
			EndAction(true);
		}

		EndAction(false);
	}
}
