/*
 * Runs a one-time cursed clock hazard that starts when the player stays in its trigger and the
 * HazardController allows a CursedClock activation, optionally only with a clear line of sight. It
 * fades in a camera overlay and attaches a blood drip. After a delay it drops a blood pool onto
 * the floor below and builds a MinionSpawner there. Each spawned minion gets this pack id and a
 * death handler, and killCount counts down from the fixed spawn count. At zero, ReverseCo fades
 * the pool, drip and overlay back out and reports completion for the stat that Awake registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CursedClockSpawner : EnemyHazard
{
	/// <summary>
	/// When true, spawned minions are not snapped to the floor, because positionOnFloor is set to
	/// the negation of this flag.
	/// </summary>
	[SerializeField] private bool ignoreRoomLogicForSpawns;
	[SerializeField] private GameObject spawnEnemyPrefab;
	[SerializeField] private GameObject bloodDripPrefab;
	[SerializeField] private GameObject bloodDripAttacher;
	[SerializeField] private GameObject bloodPoolPrefab;
	/// <summary>
	/// Opacity units per second of physics time; for example, 0.5 takes about two seconds to go
	/// from 0 to 1.
	/// </summary>
	[SerializeField] private float cameraEffectFillSpeed;
	[SerializeField] private float bloodPoolDelay;
	[SerializeField] private FloatRange initialSpawnDelay;
	[SerializeField] private FloatRange spawnRate;
	[SerializeField] private IntRange spawnCount;
	[SerializeField] private FloatRange spawnRadius;
	[SerializeField] private float spawnDistanceFromWall;
	[SerializeField] private bool canSeeTarget;
	[SerializeField] private LayerMask canSeeTargetMask;
	[SerializeField] private MyAudioEventData triggerEvent;
	[SerializeField] private MyAudioEventData spawnStartAudioEvent;
	[SerializeField] private MyAudioEventData spawnEnemyAudioEvent;
	[SerializeField] private MyAudioEventData completeEvent;
	private bool hasTriggered;
	/// <summary>
	/// Absolute Time.time at which Update places the blood pool; it is set to positive infinity
	/// once used so that step runs only once.
	/// </summary>
	private float bloodPoolDelayTimer;
	private GameObject bloodDripGo;
	private GameObject bloodPoolGo;
	/// <summary>
	/// Minions still alive; it is set to the fixed spawn count just before Spawn is called and is
	/// decremented by each death.
	/// </summary>
	private int killCount;

	/// <summary>
	/// Copied onto every spawned minion's Enemy so they share one pack.
	/// </summary>
	public int packId { get; private set; }
	public void SetPackId(int packId)
	{
		this.packId = packId;
	}

	protected override void Awake()
	{
		base.Awake();

		Singleton<HazardController>.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(EnemyMinionType.CursedClock));
	}

	private void OnTriggerStay(Collider coll)
	{
		// OnTriggerStay fires every physics step while the player overlaps, so a blocked line of
		// sight is retried until it clears; hasTriggered stops any repeat.
		if (!this.hasTriggered && coll.CompareTag(Tags.Player) && Singleton<HazardController>.instance.CanActivate(EnemyMinionType.CursedClock))
		{
			if (this.canSeeTarget)
			{
				// The line starts half a unit in front of the clock and ends one unit above the
				// player's position; any hit on canSeeTargetMask blocks the trigger.
				if (!Physics.Linecast(this.transform.position + this.transform.forward * 0.5f, Singleton<PlayerController>.instance.transform.position + (Vector3.up * 1), this.canSeeTargetMask))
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
		this.hasTriggered = true;
		this.IsAttackingPlayer = true;

		SequenceActivator sequenceActivator = GetComponent<SequenceActivator>();
		if (sequenceActivator)
		{
			sequenceActivator.enabled = true;
		}

		if (this.triggerEvent != null)
		{
			MyEventController.PlayAudioEvent(this.triggerEvent, Vector3.zero);
		}

		StartCoroutine(HandleCameraEffectsCo(true));

		// Converted to an absolute time so Update can place the pool bloodPoolDelay seconds after
		// the trigger.
		this.bloodPoolDelayTimer = Time.time + this.bloodPoolDelay;

		this.bloodDripGo = Instantiate(this.bloodDripPrefab, this.bloodDripAttacher.transform);
		this.bloodDripGo.transform.ZeroOut();
		this.bloodDripGo.SetActive(true);
	}

	/// <summary>
	/// When state is true, it enables the CursedClockCamera and raises its lookup opacity to 1;
	/// when false, it lowers the opacity to 0 and then disables the camera. It steps once per fixed
	/// update using fixedDeltaTime.
	/// </summary>
	private IEnumerator HandleCameraEffectsCo(bool state)
	{
		ColorCorrectionLookupOpacity cclo = Singleton<CameraController>.instance.CursedClockCamera.GetComponent<ColorCorrectionLookupOpacity>();
		if (state)
		{
			Singleton<CameraController>.instance.CursedClockCamera.gameObject.SetActive(true);

			while (cclo.opacity < 1f)
			{
				cclo.opacity += this.cameraEffectFillSpeed * Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			// Clamps the overshoot of the last step; for example, 0.98 + 0.04 ends at 1 instead of
			// 1.02.
			cclo.opacity = 1f;
		}
		else
		{
			while (cclo.opacity > 0f)
			{
				cclo.opacity -= this.cameraEffectFillSpeed * Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			cclo.opacity = 0f;
			// The camera is switched off only after the opacity reaches zero, so the fade-out
			// stays visible.
			Singleton<CameraController>.instance.CursedClockCamera.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (hasTriggered && this.bloodPoolDelayTimer < Time.time)
		{
			// Positive infinity keeps the time check false from now on, so no second pool or
			// spawner is made.
			this.bloodPoolDelayTimer = float.PositiveInfinity;

			// Figure out where the blood pool needs to be spawned
			if (Physics.Raycast(this.transform.position + this.transform.forward * 1f, Vector3.down, out RaycastHit hit, 4f, LayerMask.GetMask(Layers.Floor)))
			{
				// The floor is searched up to 4 units below a point one unit ahead of the clock.
				// The pool is placed at the clock's own x and z at the hit height. If nothing is
				// hit, neither a pool nor minions appear, and the timer is already spent.
				this.bloodPoolGo = Instantiate(this.bloodPoolPrefab, new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z), this.bloodPoolPrefab.transform.rotation);
				this.bloodPoolGo.SetActive(true);
				// Starts at zero scale; ChangeScaleCo restores the prefab's scale after two
				// end-of-frame waits.
				this.bloodPoolGo.transform.localScale = Vector3.zero;
				this.bloodPoolGo.transform.SetParent(this.transform.parent);

				this.bloodPoolGo.GetComponentInChildren<SurfaceInfo>().GetComponent<TransformFade>().FadeIn();
				StartCoroutine(ChangeScaleCo(this.bloodPoolGo, this.bloodPoolPrefab.transform.localScale));

				// Figure out where the minions should spawn
				{
					GameObject spawnerGo = new GameObject("BloodPoolSpawner");
					// Horizontal direction from the clock toward the floor hit, which lies one
					// unit ahead along the clock's forward, so the spawner faces out from the
					// clock.
					Vector3 direction = hit.point - this.transform.position;
					direction.y = 0;
					spawnerGo.transform.rotation = Quaternion.LookRotation(direction);
					// At floor height under the clock, pushed spawnDistanceFromWall along that
					// direction.
					spawnerGo.transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z) + spawnerGo.transform.forward * this.spawnDistanceFromWall;

					MinionSpawner minionSpawner = spawnerGo.AddComponent<MinionSpawner>();
					minionSpawner.minionPrefab = this.spawnEnemyPrefab;
					minionSpawner.activateAudioEvent = this.spawnStartAudioEvent;
					minionSpawner.spawnAudioEvent = this.spawnEnemyAudioEvent;

					int count = this.spawnCount.GetRandom();
					minionSpawner.hasFixedSpawnCount = true;
					minionSpawner.spawnAroundPlayer = false;
					// Floor positioning is skipped when ignoreRoomLogicForSpawns is set.
					minionSpawner.positionOnFloor = !this.ignoreRoomLogicForSpawns;
					minionSpawner.fixedSpawnCount = count;
					minionSpawner.minSpawnDelay = this.initialSpawnDelay.min;
					minionSpawner.maxSpawnDelay = this.initialSpawnDelay.max;
					minionSpawner.minSpawnRate = this.spawnRate.min;
					minionSpawner.maxSpawnRate = this.spawnRate.max;
					minionSpawner.minSpawnRadius = this.spawnRadius.min;
					minionSpawner.maxSpawnRadius = this.spawnRadius.max;
					minionSpawner.blackboardValueSetters = new List<BlackboardValueSetter>();

					// Every minion from this spawner gets the integer blackboard variable
					// "AppearType" set to 1.
					BlackboardValueSetter blackboardValueSetter = new BlackboardValueSetter();
					blackboardValueSetter.variableType = BlackboardValueSetterType.Int;
					blackboardValueSetter.variableName = "AppearType";
					blackboardValueSetter.intValue = 1;
					minionSpawner.blackboardValueSetters.Add(blackboardValueSetter);

					// With a count of 3, the third OnMinionDeath brings this to 0 and starts
					// ReverseCo.
					this.killCount = count;
					minionSpawner.OnSpawn += this.OnMinionSpawned;
					minionSpawner.Spawn();
				}
			}
		}
	}

	/// <summary>
	/// Tags each spawned minion with this pack id and subscribes to its death, which is the only
	/// place killCount is decremented.
	/// </summary>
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
			StartCoroutine(ReverseCo());
		}
	}

	/// <summary>
	/// Plays the complete sound and fades the pool. It then reverses the drip and fades the overlay
	/// out, clears IsAttackingPlayer and reports completion.
	/// </summary>
	private IEnumerator ReverseCo()
	{
		if (this.completeEvent != null)
		{
			MyEventController.PlayAudioEvent(this.completeEvent, Vector3.zero);
		}

		this.bloodPoolGo.GetComponentInChildren<SurfaceInfo>().GetComponent<TransformFade>().FadeOut();

		DecalFade[] poolDecalFades = this.bloodPoolGo.GetComponentsInChildren<DecalFade>();
		foreach (DecalFade decalFade in poolDecalFades)
		{
			decalFade.enabled = false;
			// Each pool decal's first float range is set to run from 1 down to 0 while the
			// component is disabled, and the component is then enabled again.
			decalFade.floats[0].min = 1;
			decalFade.floats[0].max = 0;
			decalFade.enabled = true;
		}

		yield return new WaitForSeconds(1.7f);

		TransformFade[] dripFades = this.bloodDripGo.GetComponentsInChildren<TransformFade>();
		foreach (TransformFade dripFade in dripFades)
		{
			// Swapping the min and max scale makes each drip fade shrink rather than grow, and
			// DisableObject is set as its trigger event.
			Vector3 min = dripFade.fadeScale.min;
			Vector3 max = dripFade.fadeScale.max;
			dripFade.fadeScale.min = max;
			dripFade.fadeScale.max = min;

			dripFade.triggerEvent = ArtFader.TriggerEvent.DisableObject;
		}
		this.bloodDripGo.GetComponent<SequenceActivatorComponents>().enabled = true;

		// Waits the first drip fade's fadeInTime, so the drip must contain at least one
		// TransformFade.
		yield return new WaitForSeconds(dripFades[0].fadeInTime);

		// The overlay fade runs as its own coroutine and is not awaited, so completion is reported
		// while the overlay is still fading.
		StartCoroutine(HandleCameraEffectsCo(false));
		this.IsAttackingPlayer = false;
		Singleton<HazardController>.instance.CompleteEnemyMissionCompletionStat(EnemyMinionType.CursedClock);
	}

	/// <summary>
	/// Sets the scale only after two end-of-frame waits, so the object spends those frames at the
	/// zero scale set by the caller.
	/// </summary>
	private IEnumerator ChangeScaleCo(GameObject go, Vector3 scale)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		go.transform.localScale = scale;
	}
}
