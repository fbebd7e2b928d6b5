/*
 * Grenade whose explosion only spawns its effect and removes itself, dealing no damage.
 */
using UnityEngine;

public class UltravioletGrenade : Grenade {
	protected override void Explode() {
		Instantiate(explosionPrefab, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
