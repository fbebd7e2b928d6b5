/*
 * Thrown bait that lures nearby enemies: at spawn it sizes a trigger to the player's bait range,
 * and each qualifying enemy that enters the trigger is sent to the bait once. If no enemy has been
 * lured by the end of its lifetime, it spawns a fade effect and removes itself; once any enemy is
 * lured, the timer no longer ends it. Gear stats must be set before Start, which reads range and
 * duration from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaitMeat : ExtraGearStatsReceiver {
	public DynamicColliderEvent dynamicColliderEvent;
	public MyAudioEventData hitSurfaceAudio;

	private List<Enemy> enemiesAttracted = new List<Enemy>();

	private float aliveTimer;
	private float activeTimer;

	private bool dontDestroyFromTimer;

	private void Awake() {
		dynamicColliderEvent.AddOnTriggerEnterCallback(OnRadiusEntered);
		// Surface-hit audio stays silent for the first second after spawning, so collisions right
		// after the throw make no sound.
		activeTimer = Time.time + 1f;
	}

	private void Start() {
		var radius = PlayerStats.instance.GetBaitRange(extraGearStats);
		dynamicColliderEvent.transform.localScale = new Vector3(radius, radius, radius);
		aliveTimer = Time.time + PlayerStats.instance.GetBaitAliveDuration(extraGearStats);
	}

	private void Update() {
		if (aliveTimer < Time.time && !dontDestroyFromTimer) {
			Instantiate(extraGearStats.baitFadePrefab, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}

	private void OnRadiusEntered(Collider coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyJoints)) {
			var enemy = coll.gameObject.GetComponentInChildrenOrParents<Enemy>();
			// Dont attract to bait if the enemy has already attacked us
			if (enemy && enemy.IsAlive() && extraGearStats.IsEffectiveAgainst(enemy.enemyStats) && !enemy.hasTakenDamage && !enemy.isInAttackingNode && !enemiesAttracted.Exists(e => e.id == enemy.id)) {
				dontDestroyFromTimer = true;
				enemy.AttractToBait(gameObject, extraGearStats);
				enemiesAttracted.Add(enemy);
			}
		}
	}

	private void OnCollisionEnter(Collision coll) {
		if (activeTimer < Time.time) {
			if(hitSurfaceAudio)
				MyEventController.PlayAudioEvent(hitSurfaceAudio, coll.transform.position);
		}
	}
}
