/*
 * Leaves a trail by spawning motiontrailPrefab every rate seconds at this object's position,
 * rotation and scale. Each transform in the clone then takes the pose of the same-named transform
 * on this object, so an animated rig is frozen in its current pose.
 */
using System;
using UnityEngine;

public class MotionTrailFX : MonoBehaviour
{
	public GameObject motiontrailPrefab;
	public float duration;
	public float rate;

	private float durationTimer;
	private float rateTimer;

	private void Start()
	{
	}

	private void Update()
	{
		rateTimer -= Time.deltaTime;
		// With rate zero or less, a clone is made every frame.
		if (rateTimer <= 0f)
		{
			rateTimer = rate;
			CreateClone();
		}
	}

	private void CreateClone()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(motiontrailPrefab, base.transform.position, base.transform.rotation);
		gameObject.transform.localScale = base.transform.localScale;
		// Each clone transform takes the world position, rotation and local scale of the first
		// same-named transform here. Names with no match keep the prefab pose.
		foreach (Transform allComponent in gameObject.GetAllComponents<Transform>())
		{
			foreach (Transform allComponent2 in base.transform.gameObject.GetAllComponents<Transform>())
			{
				if (allComponent.name == allComponent2.name)
				{
					allComponent.position = allComponent2.position;
					allComponent.rotation = allComponent2.rotation;
					allComponent.localScale = allComponent2.localScale;
					break;
				}
			}
		}
		// Activated only once every transform has been posed.
		gameObject.SetActive(true);
	}
}
