/*
 * Retriggers one randomly chosen object whose strengthRange contains the clamped strength, by
 * deactivating and reactivating it so that its OnEnable runs again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhastPresenceEffects : MonoBehaviour
{
	[Range(0,1)]
	public float strength;

	[System.Serializable]
	public class ActivateObject
	{
		public GameObject obj;
		public Vector2 strengthRange = new Vector2(0,1);
	}

	public List<ActivateObject> activateObjects;

	public bool activateOnEnable;

	void OnEnable()
	{
		if (activateOnEnable)
			Activate();
	}

	public void Activate()
	{
		List<GameObject> objs = new List<GameObject>();

		strength = Mathf.Clamp01(strength);

		foreach (ActivateObject actObj in activateObjects)
		{
			// Both ends are inclusive, so strength .5 matches both (0,.5) and (.5,1).
			if (strength >= actObj.strengthRange.x && strength <= actObj.strengthRange.y)
				objs.Add(actObj.obj);
		}

		if (objs.Count == 0)
			return;
		
		int idx = Random.Range(0, objs.Count);
		objs[idx].SetActive(false);
		objs[idx].SetActive(true);
	}
}
