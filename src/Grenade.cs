/*
 * Thrown explosive that, unless marked as a tentacle grenade, starts a fuse from its gear stats
 * and explodes when the fuse ends, or on a non-player impact if set to. The explosion damages each
 * living enemy in its radius that the gear is effective against once, and can hurt the player
 * once; touching a tentacle attack trigger also sets it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenade : ExtraGearStatsReceiver {
	public bool explodeOnImpact;
	public bool isTentacleGrenade;

	public GameObject explosionPrefab;
	public MyAudioEventData hitSurfaceAudio;

	/// <summary>
	/// Ids of enemies already damaged; one enemy has many joint colliders, so without this list it
	/// would take a hit for each joint.
	/// </summary>
	private List<int> alreadyHitEnemies = new List<int>();
	private bool alreadyHitPlayer;

	/// <summary>
	/// Tentacle grenades skip the fuse and rely on the tentacle trigger instead.
	/// </summary>
	public virtual void Start() {
		if (isTentacleGrenade) {
			return;
		}
		StartCoroutine(PinPulledCo());
	}

	private IEnumerator PinPulledCo() {
		yield return new WaitForSeconds(extraGearStats.grenadeExplosionDelay);
		Explode();
	}

	protected virtual void Explode() {
		Instantiate(explosionPrefab, transform.position, transform.rotation);
		var cols = Physics.OverlapSphere(transform.position, extraGearStats.grenadeDamageRadius);
		foreach (var col in cols) {
			if (col.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints)) {
				var enemy = col.transform.gameObject.GetComponentInChildren<Enemy>();
				if (!enemy) {
					enemy = col.transform.gameObject.GetEnemyComponent();
				}
				if (enemy && enemy.IsAlive() && extraGearStats.IsEffectiveAgainst(enemy.enemyStats) && !alreadyHitEnemies.Exists(x => x == enemy.id)) {
					alreadyHitEnemies.Add(enemy.id);
					enemy.TakeDamage(PlayerStats.instance.GetGrenadeDamage(extraGearStats), 10f, fromDirection: enemy.transform.position - transform.position);
				}			
			}
			// Self-damage is the grenade damage times selfDamageMutliplier; for example, 40 and
			// 0.5 give 20, applied once per explosion.
			if (extraGearStats.grenadeCanDamageSelf && col.CompareTag(Tags.Player) && !alreadyHitPlayer) {
				alreadyHitPlayer = true;
				PlayerController.instance.TakeDamage(PlayerStats.instance.GetGrenadeDamage(extraGearStats) * extraGearStats.selfDamageMutliplier, feedbackType: MeleeAttackPlayerFeedbackType.Slide, feedbackDirection: PlayerController.instance.transform.position - transform.position);
			}
		}
		Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider coll) {
		// We handle this ourself because the tentacle is a child object, so can only really check for a tag on children objects for performance
		if (coll.CompareTag(Tags.TentacleAttackTrigger)) {
			Explode();
			// Damage here is the plain grenade damage with no knockback direction, counted in the
			// same once-per-enemy list.
			var enemy = coll.gameObject.GetComponentInParentRecursive<Enemy>();
			if (!alreadyHitEnemies.Exists(x => x == enemy.id)) {
				alreadyHitEnemies.Add(enemy.id);
				enemy.TakeDamage(PlayerStats.instance.GetGrenadeDamage(extraGearStats));
			}
		}
	}

	public virtual void OnCollisionEnter(Collision coll) {
		if (coll.gameObject.CompareTag(Tags.Player)) {
			return;
		}

		if (hitSurfaceAudio)
			MyEventController.PlayAudioEvent(hitSurfaceAudio);

		if (isTentacleGrenade == false && explodeOnImpact) {
			Explode();
		}
	}
}
