/*
 * Forwards each trigger-stay callback to OnTriggerStaying, which defaults to an empty delegate, so
 * no null check is needed.
 */
using UnityEngine;

public class ItemPlacerTrigger : MonoBehaviour
{
	public OnTriggerStayEvent OnTriggerStaying = delegate { };

	private void OnTriggerStay(Collider coll)
	{
		OnTriggerStaying(coll);
	}

	public delegate void OnTriggerStayEvent(Collider coll);
}
