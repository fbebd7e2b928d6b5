/*
 * Runtime state for one gun: ammo counts, loaded bullet entries, reload and firing flags, and a
 * fire cooldown kept as a Time.time timestamp.
 */
using UnityEngine;

public class GunItemRuntimeStats
{
	public int clipAmmo;
	public int ammo;
	public GunStats gunStats;
	public InventoryItem bulletInventoryItem;
	public InventoryItem bulletInventoryItemClipLeftover;
	public bool reloading;
	public int burstShotCount;
	public bool isAutomaticallyFiring;
	public float fireCooldown;
	public bool isMainGun;

	public bool hasLoadedBulletsIntoGun;

	public ParticleSystem bulletEjectorParticles;

	public Coroutine reloadCoroutine;

	public bool HasBulletsLoaded() {
		return bulletInventoryItem != null || bulletInventoryItemClipLeftover != null;
	}

	public bool IsOutOfBullets() {
		return ammo <= 0;
	}

	public bool IsClipEmpty() {
		return clipAmmo <= 0;
	}

	public int GetClipAmmo() {
		return clipAmmo;
	}

	public bool CanFireRound() {
		return fireCooldown < Time.time;
	}

	/// <summary>
	/// Holstering is allowed 0.25 s before firing is; for example, with fireCooldown 10.0 at time
	/// 9.8, CanHolster is true and CanFireRound is false.
	/// </summary>
	public bool CanHolster() {
		return fireCooldown - 0.25f < Time.time;
	}

	public bool IsReloading() {
		return reloading;
	}
}
