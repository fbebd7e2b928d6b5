/*
 * Reports, through its own delegate type, every physics step that a Player-layer collider stays
 * inside this trigger; colliders on other layers are ignored.
 */
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion;

public class HackTrapSpawnerDamageCollider : MonoBehaviour 
{
	public delegate void OnTrapSpawnerColliderStayEvent(Collider coll);
	public OnTrapSpawnerColliderStayEvent OnTrapSpawnerColliderStay = (a)=> { };

	void OnTriggerStay(Collider coll)
	{
		// Only react to the player
		if (coll.gameObject.layer != LayerMask.NameToLayer(Layers.Player)) {
			return;
		}
		OnTrapSpawnerColliderStay(coll);
	}
}
