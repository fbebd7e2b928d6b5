/*
 * Condition that asks the hazard controller whether a hazard of the chosen minion type may
 * activate; the Transform agent is not read.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Category ("GameObject")]
	[Description ("Whether or not the hazard can activate")]
	public class CanActivateHazard : ConditionTask<Transform> {

		public EnemyMinionType enemyMinionType = EnemyMinionType.Brute;

		protected override bool OnCheck() {
			return Singleton<HazardController>.instance.CanActivate (enemyMinionType);
		}


	}
}
