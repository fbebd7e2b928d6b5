/*
 * Lets other code subscribe to this object's trigger events at run time. Each Add call appends to
 * a multicast delegate, and Unity's OnTriggerEnter and OnTriggerStay messages invoke every
 * subscriber with the other collider.
 */
using UnityEngine;
using System;

//collider must be set to trigger in the inspector
public class DynamicColliderEvent : MonoBehaviour
{
    Action<Collider> onTriggerEnterCallback = null;
    Action<Collider> onTriggerStayCallback = null;

    public void AddOnTriggerEnterCallback(Action<Collider> callback)
    {
        onTriggerEnterCallback += callback;
    }

    public void AddOnTriggerStayCallback(Action<Collider> callback)
    {
        onTriggerStayCallback += callback;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (onTriggerEnterCallback != null)
            onTriggerEnterCallback(coll);
    }

    void OnTriggerStay(Collider coll)
    {
        if (onTriggerStayCallback != null)
            onTriggerStayCallback(coll);
    }
}
