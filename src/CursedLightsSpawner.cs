/*
 * Runs a one-time cursed lights hazard that starts when the player stays in its trigger, the
 * CursedLightsShadowBeast type can activate, and optionally a line of sight is clear. Triggering
 * enables an object, marks the player as in the cursed lights sequence and dims lights through a
 * multiplier. After initialSpawnDelay, SpawnCo creates a MinionSpawner at the player's current
 * position that spawns a fixed count around the player. Deaths count killCount down, and at zero
 * EndEffectCo restores the flashlight and the light multiplier and reports completion.
 */
using System.Collections;
using UnityEngine;

public class CursedLightsSpawner : EnemyHazard
{
	[SerializeField] private GameObject spawnEnemyPrefab;
	[SerializeField] private float initialSpawnDelay;
	[SerializeField] private FloatRange spawnRate;
	[SerializeField] private IntRange spawnCount;
	[SerializeField] private FloatRange spawnRadius;
	[SerializeField] private bool canSeeTarget;
	[SerializeField] private LayerMask canSeeTargetMask;
	[SerializeField] private GameObject enabledOnSpawn;
	[SerializeField] private GameObject enabledOnEffectEnded;
	[SerializeField] private MyAudioEventData spawnEnemyAudioEvent;
	private bool hasTriggered;
	private int killCount;

	public int packId { get; private set; }
	public void SetPackId(int packId)
	{
		this.packId = packId;
	}

	protected override void Awake()
	{
		base.Awake();

		Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.CursedLightsShadowBeast));
	}

	private void OnTriggerStay(Collider coll)
	{
		if (!hasTriggered && coll.CompareTag(Tags.Player) && Singleton<HazardController>.instance.CanActivate(EnemyMinionType.CursedLightsShadowBeast))
		{
			if (this.canSeeTarget)
			{
				// The line runs from the spawner's own position to one unit above the player; any
				// hit on the mask blocks the trigger.
				if (!Physics.Linecast(this.transform.position, Singleton<PlayerController>.instance.transform.position + (Vector3.up * 1), this.canSeeTargetMask))
				{
					this.TriggeredEvent();
				}
			}
			else
			{
				this.TriggeredEvent();
			}
		}
	}

	private void TriggeredEvent()
	{
		hasTriggered = true;
		this.IsAttackingPlayer = true;

		this.enabledOnSpawn.SetActive(true);
		Singleton<PlayerController>.instance.IsInCursedLightsSequence(true);
		TriggerLightsFade triggerLightsFade = GetComponentInChildren<TriggerLightsFade>(true);
		// Uses 0.42 when no TriggerLightsFade child exists, inactive children included because of
		// the true argument.
		Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(triggerLightsFade == null ? 0.42f : triggerLightsFade.GetIntensityMultiplier());

		SequenceActivator sequenceActivator = GetComponent<SequenceActivator>();
		if (sequenceActivator)
		{
			sequenceActivator.enabled = true;
		}

		// Figure out where the minions should spawn
		StartCoroutine(SpawnCo());
	}

	private IEnumerator SpawnCo()
	{
		yield return new WaitForSeconds(this.initialSpawnDelay);

		GameObject spawnerGo = new GameObject("ShadowBeastSpawner");
		// Uses the player's position after the delay, not where the trigger happened.
		spawnerGo.transform.position = Singleton<PlayerController>.instance.transform.position;

		MinionSpawner minionSpawner = spawnerGo.AddComponent<MinionSpawner>();
		minionSpawner.minionPrefab = this.spawnEnemyPrefab;
		minionSpawner.spawnAudioEvent = this.spawnEnemyAudioEvent;

		int count = this.spawnCount.GetRandom();
		// The min and max spawn are both the rolled count, which also becomes the fixed spawn
		// count below.
		minionSpawner.minSpawn = count;
		minionSpawner.maxSpawn = count;
		minionSpawner.minSpawnRate = this.spawnRate.min;
		minionSpawner.maxSpawnRate = this.spawnRate.max;
		minionSpawner.minSpawnRadius = this.spawnRadius.min;
		minionSpawner.maxSpawnRadius = this.spawnRadius.max;

		minionSpawner.OnSpawn += this.OnMinionSpawned;
		minionSpawner.hasFixedSpawnCount = true;
		minionSpawner.fixedSpawnCount = count;
		// No floor snapping, and when the player is outside, minions spawn outside only.
		minionSpawner.positionOnFloor = false;
		minionSpawner.onlySpawnOutsideIfPlayerIsOutside = true;

		minionSpawner.spawnAroundPlayer = true;
		minionSpawner.Spawn();

		// Assigned after Spawn returns, so the countdown starts at the rolled count.
		this.killCount = count;
	}

	private void OnMinionSpawned(GameObject spawnedGo)
	{
		Enemy enemy = spawnedGo.GetComponentInChildren<Enemy>();
		enemy.SetPackId(this.packId);
		enemy.OnDeath += OnMinionDeath;
	}

	private void OnMinionDeath()
	{
		this.killCount--;
		if (killCount <= 0)
		{
			StartCoroutine(EndEffectCo());
		}
	}

	/// <summary>
	/// Enables the end-of-effect object and flickers the flashlight for 0.5 s, then fades it in
	/// over 0.5 s, so the player's state is restored about one second after the last death.
	/// </summary>
	private IEnumerator EndEffectCo()
	{
		this.enabledOnEffectEnded.SetActive(true);
		TorchFlicker torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
		torchFlicker.duration = 0.5f;
		torchFlicker.enabled = true;

		yield return new WaitForSeconds(0.5f);

		torchFlicker.Disable(false);
		FlashlightFader flashlightFader = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
		flashlightFader.FadeIn(0.5f);

		yield return new WaitForSeconds(0.5f);

		this.IsAttackingPlayer = false;
		Singleton<PlayerController>.instance.IsInCursedLightsSequence(false);
		// A multiplier of 1 undoes the dimming applied in TriggeredEvent.
		Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(1f);
		Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.CursedLightsShadowBeast);
	}
}
