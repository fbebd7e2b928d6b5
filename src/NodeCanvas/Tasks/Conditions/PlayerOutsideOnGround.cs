/*
 * Condition that passes only while TentacleController reports the player in its spawn area; the
 * check does not use the Transform agent.
 */
using UnityEngine;

using ParadoxNotion.Design;
using NodeCanvas.Framework;
using ParadoxNotion;

namespace NodeCanvas.Tasks.Conditions {
    [Category("GameObject")]
    [Description("Whether or not the player is on the ground outside")]
	public class PlayerOutsideOnGround : ConditionTask<Transform> {
		protected override bool OnCheck(){
           return TentacleController.instance.isPlayerInSpawnArea;
		}
	}
}
