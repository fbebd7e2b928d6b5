/*
 * Runs a one-time cursed TV hazard with the same trigger, line-of-sight and countdown flow as the
 * cursed lights spawner. On trigger it marks the player as in the cursed TV sequence, dims lights
 * and starts a looping static sound. It also enables the static object of the Television found
 * above it in the hierarchy. SpawnCo spawns a fixed count of floor-positioned minions around the
 * player after initialSpawnDelay. When the last one dies, EndEffectCo restores the flashlight,
 * stops the static and reports completion.
 */
using System.Collections;
using UnityEngine;

public class CursedTvSpawner : EnemyHazard
{
	[SerializeField] private GameObject spawnEnemyPrefab;
	[SerializeField] private float initialSpawnDelay;
	[SerializeField] private FloatRange spawnRate;
	[SerializeField] private IntRange spawnCount;
	[SerializeField] private FloatRange spawnRadius;
	[SerializeField] private bool canSeeTarget;
	[SerializeField] private LayerMask canSeeTargetMask;
	[SerializeField] private MyAudioEventData staticAudioEvent;
	[SerializeField] private MyAudioEventData spawnEnemyAudioEvent;
	private bool hasTriggered;
	private int killCount;
	private AudioSource staticAudioSource;
	private GameObject tvStaticGo;

	public int packId { get; private set; }
	public void SetPackId(int packId)
	{
		this.packId = packId;
	}

	protected override void Awake()
	{
		base.Awake();

		Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.CursedTv));
	}

	private void OnTriggerStay(Collider coll)
	{
		if (!hasTriggered && coll.CompareTag(Tags.Player) && Singleton<HazardController>.instance.CanActivate(EnemyMinionType.CursedTv))
		{
			if (this.canSeeTarget)
			{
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

		Singleton<PlayerController>.instance.IsInCursedTvSequence(true);
		TriggerLightsFade triggerLightsFade = GetComponentInChildren<TriggerLightsFade>(true);
		// Uses 0.42 when no TriggerLightsFade child exists, inactive children included.
		Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(triggerLightsFade == null ? 0.42f : triggerLightsFade.GetIntensityMultiplier());

		SequenceActivator sequenceActivator = GetComponent<SequenceActivator>();
		if (sequenceActivator)
		{
			sequenceActivator.enabled = true;
		}

		if (this.staticAudioEvent != null)
		{
			// The returned source is kept so EndEffectCo can stop the loop; it stays null when no
			// event is set.
			this.staticAudioSource = MyEventController.PlayAudioEventLooped(this.staticAudioEvent, this.transform.position);
		}

		// Figure out where the minions should spawn
		StartCoroutine(SpawnCo());

		// A Television must exist among this object's ancestors; its static object stays on until
		// EndEffectCo turns it off.
		this.tvStaticGo = gameObject.GetComponentInParentRecursive<Television>().tvStaticGo;
		this.tvStaticGo.SetActive(true);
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
		minionSpawner.minSpawn = count;
		minionSpawner.maxSpawn = count;
		minionSpawner.minSpawnRate = this.spawnRate.min;
		minionSpawner.maxSpawnRate = this.spawnRate.max;
		minionSpawner.minSpawnRadius = this.spawnRadius.min;
		minionSpawner.maxSpawnRadius = this.spawnRadius.max;

		minionSpawner.OnSpawn += this.OnMinionSpawned;
		minionSpawner.hasFixedSpawnCount = true;
		minionSpawner.fixedSpawnCount = count;
		// Unlike the cursed lights version, minions here are snapped to the floor.
		minionSpawner.positionOnFloor = true;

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
	/// Flickers the flashlight for 0.5 s and fades it in, then waits 0.9 s more, so the static and
	/// the player state end about 1.4 s after the last death.
	/// </summary>
	private IEnumerator EndEffectCo()
	{
		TorchFlicker torchFlicker = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<TorchFlicker>();
		torchFlicker.duration = 0.5f;
		torchFlicker.enabled = true;

		yield return new WaitForSeconds(0.5f);

		torchFlicker.Disable(false);
		FlashlightFader flashlightFader = Singleton<PlayerController>.instance.GetInventory().GetFlashlight().GetComponent<FlashlightFader>();
		flashlightFader.FadeIn(0.5f);

		yield return new WaitForSeconds(0.9f);

		// Null when no static audio event was configured.
		if (this.staticAudioSource != null)
		{
			this.staticAudioSource.Stop();
		}
		this.tvStaticGo.SetActive(false);
		this.IsAttackingPlayer = false;
		Singleton<PlayerController>.instance.IsInCursedTvSequence(false);
		Singleton<PlayerController>.instance.SetTargetLightIntensityMultiForDarkHazards(1f);
		Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.CursedTv);
	}
}
