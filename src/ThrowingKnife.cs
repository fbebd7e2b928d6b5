/*
 * Thrown knife that, on its first non-player collision, damages a hit living enemy the gear is
 * effective against by the gear's grenadeDamage times the gun damage multiplier, plays its hit
 * sound and destroys itself.
 */
using UnityEngine;

public class ThrowingKnife : ExtraGearStatsReceiver {
	public MyAudioEventData hitSurfaceAudio;

	private void OnCollisionEnter(Collision coll) {
		if (coll.gameObject.CompareTag(Tags.Player)) {
			return;
		}

		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints)) {
			var enemy = coll.transform.gameObject.GetComponentInChildren<Enemy>();
			if (!enemy) {
				enemy = coll.transform.gameObject.GetEnemyComponent();
			}
			if (enemy && enemy.IsAlive() && extraGearStats.IsEffectiveAgainst(enemy.enemyStats)) {
				enemy.TakeDamage(extraGearStats.grenadeDamage * GameSettings.instance.PlayerGunDamageMultiplier);		
			}
		}

		if (hitSurfaceAudio)
			MyEventController.PlayAudioEvent(hitSurfaceAudio);

		Destroy(gameObject);
	}
}
