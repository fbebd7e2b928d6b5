/*
 * Reparents listed objects onto named transforms during Awake. Each attacherName is searched among
 * targetObject's transforms, or this object's when no target is set, inactive ones included. An
 * empty name means this object's own transform. An unmatched name leaves the object in place. With
 * oneShot set, the component disables itself after attaching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectAttacher : MonoBehaviour
{
	[Serializable]
	public class ObjectAttach
	{
		public GameObject obj;

		public string attacherName;
	}

	public GameObject targetObject;
	public List<ObjectAttach> objects;
	public bool oneShot;

	private void Awake()
	{
		// Awake runs on an active GameObject even when this component is disabled, so the check
		// skips attaching in that case.
		if (!enabled)
		{
			return;
		}
		foreach (ObjectAttach @object in objects)
		{
			Transform transform = FindAttacher(@object.attacherName);
			if (!(transform == null))
			{
				@object.obj.transform.parent = transform.transform;
			}
		}
		if (oneShot)
		{
			enabled = false;
		}
	}

	private void Start()
	{
	}

	public Transform FindAttacher(string attacherName)
	{
		Transform result = null;
		if (attacherName == string.Empty)
		{
			return base.transform;
		}
		GameObject gameObject = base.gameObject;
		if (targetObject != null)
		{
			gameObject = targetObject;
		}
		Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>(true);
		// result is overwritten on every match, so with duplicate names the last one found wins.
		// The searched root itself is included.
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name == attacherName)
			{
				result = transform;
			}
		}
		return result;
	}
}
