/*
 * Plain holder for a running damage total, a float timer and a GameObject reference.
 */
using UnityEngine;

public class DamageNumberTracker
{
	public float cummulativeDamage;

	public float timer;

	public GameObject lastDamageNumberGo;
}
