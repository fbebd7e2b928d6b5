/*
 * Breaks scenery that enters the trigger it sits on. A BreakableObject is broken directly. A hit
 * on anything under a DefaultObject shatters every DefaultObject within destructionRadius of the
 * contact point and spawns randomly chosen falling rocks above each one.
 */
using UnityEngine;
using ParadoxNotion;

public class HackWallBreaker : MonoBehaviour 
{
	float destructionRadius;

	// Use this for initialization
	public void Setup (float destructionRadius)
	{
		this.destructionRadius = destructionRadius;
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.GetComponent<BreakableObject>())
		{
			coll.gameObject.GetComponent<BreakableObject>().Break(null);
		}
		else if (coll.gameObject.GetComponentInParentRecursive<DefaultObject>(false))
		{
			// The sphere is centred on the hit collider's bounds point nearest this trigger, so a
			// single entry can shatter several nearby DefaultObjects.
			Collider[] hitColliders = Physics.OverlapSphere(coll.ClosestPointOnBounds(transform.position), destructionRadius);
			foreach (Collider hitCollider in hitColliders)
			{
				// Hit default object and break
				DefaultObject defaultObject = null;
				if (defaultObject = hitCollider.gameObject.GetComponentInParentRecursive<DefaultObject>(false))
				{
					// The shatter direction points from the contact point toward the object's
					// centre.
					defaultObject.Shatter((defaultObject.transform.position - hitCollider.ClosestPointOnBounds(transform.position)).normalized);

					GameObject fallingRocksP = GameObject.Instantiate(
						Singleton<Prefabs>.instance.FallingRocks[UnityEngine.Random.Range(0, Singleton<Prefabs>.instance.FallingRocks.Length)],
						defaultObject.transform.position + Vector3.up, Quaternion.identity);
					// Start falling rocks
					fallingRocksP.SetActive(true);
				}
			}
		}
	}
}
