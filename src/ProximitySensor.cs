/*
 * Keeps a list of colliders currently inside this trigger and raises OnTriggered on each entry. A
 * collider that enters twice is listed twice, and each exit removes one entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProximitySensor : MonoBehaviour
{
    public delegate void OnTriggeredEvent(Collider coll);
    public OnTriggeredEvent OnTriggered = delegate { };

    List<Collider> colliders = new List<Collider>();

    public bool HasColliderInProximity(Collider coll)
    {
        return colliders.Contains(coll);
    }

    void OnTriggerEnter(Collider coll)
    {
        OnTriggered(coll);
        colliders.Add(coll);
    }

    void OnTriggerExit(Collider coll)
    {
        colliders.Remove(coll);
    }
}
