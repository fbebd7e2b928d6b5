using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A changeable part of a layout: Generate puts one random prefab of the list under this object
/// and waits a frame so the new part has started before the next generator runs. An empty list
/// generates nothing.
/// </summary>
public class ProceduralGenerator : MonoBehaviour
{
	public List<GameObject> prefabs = new List<GameObject>();

	public IEnumerator Generate()
	{
		if (prefabs.Count > 0)
		{
			GameObject part = Instantiate(prefabs.RandomElement(), transform);
			part.transform.localPosition = Vector3.zero;
			part.transform.localRotation = Quaternion.identity;
		}
		yield return null;
	}
}
