/*
 * Calls its callback on every physics step that a Player-layer collider stays inside the trigger,
 * so effects applied per call grow with time spent inside.
 */
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion;

public class HackTrapDamageCollider : MonoBehaviour 
{
	public delegate void OnTrapColliderStayEvent(Collider coll);
	public OnTrapColliderStayEvent OnTrapColliderStay = (a)=> { };

	void OnTriggerStay(Collider coll)
	{
		// Only react to the player
		if (coll.gameObject.layer != LayerMask.NameToLayer(Layers.Player)) {
			return;
		}
		OnTrapColliderStay(coll);
	}
}
