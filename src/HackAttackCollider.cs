/*
 * A trigger volume that forwards every collider entering it, except those on the Floor layer, to a
 * single replaceable callback; the callback starts as a no-op, so a trigger with no callback
 * assigned does nothing.
 */
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion;

public class HackAttackCollider : MonoBehaviour 
{
	public delegate void OnAttackColliderHitEvent(Collider coll);
	public OnAttackColliderHitEvent OnAttackColliderHit = (a)=> { };

	[HideInInspector]
	public GameObject owner;
	[HideInInspector]
	public bool furnitureBreaker;
	[HideInInspector]
	public bool wallBreaker;
	[HideInInspector]
	public bool throwsPlayerThroughWalls;

	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor))
		{
			return;
		}
		OnAttackColliderHit(coll);
	}
}
