/*
 * Writes damage to _DamageOpacity on each listed object's material, on enable and on each
 * SetDamage call. The damage field keeps the last value applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatDamageHandler : MonoBehaviour
{
	[Range(0f, 1f)]
	public float damage;

	public List<GameObject> objects = new List<GameObject>();

	private void OnEnable()
	{
		SetDamage(damage);
	}

	public void SetDamage(float damageVal)
	{
		foreach (GameObject item in objects)
		{
			// With an empty list the damage field is not updated, because the assignment sits
			// inside the loop.
			damage = damageVal;
			Renderer component = item.GetComponent<Renderer>();
			component.material.SetFloat("_DamageOpacity", damage);
		}
	}
}
