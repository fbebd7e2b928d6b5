/*
 * Condition that returns true, then false until duration seconds of game time have passed. Because
 * timer starts at 0, the first check after time 0 succeeds.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {
	[Category ("Prototype")]
	public class CheckTimeHasElapsed : ConditionTask {

		[RequiredField]
		public BBParameter<float> duration = 10f;

		private float timer = 0;

		protected override bool OnCheck () {

			if (timer < Time.time) {
				// Example: a true at time 5 with duration 10 blocks later checks until the time
				// passes 15.
				timer = Time.time + duration.value;
				return true;
			}
			return false;
		}
	}
}
