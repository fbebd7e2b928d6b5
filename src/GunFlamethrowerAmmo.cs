using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flame volume that grows in and damages enemies inside it.
/// </summary>
public class GunFlamethrowerAmmo : MonoBehaviour {
	private GunStats gunStats;

	private Coroutine explodeCoroutine;

	private bool isFlaming;
	private float damageTimer;

	public void Flame(GunStats gunStats) {
		this.gunStats = gunStats;
		StartCoroutine(GrowCo());
	}

	private IEnumerator GrowCo() {
		while (gameObject != null && transform.localScale.x < 1f) {
			// Adds 0.05 per physics step, so scale 0 reaches full size in 20 steps before being
			// snapped to exactly 1.
			transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
			yield return new WaitForFixedUpdate();
		}
		if (gameObject != null) {
			transform.localScale = Vector3.one;		
		}
	}

	private void OnTriggerStay(Collider coll) {
		// One shared timer for all enemy colliders, so at most one hit per fireRate seconds in
		// total, not per enemy. Other colliders in the flame don't use it up.
		if (damageTimer < Time.time) {
			if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints)) {
				damageTimer = Time.time + gunStats.fireRate;
				var enemy = coll.transform.gameObject.GetComponentInChildren<Enemy>();
				if (!enemy) {
					enemy = coll.transform.gameObject.GetEnemyComponent();
				}
				if (enemy && enemy.IsAlive()) {
					enemy.TakeDamage(gunStats.damage * GameSettings.instance.PlayerGunDamageMultiplier, 10f, fromDirection: enemy.transform.position - transform.position);
				}
			}
		}
	}
}
