/*
 * Runs one enemy, boss or minion, from its stats. Start derives health, a boss health bar, the
 * renderer list, an optional fail-safe collider and the first room. Each frame, except for misc
 * minions, Update refreshes animator speed, floor surface events, mesh visibility by height
 * relative to the player and slow effects, and after five seconds alive it also runs stuck and
 * killbox recovery. Movement requests go through EnemyAIPath, and damage flows from TakeDamage
 * through RemoveHealth and CheckIfAlive into WasKilled, which tears the enemy down. A NodeCanvas
 * blackboard is the state shared with the behaviour tree, and Start must run before Update because
 * both depend on enemyStats and that blackboard.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// Each instance registers itself in the static allEnemies list in Start and removes itself in
/// WasKilled, so the list holds only started, living enemies.
/// </summary>
public class Enemy : MonoBehaviour
{
    public static int PackId_Ghast = 512;
    public static int PackId_Tentacle = 513;
    /// <summary>
    /// Shared counter. Start hands out id = ID++, so ids start at 0 and rise by one per started
    /// enemy, and WasKilled removes list entries by this id.
    /// </summary>
    private static int ID = 0;

    /// <summary>
    /// Absolute time, not a duration. IsEnemyAttackingPlayer sets it to Time.time plus the combat
    /// grace period whenever any enemy has a target, and the player counts as in combat until
    /// Time.time passes it.
    /// </summary>
    public static float timeOfLastAttack;
    public static string _lastEnemyToAttackPlayer;
    public static List<Enemy> allEnemies = new List<Enemy>();
    /// <summary>
    /// Minimum gap in seconds between two visibility checks in HandleMeshShowing.
    /// </summary>
    private readonly float updateMeshShowingInterval = 0.2f;

    public int id { get; private set; }
    public float maxHealth { get; protected set; }
    public float agroMeter { get; protected set; }
    public bool isFinalSpawn { get; protected set; }
    public bool hasTakenDamage { get; protected set; }
    public float baseMovespeed { get; private set; }
    public float baseRotationSpeed { get; private set; }
    /// <summary>
    /// These node flags are written from outside this class. HandleMeshShowing reads the wall-jump
    /// flag, and HandleEnemyGlitches reads all five to decide whether standing still counts as
    /// being stuck.
    /// </summary>
    public bool isInAttackingNode { get; set; }
    public bool isInWallJumpNode { get; set; }
    public bool isCurrentlyOnWall { get; set; }
    public bool isInFollowNode { get; set; }
    public bool isInFleeNode { get; set; }
    public int packId { get; private set; }
    public NodeCanvas.Framework.Blackboard blackboard { get; protected set; }
    public bool hasEnemySpawned { get; private set; }
    /// <summary>
    /// Set once by HandleEnemySpawned, on the first frame the blackboard Target is non-null.
    /// </summary>
    public float timeThatEnemySpawned { get; private set; }

    public delegate void OnDisabledFromTrapDelegate(TrapStats trapStats);
    /// <summary>
    /// Left null until a listener subscribes, which is why DisabledFromTrap null-checks it before
    /// invoking.
    /// </summary>
    public OnDisabledFromTrapDelegate OnDisabledFromTrap = null;

    public delegate void OnDeathEvent();
    /// <summary>
    /// OnDeath and OnDamage start as empty delegates, so WasKilled and TakeDamage can invoke them
    /// without a null check.
    /// </summary>
    public OnDeathEvent OnDeath = () => { };

    public delegate void OnDamageEvent();
    public OnDamageEvent OnDamage = () => { };
    
    public EnemyStats enemyStats;

    /// <summary>
    /// One-way latches. Each lets IncreaseAgroMeter call its hook once per enemy, even if the meter
    /// later drops and rises again.
    /// </summary>
    protected bool hasReachedHalfAgro, hasReachedFullAgro;
    protected RoomInfo currentRoomInfo;
    protected Animator myAnimator;
    protected Transform myTransform;
    protected SkinnedMeshRenderer myRenderer;
    protected EnemyAIPath enemyAiPath;
    protected CharacterController characterController;
    protected EnemyPrototypeActions enemyActions;
    protected GenericEventController eventController;

    /// <summary>
    /// Fraction of incoming damage removed. TakeDamage multiplies by 1 minus this value when it is
    /// above 0, so 0.25 lets 75% through.
    /// </summary>
    float armorDamageReduction = 0f;
    private float health;
    private GameObject ragdollPrefab;
    private bool isAlive;
    private bool invulnerable;
    private HealthBar healthBar;
    /// <summary>
    /// Rooms recently chosen for patrol, oldest first. After each add the list is trimmed to at
    /// most one fewer than the inside room count, so the exclusion in GetNextPatrolRoom leaves at
    /// least one room when room numbers are distinct.
    /// </summary>
    private List<RoomInfo> lastRooms = new List<RoomInfo>();
    /// <summary>
    /// Advanced only inside HandleAnimator, and only when an Animator exists. Both the 0.25 s
    /// animator delay and the 5 s glitch check in Update depend on it.
    /// </summary>
    private float timeAlive;
    private float floorSurfaceInfoTimer;
    private SurfaceInfoStats currentSurfaceInfoStats;
    private MatDamageHandler matDamageHandler;
    private Renderer damageNumberRenderer;
    private float currentMoveSpeed;
    private Vector3 previousPosition;
    private float timeStuckInSameSpot;
    /// <summary>
    /// A zero vector marks this anchor as unset. HandleEnemyGlitches fills it on first use.
    /// </summary>
    private Vector3 stuckPreviousPosition = new Vector3();
    private List<EffectStatus> currentEffects = new List<EffectStatus>();
    private GameObject burnStatusEffectGo;
    private List<Renderer> allMeshRenderers;
    private float updateMeshShowingTimer;
    private bool isShowingMeshRenderers;
    /// <summary>
    /// Forces the first visibility evaluation to call ShowMesh even if the computed state equals
    /// the default false.
    /// </summary>
    private bool hasMeshShowTriggeredOnce;
    public Vector3 lastAttackLocation;
    private float updateStuckPositionTimer;
    /// <summary>
    /// 1 means no slow. Values below 1 scale the base move and rotation speeds.
    /// </summary>
    private float slowMultiplier = 1;

    /// <summary>
    /// Assigns boss stats. enemyStats must be set, either here or through the public field, before
    /// Start runs, because Start dereferences it at once.
    /// </summary>
    public void Setup(BossEnemyStats enemyStats)
    {
        this.enemyStats = enemyStats;
    }

    /// <summary>
    /// Caches components on this object and its children. The AI path, animator and damage material
    /// handler may be missing, and the methods that use them check for null.
    /// </summary>
    void Awake()
    {
        myTransform = transform;
        myRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        enemyAiPath = GetComponent<EnemyAIPath>();
        characterController = GetComponent<CharacterController>();
        enemyActions = transform.GetComponentInChildren<EnemyPrototypeActions>();
        myAnimator = GetComponent<Animator>();
        eventController = GetComponent<GenericEventController>();
        matDamageHandler = GetComponent<MatDamageHandler>();
    }

    protected virtual void Start()
    {
        // Non-boss stats are cast to MinionEnemyStats here and throughout the class, so every
        // non-boss enemy is expected to carry minion stats.
        id = ID++;
        allEnemies.Add(this);
        if(!enemyStats.IsBossEnemy())
            HazardController.instance.AddEnemyMissionCompletionStat(new EnemyMissionCompletionStats(((MinionEnemyStats)enemyStats).minionType));

        // Health is base health times the boss multiplier, which is 1 for minions, times the
        // global setting. For example, 100 × 1.5 × 2 gives 300, and maxHealth becomes 300 too, so
        // the health fraction starts at 1.
        var modifier = 1f;
        if (enemyStats.IsBossEnemy())
        {
            modifier = ((BossEnemyStats) enemyStats).healthMultiplier;
            // Bosses get their health bar at spawn. Minions create theirs lazily in ShowHealthBar
            // when first damaged.
            if (healthBar == null)
            {
                healthBar = UIController.instance.GetPanel<GameUIPanel>().CreateEnemyHealthBar(true);
                healthBar.Setup(true, enemyStats);
            }
        }
  
        health = enemyStats.health * modifier * GameSettings.instance.EnemyHealthMultiplier;
        ragdollPrefab = enemyStats.ragdollPrefab;
        isAlive = true;
        maxHealth = health;
        previousPosition = myTransform.position;

		// Each configured name is looked up under this transform and its Renderer is stored.
		// ShowMesh later toggles these objects as a group.
		allMeshRenderers = new List<Renderer> ();
		foreach (var rendererName in enemyStats.meshRendererNames)
			allMeshRenderers.Add (MyExtensions.FindByName (transform, rendererName).GetComponent<Renderer> ());

        // Looked up only if damage numbers are enabled at spawn and a name is configured.
        // Otherwise the renderer stays null and is passed as null to the damage number and health
        // bar calls.
        if( LocalSettings.instance.localSettingsData.displayDamageNumbersOn && damageNumberRenderer == null && enemyStats.damageNumberRendererName.Length > 0)
        	damageNumberRenderer = MyExtensions.FindByName(transform, enemyStats.damageNumberRendererName).GetComponent<Renderer>();

        if (!enemyStats.IsBossEnemy())
        {
            var minionEnemyStats = (MinionEnemyStats) enemyStats;
            // Minion types listed in GameSettings get a small trigger sphere just above their
            // feet.
            if (GameSettings.instance.MinionEnemyFallThroughFloorCollider.Exists(x => x == minionEnemyStats.minionType))
            {
                CreateFallThroughFloorFailSafeCollider();
            }
        }

        // Order matters here. SetupBehaviourTree divides health by maxHealth, so both must already
        // be set, and room info needs the position cached in Awake.
        SetupBehaviourTree();
        RegisterCallbacks();
        UpdateCurrentRoomInfo();
    }

    /// <summary>
    /// Creates a child trigger sphere 0.05 in radius, 0.1 above the pivot, and hands this enemy to
    /// the EnemyFallThroughFloorFailSafeCollider component on it.
    /// </summary>
    private void CreateFallThroughFloorFailSafeCollider()
    {
        var go = new GameObject("fall_through_floor_coll");
        go.transform.SetParent(myTransform);
        var sphereCollider = go.AddComponent<SphereCollider>();
        sphereCollider.isTrigger = true;
        sphereCollider.radius = 0.05f;
        go.transform.position = myTransform.position + Vector3.up * 0.1f;
        var enemyFallThroughFloorFailSafeCollider = go.AddComponent<EnemyFallThroughFloorFailSafeCollider>();
        enemyFallThroughFloorFailSafeCollider.Setup(this);
    }

    /// <summary>
    /// Fetches the blackboard and writes the starting health fraction, which is 1. Overrides still
    /// need the blackboard assigned, because Update and the trap code read it without a null check.
    /// </summary>
    protected virtual void SetupBehaviourTree()
    {
        blackboard = GetComponent<NodeCanvas.Framework.Blackboard>();
        blackboard.SetValue("Health", health / maxHealth);
    }

    protected virtual void Update()
    {
        // Misc minions skip all per-frame work, including animation, visibility, slows and
        // recovery.
        if (!enemyStats.IsBossEnemy() && ((MinionEnemyStats) enemyStats).isMiscEnemy)
            return;
        HandleEnemySpawned();
        HandleAnimator();
        HandleFloorSurfaceInfo();
        HandleMeshShowing();
        HandleApplyingEffects();

        // Recovery waits until the enemy has been alive for 5 s, measured by timeAlive.
        if (timeAlive > 5f)
            HandleEnemyGlitches();
    }

    /// <summary>
    /// Latches the first moment the behaviour tree assigns a Target and records that time.
    /// </summary>
    private void HandleEnemySpawned()
    {
        if (!hasEnemySpawned && blackboard.GetValue<GameObject>("Target") != null)
        {
            hasEnemySpawned = true;
            timeThatEnemySpawned = Time.time;
        }
    }

    private void HandleApplyingEffects()
    {
        ApplySlowEffects();
    }

    /// <summary>
    /// Reads the first Slow effect found. Without recovery it returns slowPercentage, a speed
    /// factor. With recovery it lerps toward 1 over the duration: slowPercentage 0.4, duration 4
    /// and elapsed 1 give t = 0.25, so the result is 0.4 + 0.6 × 0.25 = 0.55.
    /// </summary>
    public float GetSlowEffectMultiplier()
    {
        if (currentEffects.Exists(x => x.effectType == EffectType.Slow))
        {
            var slowEffect = (SlowEffect) currentEffects.FirstOrDefault(x => x.effectType == EffectType.Slow);
            if(slowEffect.recoverSpeedOverTime)
            {
                var t = Mathf.Clamp01(slowEffect.elapsedTime/slowEffect.duration);
                return Mathf.Lerp(slowEffect.slowPercentage, 1, t);
            }
            return slowEffect.slowPercentage;
        }
        return 1;
    }

    /// <summary>
    /// Estimates speed as distance moved since the last frame divided by deltaTime. It starts only
    /// after 0.25 s alive so the spawn placement is not read as motion.
    /// </summary>
    private void HandleAnimator()
    {
        if (myAnimator != null)
        {
            if (timeAlive > 0.25f)
            {
                //add velocity to animator
                var distance = (myTransform.position - previousPosition).magnitude;
                currentMoveSpeed = distance/Time.deltaTime;
                previousPosition = myTransform.position;

                // The Speed parameter is written only if the controller defines it and the AI path
                // is allowed to move. Dead enemies report 0.
                if (myAnimator.parameters.ToList().Exists(x => x.name == "Speed"))
                {
                    if (enemyAiPath != null && enemyAiPath.canMove)
                    {
                        currentMoveSpeed = Mathf.Clamp(currentMoveSpeed, 0f, currentMoveSpeed);
                        myAnimator.SetFloat("Speed", isAlive ? currentMoveSpeed : 0);
                    }
				}
			}
            timeAlive += Time.deltaTime;
		}
	}

    /// <summary>
    /// At most every 0.2 s, casts 4 units down from 1 unit above the enemy onto the Floor layer.
    /// The surface-changed event is raised only when the hit surface's stats differ from the last
    /// ones.
    /// </summary>
    private void HandleFloorSurfaceInfo()
    {
        if (floorSurfaceInfoTimer < Time.time)
        {
            floorSurfaceInfoTimer = Time.time + 0.2f;
            RaycastHit hit;
            if(Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 4f, LayerMask.GetMask(Layers.Floor)))
            {
                var surfaceInfoStats = hit.transform.gameObject.GetSurfaceInfoStats();
                if (currentSurfaceInfoStats == null || currentSurfaceInfoStats != surfaceInfoStats)
                {
                    currentSurfaceInfoStats = surfaceInfoStats;
                    eventController.EnemySurfaceInfoStatsChanged(surfaceInfoStats);
                }
            }
        }
    }

    /// <summary>
    /// Applies to minions only. While the enemy has a target and is not wall jumping, it
    /// re-evaluates every 0.2 s and shows the meshes only when its vertical gap to the player is
    /// under the configured threshold, so enemies on other floors are hidden.
    /// </summary>
    private void HandleMeshShowing()
    {
        if (enemyStats.IsBossEnemy())
            return;

        if (updateMeshShowingTimer < Time.time)
        {
            if (blackboard.GetValue<GameObject>("Target") != null)
            {
                if (!isInWallJumpNode)
                {
                    updateMeshShowingTimer = Time.time + updateMeshShowingInterval;
                    var state = Mathf.Abs(PlayerController.instance.transform.position.y - myTransform.position.y) < GameSettings.instance.EnemyHideMeshYThreshold;
                    // Calls ShowMesh only on the first evaluation or when the state flips, which
                    // avoids toggling the objects every interval.
                    if (!hasMeshShowTriggeredOnce || isShowingMeshRenderers != state)
                    {
                        hasMeshShowTriggeredOnce = true;
                        isShowingMeshRenderers = state;
                        ShowMesh(state);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Toggles whole renderer objects, not just Renderer.enabled. Any children of those objects are
    /// hidden along with them.
    /// </summary>
    public void ShowMesh(bool state)
    {
        foreach (var meshRenderer in allMeshRenderers)
            meshRenderer.gameObject.SetActive(state);
    }

    /// <summary>
    /// Empty in the base class. Overrides supply the reaction.
    /// </summary>
    protected virtual void SpottedPlayer(Vector3 position)
    {
    }

    protected virtual void HeardPlayer(Vector3 position)
    {
    }

    /// <summary>
    /// Handles only the listed minion types for stuck detection, and any minion for the killbox.
    /// Trapped or slowed listed minions return early, so they skip both checks that frame.
    /// </summary>
    private void HandleEnemyGlitches()
    {
        if (!enemyStats.IsBossEnemy())
        {
            var minionStats = (MinionEnemyStats) enemyStats;
            if (minionStats.minionType == EnemyMinionType.BloodCrawler ||
                minionStats.minionType == EnemyMinionType.Spiderling ||
                minionStats.minionType == EnemyMinionType.Ghoul ||
                minionStats.minionType == EnemyMinionType.Spider ||
                minionStats.minionType == EnemyMinionType.ShadowBeast)
            {
                if (!blackboard.GetValue<bool>("Trapped") && !currentEffects.Exists(effects => effects.effectType == EffectType.Slow))
                {
                    // Zero is the unset sentinel. The first pass anchors the current position and
                    // allows 1 s before the anchor can move.
                    if (stuckPreviousPosition == new Vector3())
                    {
                        stuckPreviousPosition = myTransform.position;
                        updateStuckPositionTimer = Time.time + 1f;
                    }

                    // Staying within 0.85 of the anchor counts toward being stuck, but only while
                    // following or fleeing with a target and not attacking, wall jumping or
                    // clinging to a wall.
                    if (Vector3.Distance(myTransform.position, stuckPreviousPosition) < 0.85f)
                    {
                        if (isInFollowNode || isInFleeNode)
                        {
                            if (!isInAttackingNode && !isInWallJumpNode && !isCurrentlyOnWall &&
                                blackboard.GetValue<GameObject>("Target") != null)
                            {
                                timeStuckInSameSpot += Time.deltaTime;
                            }
                        }
                    }
                    else
                    {
                        // Once the enemy has moved clear of the anchor, the anchor is re-taken at
                        // most once per second and the stuck time resets.
                        if (updateStuckPositionTimer < Time.time)
                        {
                            stuckPreviousPosition = myTransform.position;
                            updateStuckPositionTimer = Time.time + 1f;
                            timeStuckInSameSpot = 0f;
                        }
                    }

                    // After more than 2.25 s stuck, the enemy teleports to a random house position
                    // lifted 1 unit. The anchor and timer are reset so the new spot is not counted
                    // as stuck at once.
                    if (timeStuckInSameSpot > 2.25f)
                    {
                        myTransform.position =
                            RoomController.instance.GetRandomPositionInHouseUsingCircle();
                        myTransform.position += Vector3.up;
                        timeStuckInSameSpot = 0;
                        stuckPreviousPosition = myTransform.position;
                        updateStuckPositionTimer = Time.time + 1f;
                        return;
                    }


                }
                else
                {
                    return;
                }
            }

            // Falling below the killbox height triggers the same teleport and reset as being
            // stuck.
            if (myTransform.position.y < GameSettings.instance.EnemyKillboxHeight)
            {
                myTransform.position =
                    RoomController.instance.GetRandomPositionInHouseUsingCircle();
                myTransform.position += Vector3.up;
                timeStuckInSameSpot = 0;
                stuckPreviousPosition = myTransform.position;
                updateStuckPositionTimer = Time.time + 1f;
            }
        }
    }

    /// <summary>
    /// Writes the scaled speeds to the AI path only while the multiplier differs from 1. For
    /// example, base speed 4 with a multiplier of 0.7 gives 2.8.
    /// </summary>
    private void ApplySlowEffects()
    {
        slowMultiplier = GetSlowEffectMultiplier();
        if (slowMultiplier != 1)
        {
            enemyAiPath.speed = baseMovespeed * slowMultiplier;
            enemyAiPath.rotationSpeed = baseRotationSpeed * slowMultiplier;
        }
    }

    /// <summary>
    /// Adds the effect as a component, starts its duration, listens for its end and tracks it in
    /// currentEffects. Callers configure the returned effect afterwards, as GotCaughtInTrapCo does.
    /// </summary>
    public T ApplyEffect<T>(float duration) where T : EffectStatus
    {
        var component = (EffectStatus) gameObject.AddComponent<T>();
        component.SetEffect(duration);
        component.onEffectEnded += OnEffectEnded;
        currentEffects.Add(component);
        return (T) component;
    }

    /// <summary>
    /// Drops the ended effect by its id, so the slow and burn lookups stop finding it.
    /// </summary>
    private void OnEffectEnded(int id)
    {
        currentEffects.RemoveAll(x => x.id == id);
    }

    /// <summary>
    /// May run before Start, so it fetches the blackboard itself if needed. Each call also
    /// increments the pack count in HazardController.
    /// </summary>
    public void SetPackId(int packId)
    {
        this.packId = packId;
        if (blackboard == null)
        {
            blackboard = GetComponent<NodeCanvas.Framework.Blackboard>();
        }
        blackboard.AddVariable("PackId", packId);
        HazardController.instance.AddEnemyPackIdCounts(packId);
    }

    /// <summary>
    /// Has side effects as well as a result: any enemy with a target refreshes the grace deadline
    /// and records that enemy's name. A summoned, living boss short-circuits to true before the
    /// list is checked.
    /// </summary>
    public static bool IsEnemyAttackingPlayer(bool checkIfOnlyWaitingOnTimeout = false)
    {
        if (GameController.instance.hasSummonedBoss && !GameController.instance.didKillBoss)
            return true;

        var state = allEnemies.Count(x => x.blackboard.GetValue<GameObject>("Target") != null) > 0;
        if (state)
        {
            _lastEnemyToAttackPlayer = allEnemies.Where(x => x.blackboard.GetValue<GameObject>("Target") != null).First().name;
            timeOfLastAttack = Time.time + GameSettings.instance.PlayerInCombatGracePeriod;
        }

        // True only during the grace window after targets are lost. With a grace of 5 s and the
        // last target seen at t = 10, a call at t = 12 returns true here, and the default form
        // returns true as well.
        if(checkIfOnlyWaitingOnTimeout)
            return timeOfLastAttack > Time.time && !state;

        return state || timeOfLastAttack > Time.time;
    }

    public bool IsAlive()
    {
        return isAlive;
    }

    /// <summary>
    /// While true, TakeDamage returns before any multiplier, flag or health change.
    /// </summary>
    public void IsInvulnerable(bool state)
    {
        invulnerable = state;
    }

    public void SetArmorReduction(float armorReduction)
    {
        armorDamageReduction = armorReduction;
    }

    public bool HasMovement()
    {
        return enemyAiPath != null;
    }

    public EnemyAIPath GetEnemyAiPath()
    {
        return enemyAiPath;
    }

    /// <summary>
    /// Restricts which A* graphs this enemy's Seeker may use for path requests.
    /// </summary>
    public void SetAStarGridGraph(int graphMask)
    {
        transform.GetComponent<Seeker>().graphMask = graphMask;
    }

    public bool HasTakenDamage()
    {
        return hasTakenDamage;
    }

    public virtual void MissionStarted()
    {

    }

    /// <summary>
    /// Ignored once the mission has ended. The event name is parsed into MyEventType, unknown names
    /// fall back to Default, and only footstep start and stop do anything.
    /// </summary>
    public void PlayEvent(MyEvent ae)
    {
        if (GameController.HasEndedMission)
            return;

        MyEventType eventType = MyEventType.Default;
        if (Enum.IsDefined(typeof (MyEventType), ae.name))
        {
            eventType = (MyEventType)Enum.Parse(typeof(MyEventType), ae.name);
        }

        switch (eventType)
        {
            case MyEventType.Footstep:
                eventController.PlayFootstepEvent();
                break;
            case MyEventType.FootstepEnd:
                eventController.StopFootstepLoopEvent();
                break;
        }
    }

    /// <summary>
    /// Only Burnt has a visual. The icon is spawned 2 units above the enemy and parented so it
    /// follows, and RemoveStatusEffect destroys it.
    /// </summary>
    public void ShowStatusEffect(TrapStatusEffect trapStatusEffect)
    {
        if (trapStatusEffect == TrapStatusEffect.Burnt)
        {
            burnStatusEffectGo = Instantiate(Prefabs.instance.BurntStatusIcon);
            burnStatusEffectGo.transform.position = transform.position + Vector3.up * 2f;
            burnStatusEffectGo.transform.SetParent(transform);
        }
    }

    public void RemoveStatusEffect(TrapStatusEffect trapStatusEffect)
    {
        if (trapStatusEffect == TrapStatusEffect.Burnt)
        {
            if(burnStatusEffectGo != null)
                Destroy(burnStatusEffectGo);
        }
    }

    protected virtual void ReachedHalfAgro()
    {
    }

    protected virtual void ReachedFullAgro()
    {
    }

    /// <summary>
    /// Counterpart to MoveToPosition. The callback stays subscribed to onTargetReached until it is
    /// removed here.
    /// </summary>
    public void RemoveMoveToPositionCallback(EnemyAIPath.OnTargetReachedDelegate onReachedCallback)
    {
        enemyAiPath.onTargetReached -= onReachedCallback;
    }

    /// <summary>
    /// Stores the given speeds as base values and applies them scaled by the current slow
    /// multiplier, so ApplySlowEffects can rescale them later.
    /// </summary>
    public void MoveToPosition(Vector3 position, float movespeed, float rotationSpeed, EnemyAIPath.OnTargetReachedDelegate onReachedCallback, bool useGravity = false)
    {
        enemyAiPath.onTargetReached += onReachedCallback;

		enemyAiPath.canMove = true;
        SetBaseMovespeed(movespeed);
        enemyAiPath.speed = baseMovespeed * GetSlowEffectMultiplier();
        SetBaseRotationSpeed(rotationSpeed);
        enemyAiPath.rotationSpeed = baseRotationSpeed * GetSlowEffectMultiplier();
        enemyAiPath.MoveToPosition(position, useGravity);
    }

    public void SetBaseMovespeed(float targetSpeed)
    {
        baseMovespeed = targetSpeed;
    }

    public void SetBaseRotationSpeed(float targetRotationSpeed)
    {
        baseRotationSpeed = targetRotationSpeed;
    }

    /// <summary>
    /// Halts the AI path and clears its target, then hides the action visuals. Each part is skipped
    /// if that component is missing.
    /// </summary>
    public void StopAllAction()
    {
        if (enemyAiPath != null)
        {
            enemyAiPath.canMove = false;
            enemyAiPath.target = null;
        }
        if (enemyActions != null)
        {
            enemyActions.HideAll();
        }
    }

    /// <summary>
    /// Takes the first room whose bounds contain a point 0.5 above the pivot, or null when the
    /// enemy is in no room.
    /// </summary>
    private void UpdateCurrentRoomInfo()
    {
        var roomInfo = RoomController.instance.GetRooms()
			.FirstOrDefault(room => room.HasPointWithinBounds(myTransform.position + Vector3.up * 0.5f));
        if (roomInfo != null)
        {
            currentRoomInfo = roomInfo;
        }
        else
        {
            currentRoomInfo = null;
        }
    }

    /// <summary>
    /// Fans 60 rays around the enemy's up axis from 3 units above. x runs from -30 to 29 and the
    /// angle is x/30 × 180 degrees, so the rays are 6 degrees apart; x = -15 gives -90 degrees. The
    /// absolute weight, 0 straight ahead and 1 behind, ranks the hits. It returns a default
    /// RaycastHit, with a null transform, when nothing qualifies.
    /// </summary>
    public RaycastHit GetWallJumpPosition(float maxDistance, bool includeHiddenWalls = false)
    {
        UpdateCurrentRoomInfo();

        RaycastHit hit;
        var raycastHits = new List<EnemyRaycastHit>();
        {
            Ray ray;

            for (int x = -30; x < 30; x++)
            {
                var weight = x / 30f;
                ray = new Ray(transform.position, transform.forward);
                var rot = Quaternion.AngleAxis((weight * 180), transform.up);
                ray.direction = rot * transform.forward;
                if (Physics.Raycast(transform.position + Vector3.up * 3f, ray.direction, out hit, maxDistance, LayerMask.GetMask(Layers.Walls)))
                {
                    var wallIsEmpty = true;
                    // A wall point outside the current room means the ray went through a doorway;
                    // such hits are rejected. With no known room the room check is skipped.
                    if (currentRoomInfo != null && !currentRoomInfo.HasPointWithinBounds(
                        new Vector3(
                            hit.point.x, 
                            transform.position.y + 0.2f, 
                            hit.point.z)))
                    {
                        wallIsEmpty = false;
                    }

                    // A low ray 0.2 above the pivot, aimed at the wall point flattened to that
                    // height, rejects the wall if any furniture flagged BlocksEnemyWallJump lies
                    // in between.
                    var raycastAll = Physics.RaycastAll(transform.position + Vector3.up * 0.2f,
                        new Vector3(hit.point.x, transform.position.y + 0.2f, hit.point.z) -
                        (transform.position + Vector3.up * 0.2f), maxDistance, LayerMask.GetMask(Layers.Furniture));
                    foreach (var n in raycastAll)
                    {
						var furniture = n.transform.GetComponentInParent<ProceduralFurniture>();
						if (furniture != null)
						{
							var properties = furniture.GetComponent<FurnitureProperties>();
							if (properties != null && properties.BlocksEnemyWallJump)
							{
								wallIsEmpty = false;
							}
						}
					}

                    if (wallIsEmpty)
                    {
                        // The hit height is replaced with the wall object's own y, so callers get
                        // a point at the wall's pivot height.
                        hit.point = new Vector3(
                            hit.point.x,
                            hit.transform.position.y,
                            hit.point.z);
                        raycastHits.Add(new EnemyRaycastHit(hit, Mathf.Abs(weight)));
                    }
                }
            }
        }

        // Unless allowed, walls whose Renderer casts no normal shadows are dropped. Walls without
        // a Renderer are kept.
        if (!includeHiddenWalls)
        {
            raycastHits.RemoveAll(wallHit => wallHit.raycastHit.transform.GetComponent<Renderer>() != null &&
                                         wallHit.raycastHit.transform.GetComponent<Renderer>().shadowCastingMode !=
                                         UnityEngine.Rendering.ShadowCastingMode.On);
        }

        // Sorting by weight puts the walls most directly ahead first.
        raycastHits = raycastHits.OrderBy(wallHit => wallHit.weight).ToList();
        {
            // With 75% probability it picks randomly among the up to four most forward walls,
            // otherwise it takes the single most forward. For example, 5 hits and chance 0.5 means
            // one of the first 4, while chance 0.9 means the first only.
            var chance = UnityEngine.Random.value;
            if (raycastHits.Count > 3)
            {
                return raycastHits.Take(chance < 0.75f ? 4 : 1).ToList().RandomElement().raycastHit;
            }
            else if (raycastHits.Count > 2)
            {
                return raycastHits.Take(chance < 0.75f ? 3 : 1).ToList().RandomElement().raycastHit;
            }
            else if (raycastHits.Count > 1)
            {
                return raycastHits.Take(chance < 0.75f ? 2 : 1).ToList().RandomElement().raycastHit;
            }
            else if (raycastHits.Count > 0)
            {
                return raycastHits.Take(1).ToList().RandomElement().raycastHit;
            }
			return new RaycastHit();
        }
    }

	/// <summary>
	/// Samples 60 points on a circle of radius distanceFromWall around the enemy, in world angles
	/// measured from +z. Only points within xAngle degrees of the enemy's forward are kept. Each is
	/// dropped up to 20 units onto the floor, filtered, and one survivor is picked at random, or a
	/// default RaycastHit is returned if none remain.
	/// </summary>
	public RaycastHit GetFloorJumpPosition(float xAngle, float distanceFromWall)
	{
		UpdateCurrentRoomInfo();

		RaycastHit hit;
		RaycastHit hit2;
		var raycastHits = new List<EnemyRaycastHit>();
		Ray ray;

		var distance = distanceFromWall;

		var weight = xAngle / 8f;
		float angle;

		var positions = new List<Vector3>();
		// Each step of i is 6 degrees, so i from -30 to 29 covers -180 to 174 degrees. i = 15
		// gives 90 degrees, the +x direction.
		weight = 6f;
		for (int i = -30; i < 30; i++)
		{
			angle = weight * i;

			var position = transform.position;
			position.x += distance * Mathf.Sin(angle * Mathf.Deg2Rad);
			position.z += distance * Mathf.Cos(angle * Mathf.Deg2Rad);

			if (Vector3.Angle(transform.forward, position - transform.position) < xAngle)
			{
				positions.Add(position);
			}
		}

		foreach (var position in positions)
		{
			ray = new Ray(position, Vector3.down);
			if (Physics.Raycast(ray, out hit, 20f, LayerMask.GetMask(Layers.Floor)))
			{
				var state = true;
				// A landing point is rejected if the line from just ahead of the enemy to it
				// crosses walls, doors or highlight colliders.
				if (Physics.Linecast(transform.position + transform.forward * 0.2f, hit.point, 
					out hit2, 
					LayerMask.GetMask(Layers.Walls, Layers.Doors, Layers.Highlight)))
				{
					state = false;
                }
                else
                {
					// It is also rejected if furniture within 1 unit reaches above world height
					// 0.2.
					var colliders = Physics.OverlapSphere(hit.point, 1f, LayerMask.GetMask(Layers.Furniture));
					if (colliders.Length > 0)
					{
						foreach (var c in colliders)
						{
							if (c.bounds.max.y > 0.2f)
							{
								state = false;
								break;
							}
						}
					}
				}

                // Points outside the current room are rejected. When no room is known, this check
                // is skipped.
                if (currentRoomInfo != null && !currentRoomInfo.HasPointWithinBounds(hit.point))
                {
                    state = false;
				}

				if (state)
				{
					raycastHits.Add(new EnemyRaycastHit(hit, 1f));
				}
			}
		}
        if(raycastHits.Count > 0)
            return raycastHits.RandomElement().raycastHit;

		return new RaycastHit();
	}

    /// <summary>
    /// Changes only the target and leaves the current speeds as they are. The overload below also
    /// sets them.
    /// </summary>
    public void FollowTarget(Transform target)
    {
        enemyAiPath.canMove = true;
        enemyAiPath.target = target;
    }

    public void FollowTarget(Transform target, float followSpeed, float rotationSpeed)
    {
        enemyAiPath.canMove = true;
        enemyAiPath.target = target;
        SetBaseMovespeed(followSpeed);
        enemyAiPath.speed = baseMovespeed * GetSlowEffectMultiplier();
        SetBaseRotationSpeed(rotationSpeed);
        enemyAiPath.rotationSpeed = baseRotationSpeed * GetSlowEffectMultiplier();
    }

    /// <summary>
    /// Does nothing when there are no inside rooms. Otherwise it subscribes OnTargetReached, so
    /// each arrival chains to the next room until StopPatrol. Speeds come from the arguments when
    /// they are positive, else from the blackboard MovementSpeed and RotationSpeed.
    /// </summary>
    public void Patrol(bool farAwayRoom = false, float movespeed = -1, float rotationSpeed = -1)
    {
        if (RoomController.instance.GetInsideRooms().Count <= 0)
            return;

        enemyAiPath.onTargetReached += OnTargetReached;
        enemyAiPath.canMove = true;
        SetBaseMovespeed(movespeed > 0? movespeed : blackboard.GetValue<float>("MovementSpeed"));
        enemyAiPath.speed = baseMovespeed * GetSlowEffectMultiplier();
        SetBaseRotationSpeed(rotationSpeed > 0? rotationSpeed : blackboard.GetValue<float>("RotationSpeed"));
        enemyAiPath.rotationSpeed = baseRotationSpeed * GetSlowEffectMultiplier();

        var nextRoom = GetNextPatrolRoom(farAwayRoom);
        lastRooms.Add(nextRoom);
        if (lastRooms.Count >= RoomController.instance.GetInsideRooms().Count)
        {
            lastRooms.RemoveAt(0);
        }
        // The walk target is the A* node nearest a random point in the chosen room, so the
        // destination lies on the graph.
        var nearest = AstarPath.active.GetNearest(nextRoom.GetRandomPosition());
        enemyAiPath.MoveToPosition((Vector3) nearest.node.position);
    }

    /// <summary>
    /// Excludes rooms already in lastRooms, matched by room number, and returns the one whose
    /// centre is nearest. It returns null when every room is excluded or none is within 9999 units.
    /// </summary>
    private RoomInfo GetNextPatrolRoom(bool furthestAwayRoom = false)
    {
        var possibleRooms = new List<RoomInfo>();
        foreach (var room in RoomController.instance.GetInsideRooms())
        {
            if (!lastRooms.Exists(x => x.GetRoomNumber() == (room).GetRoomNumber()))
            {
                possibleRooms.Add(room);
            }
        }

        var closestDistance = 9999f;
        RoomInfo currentRoom = null;
        foreach (var possibleRoom in possibleRooms)
        {
            var tempDistance = Vector3.Distance(transform.position, possibleRoom.GetCenterOfRoomTransform().position);
            if (tempDistance < closestDistance)
            {
                closestDistance = tempDistance;
                currentRoom = possibleRoom;
            }
        }

        return currentRoom;
    }

    /// <summary>
    /// True when any door object appears in both rooms' door lists.
    /// </summary>
    private bool RoomsShareDoor(RoomInfo room1, RoomInfo room2)
    {
        foreach (var door1 in room1.GetDoors())
        {
            foreach (var door2 in room2.GetDoors())
            {
                if (door1 == door2)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unsubscribes the arrival handler and clears the target, which ends the patrol chain.
    /// </summary>
    public void StopPatrol()
    {
        enemyAiPath.onTargetReached -= OnTargetReached;
        enemyAiPath.target = null;
    }

    /// <summary>
    /// Fires when a patrol destination is reached. It picks and records the next room with the same
    /// history trimming as Patrol, then walks there.
    /// </summary>
    private void OnTargetReached()
    {
        var nextRoom = GetNextPatrolRoom();
        lastRooms.Add(nextRoom);
        if (lastRooms.Count >= RoomController.instance.GetInsideRooms().Count)
        {
            lastRooms.RemoveAt(0);
        }
        var nearest = AstarPath.active.GetNearest(nextRoom.GetRandomPosition());

        enemyAiPath.MoveToPosition((Vector3) nearest.node.position);
    }

    public void SetCurrentRoomInfo(RoomInfo roomInfo)
    {
        currentRoomInfo = roomInfo;
    }

    public RoomInfo GetCurrentRoomInfo()
    {
        return currentRoomInfo;
    }

    /// <summary>
    /// Adds to the meter and caps it at 1. Starting from 0, adding 0.3 and then 0.3 gives 0.6 and
    /// fires the half hook; adding 0.5 more caps at 1 and fires the full hook. Each hook fires only
    /// once.
    /// </summary>
    public void IncreaseAgroMeter(float percentage)
    {
        agroMeter += percentage;
        agroMeter = Mathf.Min(1, agroMeter);
        if (agroMeter >= 0.5f && !hasReachedHalfAgro)
        {
            hasReachedHalfAgro = true;
            ReachedHalfAgro();
        }
        if (agroMeter >= 1 && !hasReachedFullAgro)
        {
            hasReachedFullAgro = true;
            ReachedFullAgro();
        }
    }

    /// <summary>
    /// Forwards the trap stats to any subscriber. Overrides can add their own reaction.
    /// </summary>
    public virtual void DisabledFromTrap(TrapStats trapStats)
    {
        if (OnDisabledFromTrap != null)
            OnDisabledFromTrap(trapStats);
    }

    /// <summary>
    /// Damage is scaled before it is applied: bait multiplier while EatingBait is set, then armor
    /// reduction. For example, 40 × 1.5 × (1 − 0.25) = 45. The blackboard Hit flag and Health
    /// fraction are updated, OnDamage fires, then death is checked and slows are reapplied.
    /// </summary>
    public virtual void TakeDamage(float damage, float killingShotForce = 0f, RaycastHit hitInfo = new RaycastHit(), Vector3 fromDirection = new Vector3(), bool wasCritical = false, bool showDamageNumbers = true)
    {
        if (invulnerable)
            return;
        if (blackboard != null && blackboard.HasValue("EatingBait") && blackboard.GetValue<bool>("EatingBait"))
        {
            damage *= PlayerStats.instance.GetBaitBonusAttackDamageMulti();
        }

        if(armorDamageReduction > 0)
        {
			damage *= (1f - armorDamageReduction);
		}

		if(blackboard != null)
            blackboard.SetValue("Hit", true);
        hasTakenDamage = true;

        var preHealthPercentage = GetHealthAsPercentage();
        // Damage of 999999 or more, as with the one-shot trap kills, never shows a damage number.
        RemoveHealth(damage, wasCritical, showDamageNumbers && damage < 999999);

        var postHealthPercentage = GetHealthAsPercentage();
        if(blackboard != null)
            blackboard.SetValue("Health", health/maxHealth);

        OnDamage();

        CheckIfAlive(killingShotForce, hitInfo, fromDirection);
        ApplySlowEffects();
    }

    /// <summary>
    /// Halts movement and this component's coroutines, then hands the bait to the behaviour tree.
    /// The EatingBait flag also raises incoming damage in TakeDamage.
    /// </summary>
    public void AttractToBait(GameObject baitGo, ExtraGearStats extraGearStats)
    {
        StopAllAction();
        StopAllCoroutines();
        blackboard.SetValue("BaitGo", baitGo);
        blackboard.SetValue("BaitStats", extraGearStats);
        blackboard.SetValue("EatingBait", true);
    }

    /// <summary>
    /// The coroutine runs on GameController, so this enemy's StopAllCoroutines and the
    /// Destroy(this) in WasKilled do not stop it.
    /// </summary>
    public void GotCaughtInTrap(TrapStats trapStats, TrapItemMono trapItemMono, Vector3 directionToEnemy)
    {
        GameController.instance.StartCoroutine(GotCaughtInTrapCo(trapStats, trapItemMono, directionToEnemy));
    }

    /// <summary>
    /// First applies damage. Minions listed for one-shot kills play their kill audio and take
    /// lethal damage, Ghast bosses take trap damage without numbers, and everyone else takes normal
    /// trap damage. A kill ends the coroutine before effects and statuses.
    /// </summary>
    IEnumerator GotCaughtInTrapCo(TrapStats trapStats, TrapItemMono trapItemMono, Vector3 directionToEnemy)
    {
        if (trapStats.damage > 0 || trapStats.killMinionsOneShot.Count > 0)
        {
            if (!enemyStats.IsBossEnemy() && trapStats.killMinionsOneShot.Exists(x => x.minion == ((MinionEnemyStats)enemyStats).minionType))
            {
                MyEventController.PlayAudioEvent(
                    trapStats.killMinionsOneShot.First(x => x.minion == ((MinionEnemyStats)enemyStats).minionType).killAudio,
                    myTransform.position);
                TakeDamage(9999999f);
            }
            else if(enemyStats.IsBossEnemy() && ((BossEnemyStats)enemyStats).enemyType == EnemyType.Ghast)
            {
                TakeDamage(PlayerStats.instance.GetTrapDamage(trapStats, enemyStats.IsBossEnemy()), showDamageNumbers: false);
            }
            else
            {
			    TakeDamage(PlayerStats.instance.GetTrapDamage(trapStats, enemyStats.IsBossEnemy()));
			}
        }

        if (health <= 0)
            yield break;

        // A burn or slow is applied only if none is active. Otherwise the existing effect's
        // duration is refreshed, so effects of one type never stack.
        if (trapStats.trapDamageType == TrapDamageType.Effect)
        {
            if (trapStats.effectType == EffectType.Burn)
            {
                if (!currentEffects.Exists(effects => effects.effectType == EffectType.Burn))
                {
                    var burnEffect = ApplyEffect<BurnEffect>(PlayerStats.instance.GetTrapEffectDuration(trapStats));
                    burnEffect.Configure(this, enemyStats.IsBossEnemy()? trapStats.bossTimedDamage:trapStats.timedDamage, trapStats.timedDamageInterval);
                }
                else
                {
                    var burnEffect = (BurnEffect)currentEffects.FirstOrDefault(effects => effects.effectType == EffectType.Burn);
                    burnEffect.ResetDuration(PlayerStats.instance.GetTrapEffectDuration(trapStats));
                }
            }
            else if (trapStats.effectType == EffectType.Slow)
            {
                if (!currentEffects.Exists(effects => effects.effectType == EffectType.Slow))
                {
                    var slowEffect = ApplyEffect<SlowEffect>(trapStats.effectDuration);
                    slowEffect.Configure(
                        applyToMovement:true, 
						slowPercentage:(1 - (trapStats.slowPercentage / 100f)),
                        slowMinimum: 0f,
                        slowMaximum: 0f,
                        slowTime: 0f,
                        recoverSpeedOverTime:trapStats.slowRecoverSpeedOverTime
                        );
                }
                else
                {
					var slowEffect = (SlowEffect)currentEffects.FirstOrDefault(effects => effects.effectType == EffectType.Slow);
                    slowEffect.ResetDuration(trapStats.effectDuration);
				}
            }
        }

        // The Trapped flag is set here only for bosses, and a Spectral Projector also turns the
        // boss toward the trap.
        if (trapStats.trapStatusEffect == TrapStatusEffect.Trapped)
        {
            if (enemyStats.IsBossEnemy())
            {
               if (trapStats.trapType == TrapType.SpectralProjector)
                {
                    var direction = trapItemMono.transform.position - transform.position;
                    direction.y = transform.position.y;
                    transform.rotation = Quaternion.LookRotation(direction);
                }
                blackboard.SetValue("Trapped", true);
            }
        }
        else if (trapStats.trapStatusEffect == TrapStatusEffect.Stunned)
        {
            blackboard.SetValue("Stunned", true);
        }
        else if (trapStats.trapStatusEffect == TrapStatusEffect.Burnt)
        {
            blackboard.SetValue("Burnt", true);
        }
        else if (trapStats.trapStatusEffect == TrapStatusEffect.Dead)
        {
            TakeDamage(9999999f, fromDirection: directionToEnemy);
        }

        // Non-instant traps scale the duration by their activation time percentage: a 4 s duration
        // at 0.5 gives 2 s. The loop reasserts Trapped or Stunned each fixed step, then clears all
        // three status flags.
        var finalTrapDuration = PlayerStats.instance.GetTrapDuration(trapStats);
        var trappedTime = finalTrapDuration;
        if(trapStats.instantActivation == false)
            trappedTime = finalTrapDuration * trapItemMono.GetActivationTimePercentage();
        while (trappedTime > 0)
        {
            if (trapStats.trapStatusEffect == TrapStatusEffect.Trapped)
            {
                blackboard.SetValue("Trapped", true);
            }
            else if (trapStats.trapStatusEffect == TrapStatusEffect.Stunned)
            {
                blackboard.SetValue("Stunned", true);
            }
            // Counts down in fixed steps, so 2 s at a 0.02 s fixed step takes about 100
            // iterations.
            trappedTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        blackboard.SetValue("Trapped", false);
        blackboard.SetValue("Stunned", false);
        blackboard.SetValue("Burnt", false);
    }

    public void HideHealthBar()
    {
        if (healthBar != null)
            healthBar.HideHealth();
    }

    /// <summary>
    /// Runs only once because of the isAlive guard. It records the kill, removes death-only
    /// children and the burn icon, hides the health bar, notifies listeners and the behaviour tree,
    /// and unregisters callbacks. It then disables colliders and pathing, spawns the ragdoll and
    /// death events, and removes this enemy from allEnemies before destroying the component.
    /// </summary>
    protected virtual void WasKilled(float killingShotForce, RaycastHit hitInfo, Vector3 damageDirection)
    {
        if (isAlive == false)
            return;
        isAlive = false;
        GameController.instance.AddToEnemiesKilled(transform.position, this);

        var removeOnDeath = transform.FindChild("RemoveOnDeath");
        if (removeOnDeath != null)
            Destroy(removeOnDeath.gameObject);

        if (burnStatusEffectGo != null)
            Destroy(burnStatusEffectGo);

        HideHealthBar();
        OnDeath();
        blackboard.SetValue("Dead", true);
        blackboard.SetValue("Target", null);
        enemyActions.HideAll();
        UnRegisterCallbacks();
        eventController.StopFootstepLoopEvent();

        // Started on GameController so it keeps running after this component is destroyed.
        GameController.instance.StartCoroutine(EnsureAnimatorGoesToDeathStateCo(GetComponent<Animator>()));
        //disabled activated colliders & setup ragdoll stuff
        foreach (var c in MyExtensions.GetAllComponents<Collider>(transform.gameObject))
        {
            if (c != null)
                c.enabled = false;
        }

        if(enemyAiPath != null)
            enemyAiPath.enabled = false;

        StopAllCoroutines();
        // StartCoroutine runs the ragdoll body up to its first yield at once. The ragdoll is
        // therefore built while this component's fields are still usable, because Destroy only
        // takes effect at the end of the frame.
        HandleRagdollEffect(killingShotForce, hitInfo, damageDirection);
        HandleDeathEvents(hitInfo, damageDirection);

        allEnemies.RemoveAll(x => x.id == this.id);
        Destroy(this);

        // Boss teardown by type: a Ghast's parent object is destroyed at once. Banshee, Kelpie and
        // Shadow hide their skinned meshes and destroy the parent after 2 s.
        if (enemyStats.IsBossEnemy())
        {
            var bossEnemyStats = ((BossEnemyStats)enemyStats);
            if (bossEnemyStats.enemyType == EnemyType.Ghast)
            {
                Destroy(myTransform.parent.gameObject);
            }
            else if (bossEnemyStats.enemyType == EnemyType.Banshee || bossEnemyStats.enemyType == EnemyType.Kelpie || bossEnemyStats.enemyType == EnemyType.Shadow)
            {
                var renderers = myTransform.parent.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (var r in renderers)
                {
                    r.enabled = false;
                }
                Destroy(myTransform.parent.gameObject, 2f);
            }
        }
    }

    /// <summary>
    /// Applies to Blood Crawlers only. Every fixed step it checks that each animator layer is in a
    /// state tagged EnemyDeath and interrupts the animation controller when one is not, giving up
    /// after 3 s of fixed steps or when the animator is gone.
    /// </summary>
    IEnumerator EnsureAnimatorGoesToDeathStateCo(Animator animator)
    {
        
        if (!enemyStats.IsBossEnemy() && ((MinionEnemyStats) enemyStats).minionType == EnemyMinionType.BloodCrawler)
        {
            var animationController = GetComponent<EnemyAnimationController>();
			var hasPlayedDeathAnim = false;
			var elapsedTime = 0f;
			while (!hasPlayedDeathAnim && (animator != null && elapsedTime < 3f))
			{
				hasPlayedDeathAnim = true;
				for (int i = 0; i < animator.layerCount; i++)
				{
					if (!animator.GetCurrentAnimatorStateInfo(i).IsTag("EnemyDeath"))
					{
						hasPlayedDeathAnim = false;
						animationController.Interrupt(true);
						break;
					}
				}
				elapsedTime += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
		yield return null;
	}

    /// <summary>
    /// Only enemies with a ragdoll prefab get one. The force direction's y is replaced by the
    /// enemy's height above the player: an enemy at y = 3 and a player at y = 0 get y = 3, which
    /// pushes the ragdoll upward.
    /// </summary>
    private void HandleRagdollEffect(float killingShotForce, RaycastHit hitInfo, Vector3 damageDirection)
    {
        if(ragdollPrefab != null)
        {
            var temp = transform.position;
            damageDirection.y = temp.y - PlayerController.instance.transform.position.y;

            GameController.instance.StartCoroutine(HandleRagdollEffectCo(killingShotForce, hitInfo, damageDirection));
        }
    }

    /// <summary>
    /// Removes this enemy's colliders, spawns the ragdoll at the same pose and copies rotations
    /// onto joints on the EnemyJoints layer with matching names. It then pushes one rigidbody with
    /// an impulse of direction × force × the stats multiplier before destroying the enemy object.
    /// </summary>
    IEnumerator HandleRagdollEffectCo(float killingShotForce, RaycastHit hitInfo, Vector3 damageDirection)
    {
        MyExtensions.GetAllComponents<Collider>(transform.gameObject).ToList().ForEach(x => Destroy(x));
		var ragdoll = Instantiate(ragdollPrefab, transform.position, transform.rotation) as GameObject;
        Rigidbody closestRigidbody = null;
        var closest = Mathf.Infinity;
        foreach (var t in MyExtensions.GetAllComponents<Transform>(ragdoll.gameObject))
        {
            if (t.gameObject.layer != LayerMask.NameToLayer(Layers.EnemyJoints))
                continue;
            foreach (var t1 in MyExtensions.GetAllComponents<Transform>(transform.gameObject))
            {
                if (t1.gameObject.layer != LayerMask.NameToLayer(Layers.EnemyJoints))
                    continue;

                if (t.name == t1.name)
                {
                    t.rotation = t1.rotation;
                }
            }
        }
        foreach (var r in MyExtensions.GetAllComponents<Rigidbody>(ragdoll.gameObject))
        {
            // Without an override name, the rigidbody nearest the hit point receives the force. A
            // default hitInfo means none is chosen and no force is applied.
            if (enemyStats.ragdollHitJointOverride.Length == 0)
            {
                if (!hitInfo.Equals(new RaycastHit()))
                {
                    var distance = Vector3.Distance(hitInfo.point, r.position);
                    if (distance < closest)
                    {
                        closest = distance;
                        closestRigidbody = r;
                    }
                }
            }
            else
            {
                if (r.name == enemyStats.ragdollHitJointOverride)
                {
                    closestRigidbody = r;
                }
            }
        }
        damageDirection = damageDirection.normalized;
        if (closestRigidbody != null)
            closestRigidbody.AddForce(damageDirection * killingShotForce * enemyStats.ragdollForceMultiplier, ForceMode.Impulse);

        // The parent is captured now because this object is destroyed below, and the parent is
        // removed 3 s later.
        if (!enemyStats.IsBossEnemy() && ((MinionEnemyStats)enemyStats).minionType == EnemyMinionType.ShadowBeast)
        {
            var shadowBeastParentGo = transform.parent.gameObject;
            GameController.instance.ExecuteAfter(3f, () =>
            {
                if (shadowBeastParentGo != null)
                    Destroy(shadowBeastParentGo);
            });
        }
        Destroy(gameObject);
        yield return null;
    }

    /// <summary>
    /// Finds the generic event named "Death", plays its audio at the enemy and runs its spawns.
    /// Bullet spawns are placed at the hit point facing its normal, optionally snapped to the
    /// nearest joint or turned along the bullet direction. Other spawns are handed to the event
    /// controller.
    /// </summary>
    private void HandleDeathEvents(RaycastHit hitInfo, Vector3 damageDirection)
    {
        if (eventController == null || eventController.genericEvents == null)
            return;
        
        var deathEventData = eventController.genericEvents.FirstOrDefault(x => x.myEvent.name == "Death");
        if (deathEventData == null)
            return;

        foreach (var audioEvent in deathEventData.audioEvents)
        {
            MyEventController.PlayAudioEvent(audioEvent, myTransform.position);
        }

        foreach(var spawn in deathEventData.spawnEvents)
        {
            if (spawn.GetType() == typeof(MyBulletSpawnEventData))
            {
                var bulletSpawnData = (MyBulletSpawnEventData) spawn;
                var hitPoint = hitInfo.point;
                var normal = hitInfo.normal;
                if (bulletSpawnData.attachToJoint)
                {
                    // Compared against squared distances, so joints farther than about 100 units
                    // (√9999) from the hit are ignored.
                    var closest = 9999f;
                    foreach (var t in MyExtensions.GetAllComponents<Transform>(transform.FindChild("Root/COG")
                        .gameObject))
                    {
                        if(LayerMask.LayerToName(t.gameObject.layer) != Layers.EnemyJoints)
							continue;
						var distance = (t.position - hitInfo.point).sqrMagnitude;
                        if (distance < closest)
                        {
							closest = distance;
                            hitPoint = t.position;
                        }
                    }
                }
                if (bulletSpawnData.useBulletDirection)
                {
                    normal = damageDirection;
                }
                Instantiate(spawn.prefab, hitPoint, Quaternion.LookRotation(normal));
            }
            else
            {
                eventController.CreateSpawningEvent(spawn);
            }
        }
    }

    /// <summary>
    /// At zero or below it kills. Otherwise it shows the health bar if that setting is on.
    /// </summary>
    protected void CheckIfAlive(float killingShotForce, RaycastHit hitInfo, Vector3 damageDirection)
    {
        if (health <= 0)
        {
            WasKilled(killingShotForce, hitInfo, damageDirection);
        }
        else
        {
            if (LocalSettings.instance.localSettingsData.displayHealthBarsOn)
            {
                ShowHealthBar();
            }
        }
    }

    /// <summary>
    /// Paired with UnRegisterCallbacks, which WasKilled calls so the dead enemy stops reacting to
    /// room setup.
    /// </summary>
    protected virtual void RegisterCallbacks()
    {
        RoomController.instance.OnRoomsSetup += OnRoomsSetup;
    }

    protected void UnRegisterCallbacks()
    {
        RoomController.instance.OnRoomsSetup -= OnRoomsSetup;
    }

    /// <summary>
    /// Health may drop below zero. Damage numbers need both the user setting and the caller's flag.
    /// The damage material gets the lost fraction: 75 of 100 health left gives 0.25.
    /// </summary>
    private void RemoveHealth(float damage, bool wasCritical, bool showDamageNumbers)
    {
        health -= damage;

        if (LocalSettings.instance.localSettingsData.displayDamageNumbersOn)
        {
			if (showDamageNumbers)
			{
				UIController.instance.GetPanel<GameUIPanel>().ShowDamageNumber(myTransform, damageNumberRenderer, enemyStats.damageNumberOffset, damage, wasCritical);
			}
        }

        if (matDamageHandler != null)
			matDamageHandler.SetDamage(1f - GetHealthAsPercentage());
	}

    private float DistanceFromPlayer()
    {
        return Vector3.Distance(PlayerController.instance.transform.position, myTransform.position);
    }
    
    /// <summary>
    /// Refreshes the current room whenever RoomController finishes setting up rooms.
    /// </summary>
    void OnRoomsSetup()
    {
        UpdateCurrentRoomInfo();
    }

    /// <summary>
    /// Can go below 0 after lethal damage, because health is not clamped.
    /// </summary>
    private float GetHealthAsPercentage()
    {
        return health / maxHealth;
    }

    /// <summary>
    /// Minions create their health bar on first display. Bosses already have one from Start, and it
    /// is updated with the current health values.
    /// </summary>
    private void ShowHealthBar()
    {
        if (healthBar == null)
        {
            if (!enemyStats.IsBossEnemy())
            {
                healthBar = UIController.instance.GetPanel<GameUIPanel>().CreateEnemyHealthBar(false);
                healthBar.Setup(false, enemyStats);
            }
        }

        healthBar.ShowHealth(enemyStats.IsBossEnemy(), transform, damageNumberRenderer, enemyStats.healthbarOffset, health, maxHealth, GetHealthAsPercentage());
    }
}
