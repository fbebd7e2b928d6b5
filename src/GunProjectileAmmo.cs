/*
 * Launched gun projectile: LaunchProjectile stores the gun stats, pushes the body forward and
 * starts a fuse, and the projectile explodes when the fuse ends or on a qualifying impact. The
 * explosion damages each living enemy in its radius once, then destroys the projectile. Collisions
 * depend on LaunchProjectile having run first, since they read the stats and stop the fuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunProjectileAmmo : MonoBehaviour {
	public bool explodeOnImpact;

	private GunStats gunStats;

	private Coroutine explodeCoroutine;

	public void LaunchProjectile(GunStats gunStats) {
		this.gunStats = gunStats;
		LaunchInDirection();
		explodeCoroutine = StartCoroutine(ExplodeCo());
	}

	private void LaunchInDirection() {
		Rigidbody rb = gameObject.GetOrAddComponent<Rigidbody>();
		// Gun types other than these two keep the Rigidbody's current gravity setting.
		if (gunStats.gunType == GunType.GrenadeLauncher) {
			rb.useGravity = true;
		}
		else if (gunStats.gunType == GunType.RocketLauncher) {
			rb.useGravity = false;
		}
		Vector3 dir = transform.forward;
		rb.AddForce(dir * gunStats.projectileForce, ForceMode.Impulse);
	}

	private IEnumerator ExplodeCo() {
		yield return new WaitForSeconds(gunStats.projectileExplosionDelay);
		Explode();
	}

	private void Explode() {
		if(gunStats.projectileExplosionAudio)
			MyEventController.PlayAudioEvent(gunStats.projectileExplosionAudio);
		Instantiate(gunStats.projectileExplosionPrefab, transform.position, transform.rotation);
		var cols = Physics.OverlapSphere(transform.position, gunStats.projectileExplosionRadius);
		// One enemy can have several joint colliders inside the sphere; Add returns false for
		// repeats, so each enemy is damaged once.
		var damagedEnemies = new HashSet<Enemy>();
		foreach (var col in cols) {
			if (col.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints)) {
				var enemy = col.transform.gameObject.GetComponentInChildren<Enemy>();
				if (!enemy) {
					enemy = col.transform.gameObject.GetEnemyComponent();
				}
				if (enemy && enemy.IsAlive() && damagedEnemies.Add(enemy)) {
					enemy.TakeDamage(gunStats.damage * GameSettings.instance.PlayerGunDamageMultiplier, 10f, fromDirection: enemy.transform.position - transform.position);
				}			
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Rockets explode on any contact; grenade-launcher rounds explode on contact only when
	/// explodeOnImpact is set, and otherwise wait for the fuse.
	/// </summary>
	private void OnCollisionEnter(Collision coll) {
		if(gunStats.gunType == GunType.RocketLauncher) {
			StopCoroutine(explodeCoroutine);
			Explode();
		}
		else if(gunStats.gunType == GunType.GrenadeLauncher && explodeOnImpact) {
			StopCoroutine(explodeCoroutine);
			Explode();
		}
	}
}
