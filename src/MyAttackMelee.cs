/*
 * Runs one enemy melee attack as a NodeCanvas action in three timed phases: charge, lunge and
 * recovery. OnExecute sets up movement and the animator, then starts ChargeCo, or AttackCo if
 * there is no charge time, on the enemy's MonoBehaviour. ChargeCo hands off to AttackCo, which
 * moves the agent along a curve while the melee trigger is enabled. The hit callbacks deal damage
 * and may cut the lunge short through ProceedToRecovery, which then starts RecoverCo or ends the
 * action. The three coroutine fields record which phase is live, so OnStop can halt it and reset
 * the animator.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using System.Collections;

[Category("Prototype/Attacks")]
[Name("Attack Melee")]
public class MyAttackMelee : ActionTask
{
    /// <summary>
    /// When above zero, the enemy keeps following the target during the charge; at zero it stops
    /// moving and only turns in place.
    /// </summary>
    public BBParameter<float> chargeFollowSpeed = 3f;
    /// <summary>
    /// Turn rate in degrees per second; the stationary charge scales it by Time.deltaTime inside
    /// RotateTowards.
    /// </summary>
    public BBParameter<float> chargeFollowRotation = 360f;
    /// <summary>
    /// Zero or less skips the charge phase, so the dodge timing event is not raised either.
    /// </summary>
    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new Color(1f, 0.39f, 0.39f);
    /// <summary>
    /// When true, placeholder visuals are toggled instead of driving the animator.
    /// </summary>
    public BBParameter<bool> showPrototypeActions;
    /// <summary>
    /// Lets the impact event play even while the player is invulnerable from a dodge; it is also
    /// passed on to TakeDamage.
    /// </summary>
    public BBParameter<bool> undodgable;
    /// <summary>
    /// Full cone width in degrees; the agent snaps to face the player only if the player is within
    /// half of it. Zero disables snapping.
    /// </summary>
    public BBParameter<float> attackSnapAngle = 90f;
    public BBParameter<float> attackDistance = 0.3f;
    /// <summary>
    /// The lunge lasts attackTime plus attackRecoveryTime; the trigger is switched off for the last
    /// attackRecoveryTime seconds.
    /// </summary>
    public BBParameter<float> attackTime = 0.3f;
    public BBParameter<float> attackRecoveryTime = 0f;
    /// <summary>
    /// A separate phase after the lunge; zero or less ends the action as soon as the lunge
    /// finishes.
    /// </summary>
    public BBParameter<float> recoveryTime = 0.3f;
    public BBParameter<float> damage = 0f;
    public BBParameter<float> stabilityDamage = 0f;
    public MeleeAttackMotionType motionType;
    public MeleeAttackDestructionType destructionType;
    public MeleeAttackPlayerFeedbackType playerFeedbackType;
    /// <summary>
    /// Maps the fraction of lunge time elapsed to the fraction of attackDistance covered.
    /// </summary>
    public BBParameter<AnimationCurve> attackCurve;
    public int animMode;
    public int animState;
    public int animStateType;
    public MyEvent chargeEvent;
    public MyEvent attackEvent;
    public MyEvent recoverEvent;
    public MyEvent impactEvent;
    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;
    private Enemy enemy;
    private Transform target;
    /// <summary>
    /// Each coroutine field is non-null only while its phase runs; OnStop relies on this to know
    /// what to halt.
    /// </summary>
    private Coroutine chargeCoroutine;
    private Coroutine attackCoroutine;
    private Coroutine recoverCoroutine;
    /// <summary>
    /// Makes the player take damage at most once per execution, even if the trigger reports several
    /// contacts.
    /// </summary>
    private bool hasAttackColliderHitPlayer;
    private CharacterController characterController;
    /// <summary>
    /// Animator mode in place before the attack, restored when recovery starts.
    /// </summary>
    private int previousAnimMode;
    /// <summary>
    /// Raised shortly before the charge ends. The empty delegate lets it be invoked with no
    /// subscribers.
    /// </summary>
    public static OnAttackDodgeTimingEvent OnAttackDodgeTiming = delegate { };
    public delegate void OnAttackDodgeTimingEvent();

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        // The target transform is read from the blackboard once here and reused by every later
        // execution.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();
        if (agent.GetComponent<CharacterController>() != null)
        {
            characterController = agent.GetComponent<CharacterController>();
        }
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        if (enemy == null)
            return;

        if (animationController != null)
        {
            previousAnimMode = animationController.GetAnimatorMode();
        }

        // Reset on every run so each attack can hit the player again.
        hasAttackColliderHitPlayer = false;

        if (chargeEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(chargeEvent);
        }

        if (chargeFollowSpeed.value > 0f)
        {
            if (enemy.HasMovement())
            {
                enemy.FollowTarget(target, chargeFollowSpeed.value, chargeFollowRotation.value);
            }
        }
        else
        {
            enemy.StopAllAction();
        }

        // Sets the attack pose before the charge starts; AttackCo later calls Continue to move the
        // animation on.
        if (!showPrototypeActions.value && animationController != null)
        {
            animationController.SetAnimatorMode(animMode);
            animationController.SetAnimatorState(animState);
            animationController.SetAnimatorStateType(animStateType);
            animationController.ForceUpdateAnimator();
        }

        if (chargeTime.value > 0f)
        {
            // Phases run on the enemy's MonoBehaviour, so they must also be stopped through
            // enemy.StopCoroutine.
            chargeCoroutine = enemy.StartCoroutine(ChargeCo());
        }
        else
        {
            attackCoroutine = enemy.StartCoroutine(AttackCo());
        }

        enemy.lastAttackLocation = agent.transform.position;
        enemy.isInAttackingNode = true;
    }

    IEnumerator ChargeCo()
    {
        // Started on the task itself and not stored in a field, so OnStop does not halt it.
        StartCoroutine(DodgeTutorialTimingCo());

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.attackMeleeChargeVisual.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor.value);
            enemyActions.attackMeleeChargeVisual.SetActive(true);
        }

        if (chargeFollowSpeed.value > 0f)
        {
            // In follow mode, movement was already started in OnExecute, so the charge only has to
            // wait.
            yield return new WaitForSeconds(chargeTime.value);
        }
        else
        {
            float timeElapsed = 0f;
            Quaternion startRot = agent.transform.rotation;

            while (timeElapsed < chargeTime.value)
            {
                Vector3 targetDir = target.position - agent.transform.position;
                // Dropping the height difference keeps the turn around the vertical axis only.
                targetDir.y = 0;
                Quaternion lookRotation = Quaternion.LookRotation(targetDir);
                agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, lookRotation, chargeFollowRotation.value * Time.deltaTime);
                // Time is counted in fixed steps, because the loop yields once per physics step.
                timeElapsed += Time.fixedDeltaTime;

                yield return new WaitForFixedUpdate();
            }
        }

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.attackMeleeChargeVisual.SetActive(false);
        }

        // Hands off directly to the attack phase and clears the charge handle, so only one phase
        // is ever marked as running.
        attackCoroutine = enemy.StartCoroutine(AttackCo());
        chargeCoroutine = null;
    }

    IEnumerator DodgeTutorialTimingCo()
    {
        // Fires 0.25 s before the charge ends; for example, a 0.3 s charge raises it after 0.05 s.
        yield return new WaitForSeconds(chargeTime.value - .25f);
        OnAttackDodgeTiming();
    }

    IEnumerator AttackCo()
    {
        // Cancels the charge-time following so the lunge alone moves the agent.
        enemy.StopAllAction();

        if (attackEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(attackEvent);
        }

        if (showPrototypeActions.value)
        {
            if (enemyActions != null)
            {
                enemyActions.attackMeleeVisual.SetActive(true);
            }
        }
        else if (animationController != null)
        {
            animationController.Continue();
        }

        // The damage sent to the trigger is the base value times the boss multiplier times the
        // global setting; for example, 10 × 1.5 × 2 gives 30.
        if (enemyActions != null)
        {
            float multiplier = 1;
            if (enemy.enemyStats.IsBossEnemy())
            {
                multiplier = ((BossEnemyStats)enemy.enemyStats).damageMultiplier;
            }

            enemyActions.EnableMeleeAttackTrigger(damage.value * multiplier * Singleton<GameSettings>.instance.EnemyDamageMultiplier, destructionType, OnAttackColliderHit, OnAttackWallColliderHit);
        }

        // The snap check uses the PlayerController position, not the blackboard target.
        Vector3 directionToPlayer = Singleton<PlayerController>.instance.transform.position - agent.transform.position;
        float angle = Vector3.Angle(agent.transform.forward, directionToPlayer);

        // Example: with a 90 degree cone, an angle of 30 gives 60 < 90, so the agent snaps; an
        // angle of 50 gives 100, so it does not.
        if (attackSnapAngle.value != 0 && angle * 2 < attackSnapAngle.value)
        {
            agent.transform.LookAt2D(Singleton<PlayerController>.instance.transform.position);
        }

        // The end point is fixed once, along the facing direction after any snap.
        Vector3 targetPosition = agent.transform.position + (agent.transform.forward * attackDistance.value);
        Vector3 startPosition = agent.transform.position;
        float attackAndAttackRecoveryTime = attackTime.value + attackRecoveryTime.value;
        // elapsedTime counts down from the total lunge duration to zero.
        float elapsedTime = attackAndAttackRecoveryTime;

        Vector3 charMovePosition = startPosition;
        Vector3 prevCharMovePosition = startPosition;
        bool hasAttackRecoveryExecuted = false;

        while (elapsedTime > 0)
        {
            // With no distance, the agent neither moves nor switches the trigger off early; the
            // trigger stays on until ProceedToRecovery.
            if (attackDistance.value > 0f)
            {
                // Runs once, when the remaining time drops below the recovery window. For example,
                // 0.3 + 0.2 gives a 0.5 s total, and this fires after about 0.3 s.
                if (attackRecoveryTime.value > 0f && !hasAttackRecoveryExecuted && elapsedTime < attackRecoveryTime.value)
                {
                    hasAttackRecoveryExecuted = true;

                    if (enemyActions != null)
                    {
                        enemyActions.attackMeleeVisual.SetActive(false);
                        enemyActions.DisableMeleeAttackTrigger();
                    }

                    if (!showPrototypeActions.value && animationController != null)
                    {
                        animationController.Continue();
                    }
                }

                // Rises from 0 toward 1; for example, a total of 0.5 with 0.4 remaining gives 0.2.
                // The loop exits before the fraction reaches 1.
                float journeyFraction = (attackAndAttackRecoveryTime - elapsedTime) / attackAndAttackRecoveryTime;
                charMovePosition = Vector3.Lerp(startPosition, targetPosition, attackCurve.value.Evaluate(journeyFraction));
                // Only the step since the last frame is applied, so CharacterController.Move can
                // resolve collisions each step.
                Vector3 offset = charMovePosition - prevCharMovePosition;
                prevCharMovePosition = charMovePosition;
                if (characterController != null)
                {
                    characterController.Move(offset);
                }
                else
                {
                    agent.transform.position += offset;
                }
            }

            elapsedTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Reached when the lunge runs its full length without a contact that stops it.
        ProceedToRecovery();
        attackCoroutine = null;
    }

    private void OnAttackColliderHit(Collider coll)
    {
        // Only the first player contact in this execution counts.
        if (coll.CompareTag(Tags.Player) && !hasAttackColliderHitPlayer)
        {
            hasAttackColliderHitPlayer = true;
            // The evasion roll happens here, once per hit; its result is passed to TakeDamage.
            bool isEvaded = Random.value < Singleton<PlayerStats>.instance.GetEvasionChance(enemy.enemyStats);

            // The impact event needs the hit to land on a player who is not invulnerable, and
            // either not dodging or the attack being undodgable.
            if (impactEvent != null && !isEvaded && !Singleton<PlayerController>.instance.IsInvulnerable())
            {
                if (!Singleton<PlayerController>.instance.IsInvulnerableFromDodge() || undodgable.value)
                {
                    agent.GetComponent<MyEventController>().PlayEvent(impactEvent);
                }
            }

            // A horizontal enemy-to-player direction, passed to TakeDamage.
            Vector3 dirFromEnemyToPlayer = target.transform.position - agent.transform.position;
            dirFromEnemyToPlayer.y = 0;

            float multiplier = 1;
            if (enemy.enemyStats.IsBossEnemy())
            {
                multiplier = ((BossEnemyStats)enemy.enemyStats).damageMultiplier;
            }

            // Called even on an evaded hit; isEvaded is passed in alongside the damage.
            Singleton<PlayerController>.instance.TakeDamage(damage.value * multiplier * Singleton<GameSettings>.instance.EnemyDamageMultiplier, enemy, undodgable.value, playerFeedbackType, dirFromEnemyToPlayer, -1f, false, stabilityDamage.value, null, isEvaded, false);

            if (motionType.HasFlag(MeleeAttackMotionType.StopOnPlayerContact))
            {
                ProceedToRecovery();
            }
        }

        // Checked separately from the player branch, so a single collider could pass both checks.
        if (coll.gameObject.GetComponent<BreakableObject>() != null)
        {
            if (destructionType.HasFlag(MeleeAttackDestructionType.BreakFurniture))
            {
                coll.gameObject.GetComponent<BreakableObject>().Break();
            }

            if (motionType.HasFlag(MeleeAttackMotionType.StopOnFurnitureContact))
            {
                ProceedToRecovery();
            }
        }
    }

    private void OnAttackWallColliderHit(Collider coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Walls) || coll.gameObject.layer == LayerMask.NameToLayer(Layers.Doors))
        {
            if (destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
            {
                // Walls and doors get a BreakableObject added when hit, so they can be broken
                // right away.
                coll.gameObject.AddComponent<BreakableObject>();
                coll.gameObject.GetComponent<BreakableObject>().Break();
            }

            if (motionType.HasFlag(MeleeAttackMotionType.StopOnWallContact))
            {
                ProceedToRecovery();
            }
        }
    }

    /// <summary>
    /// Reached from the hit callbacks during the lunge or from AttackCo when the lunge ends. It
    /// clears attackCoroutine so OnStop no longer treats the attack as running.
    /// </summary>
    private void ProceedToRecovery()
    {
        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }

        if (enemyActions != null)
        {
            enemyActions.attackMeleeVisual.SetActive(false);
            enemyActions.DisableMeleeAttackTrigger();
        }

        if (recoveryTime.value > 0f)
        {
            recoverCoroutine = enemy.StartCoroutine(RecoverCo());
        }
        else
        {
            EndAction();
        }
    }

    IEnumerator RecoverCo()
    {
        // Puts the animator back to its pre-attack mode and a neutral state for the recovery
        // phase.
        if (!showPrototypeActions.value && animationController != null)
        {
            animationController.SetAnimatorMode(previousAnimMode);
            animationController.SetAnimatorState(0);
            animationController.SetAnimatorStateType(0);
            animationController.Continue(false);
            animationController.ForceUpdateAnimator();
        }

        if (recoverEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(recoverEvent);
        }

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(true);
        }

        // EndAction runs only after the full recovery wait, unless OnStop stops this coroutine
        // first.
        yield return new WaitForSeconds(recoveryTime.value);

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(false);
        }

        recoverCoroutine = null;
        EndAction();
    }

    protected override void OnStop()
    {
        base.OnStop();

        // Captured before the handles are cleared, because the Break trigger depends on whether a
        // phase was cut short.
        bool wasPhaseRunning = chargeCoroutine != null || attackCoroutine != null || recoverCoroutine != null;

        if (chargeCoroutine != null)
        {
            enemy.StopCoroutine(chargeCoroutine);
            chargeCoroutine = null;
        }

        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
            attackCoroutine = null;

            if (enemyActions != null)
            {
                enemyActions.attackMeleeVisual.SetActive(false);
                enemyActions.DisableMeleeAttackTrigger();
            }
        }

        if (recoverCoroutine != null)
        {
            enemy.StopCoroutine(recoverCoroutine);
            recoverCoroutine = null;
        }

        // When the agent is dead, the animator reset is skipped and isInAttackingNode is left
        // unchanged.
        if (blackboard.GetValue<bool>("Dead"))
        {
            return;
        }

        if (animationController != null)
        {
            animationController.SetAnimatorState(0, true);
            animationController.SetAnimatorStateType(0, true);

            if (wasPhaseRunning)
            {
                // The Break trigger fires only when the task is stopped while a phase is still
                // running.
                animationController.SetTrigger(AnimationTriggerType.Break.ToString(), true);
            }
        }

        enemy.isInAttackingNode = false;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // The ray starts 2 units above the agent and is 5 units long, so it finds floor up to 3
        // units below the agent.
        RaycastHit floorHit;
        // Stay on floor if attacking from the air
        if (Physics.Raycast(agent.transform.position + (Vector3.up * 2f), Vector3.down, out floorHit, 5f, LayerMask.GetMask(Layers.Floor)))
        {
            Vector3 pos = agent.transform.position;
            pos.y = floorHit.point.y;
            agent.transform.position = pos;
        }
    }
}
