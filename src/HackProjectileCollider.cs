/*
 * Moves a projectile forward at speed units per second, optionally turning toward a target each
 * frame. It reports trigger hits to a callback that receives the projectile itself. Hits on the
 * floor, enemy, enemy-joint, ignore-raycast and room-collider layers are dropped before the
 * callback runs.
 */
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion;

public class HackProjectileCollider : MonoBehaviour 
{
	public delegate void OnProjectileColliderHitEvent(HackProjectileCollider hackProjectile, Collider coll);
	public OnProjectileColliderHitEvent OnProjectileColliderHit = (a, b)=> { };

	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public float homingRotation;
	[HideInInspector]
	public float speed = 4f;
	[HideInInspector]
	public GameObject owner;
	[HideInInspector]
	public EnemyAttackType enemyAttackType;
	[HideInInspector]
	public bool furnitureBreaker;
	[HideInInspector]
	public bool wallBreaker;
	[HideInInspector]
	public bool throwsPlayerThroughWalls;

	void Update()
	{
		// A homingRotation of zero or less gives straight flight, and target may stay unset; above
		// zero, target must be assigned.
		if (homingRotation > 0)
		{
			RotateTowards(target);
		}
		transform.Translate(Vector3.forward * speed * Time.deltaTime);
	}

	void RotateTowards(Transform target)
	{
		Vector3 targetPos = target.position;
		// Flattening the target's height makes homing turn the projectile only around the vertical
		// axis.
		targetPos.y = transform.position.y;
		// angleSpeed is used as a Slerp fraction, not as an angle: 90 at 60 fps gives 90 × 0.01745
		// / 60 ≈ 0.026, which closes about 2.6% of the remaining turn each frame.
		float angleSpeed = homingRotation * Mathf.Deg2Rad * Time.deltaTime;
		Vector3 direction = (targetPos - transform.position).normalized;
		Quaternion newRotation = Quaternion.LookRotation(direction);
		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, angleSpeed);
	}

	void OnTriggerEnter(Collider coll)
	{
		// Ignore impacts against terrain
		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor) ||
			coll.gameObject.layer == LayerMask.NameToLayer(Layers.Enemies) ||
			coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors) ||
			coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints) ||
			coll.gameObject.layer == LayerMask.NameToLayer(Layers.IgnoreRaycast) ||
			coll.gameObject.layer == LayerMask.NameToLayer(Layers.RoomColliders))
		{
			return;
		}
		OnProjectileColliderHit(this, coll);
	}
}
