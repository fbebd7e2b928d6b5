/*
 * Forwards its own OnTriggerStay to onTriggerStay, whose empty default makes a call without
 * subscribers do nothing.
 */
using UnityEngine;

public class DoorMimicSpawnerTrigger : MonoBehaviour
{
	public delegate void OnTriggerStayEvent(Collider coll);
	public OnTriggerStayEvent onTriggerStay = coll => { };

	private void OnTriggerStay(Collider coll)
	{
		this.onTriggerStay(coll);
	}
}
