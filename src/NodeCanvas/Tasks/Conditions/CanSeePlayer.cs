using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Conditions {

	[Category ("GameObject")]
	[Description ("Whether or not this object can see the player")]
	public class CanSeePlayer : ConditionTask<Transform> {

		[RequiredField]
		public BBParameter<bool> canSeeThroughWalls;
		public BBParameter<float> minDistance = 0;
		public BBParameter<float> maxDistance = 50;
		[SliderField(0,180)]
		public BBParameter<float> viewAngle = 70;
		public LayerMask mask = 27904;
		public Vector3 offset = new Vector3(0,1,0);

		private RaycastHit hit;
		protected override string OnInit () {
			return base.OnInit ();
		}

		protected override bool OnCheck () {
			//This is the position the enemy is currently looking from (AKA the enemies eyes)
			Vector3 fieldOfViewOriginPos = agent.position + agent.transform.TransformDirection (offset);
			//The position of the player
			Vector3 player_pos = Singleton<PlayerController>.instance.transform.position + Vector3.up;
			// The eye is at the agent position plus the offset turned into agent space. The player
			// target is one unit above their position.
			Vector3 distDiff = fieldOfViewOriginPos - player_pos;

			// Being closer than minDistance fails the check just like being farther than
			// maxDistance.
			if (((distDiff.magnitude > maxDistance.value) || (fieldOfViewOriginPos - player_pos).magnitude < minDistance.value) ) {
				return false;
			}
			//If you shouldn't see through walls, then continue to this
			if (!canSeeThroughWalls.value) {
				//Send a raycast from the enemies eyes to the player, and fill the hit variable
				//If the raycast hits something and it's tagged with the player, then don't return
				if (Physics.Linecast (fieldOfViewOriginPos, player_pos, out hit, mask.value) && !hit.transform.CompareTag(Tags.Player)) {
					// Anything on the mask that blocks the line, other than the player, hides the
					// player.
					return false;
				}
			}

			// A viewAngle of 0 means all directions. Otherwise it is the full cone width, so 70
			// allows 35 degrees either side of forward.
			return viewAngle.value == 0 ? true : Vector3.Angle (player_pos - fieldOfViewOriginPos, agent.forward) < viewAngle.value * 0.5f;

		}

		//Gizmos in the editor
		public override void OnDrawGizmosSelected () {
			if ( agent != null ) {
				var foov = agent.position + agent.transform.TransformDirection (offset);
				Gizmos.DrawLine (foov, foov);
				Gizmos.DrawLine (foov, foov + agent.forward * minDistance.value);
				Gizmos.DrawWireSphere (foov + agent.forward * minDistance.value, 0.1f);
				Gizmos.DrawLine (foov, foov + agent.forward * maxDistance.value);
				Gizmos.DrawWireSphere (foov + agent.forward * maxDistance.value, 0.1f);
				Gizmos.matrix = Matrix4x4.TRS(foov, agent.rotation, Vector3.one);
				// The frustum uses viewAngle as its field of view, drawn 5 units deep from the
				// eye.
				Gizmos.DrawFrustum(Vector3.zero, viewAngle.value, 5f, 0.0f, 1);
			}
		}
	}
}
