/*
 * Destroys its object timeOut seconds after Awake; with detachChildren set, the children are
 * unparented first and survive.
 */
using UnityEngine;

public class TimedDestroySelf : MonoBehaviour 
{
	public float timeOut = 1.0f;
	public bool detachChildren = false;
	
	void Awake ()
	{
		Invoke ("DestroyNow", timeOut);
	}
	
	void DestroyNow ()
	{
		if (detachChildren)
		{
			transform.DetachChildren();
		}
		DestroyObject(gameObject);
	}
}
