/*
 * Runs one telegraphed area attack for an enemy as a chain of coroutines hosted on the Enemy
 * component: an optional turn toward the target, a backward charge while a marker shrinks, then a
 * forward lunge started together with a growing damage zone, and finally a recovery pause before
 * EndAction. Each phase starts the next and clears its own handle field, and ProceedToRecovery and
 * OnStop read those handles to cut a phase short. Hits reported by the zone trigger go to
 * OnAttackColliderHit, which damages the player at most once per execution and can end the attack
 * early.
 */
using UnityEngine;
using System.Collections;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Name("Attack Melee AOE")]
[Category("Prototype/Attacks")]
public class MyAttackMeleeAoe : ActionTask
{
    /// <summary>
    /// When true, the prototype marker objects on EnemyPrototypeActions are shown and tinted and
    /// the animator is left alone; when false, the animator mode, state and Continue calls are
    /// driven instead.
    /// </summary>
    public BBParameter<bool> showPrototypeActions;

    /// <summary>
    /// Turn rate passed to Quaternion.RotateTowards in degrees per second; each physics step turns
    /// by this times Time.fixedDeltaTime, so the default 0.5 at a 0.02 s step gives 0.01 degrees.
    /// </summary>
    public BBParameter<float> preChargeRotSpeed = 0.5f;
    /// <summary>
    /// The pre-charge turn ends once the remaining angle to the target is at or below this many
    /// degrees.
    /// </summary>
    public BBParameter<float> preChargeRotAngle = 5f;
    public BBParameter<bool> preChargeRotation;

    /// <summary>
    /// Distance the enemy backs off, opposite its facing, during the charge.
    /// </summary>
    public BBParameter<float> chargeDistance = 0.3f;
    /// <summary>
    /// At zero or less OnExecute skips the charge, unless preChargeRotation is set, in which case
    /// ChargeCo still runs after the turn.
    /// </summary>
    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new Color(1f, 0.39f, 0.39f);
    public BBParameter<AnimationCurve> attackCurve;

    public BBParameter<float> attackDistance = 0.3f;
    public BBParameter<float> attackTime = 0.3f;

    /// <summary>
    /// Full zone size on all three axes: the zone visual and trigger grow from zero to (d, d, d),
    /// and the charge marker shrinks from it.
    /// </summary>
    public BBParameter<float> attackAoeDistance = 2f;
    public BBParameter<float> attackAoeGrowTime = 0.3f;
    public BBParameter<AnimationCurve> attackAoeGrowCurve;
    /// <summary>
    /// Seconds the fully grown zone stays armed before the trigger is disabled.
    /// </summary>
    public BBParameter<float> attackAoeDuration = 0.5f;
	public BBParameter<Color> attackAoeColor;

	public BBParameter<bool> undodgable;
	public MeleeAttackMotionType motionType;
	public MeleeAttackDestructionType destructionType;
	public MeleeAttackPlayerFeedbackType playerFeedbackType;
	public BBParameter<float> damage = 0f;
    public BBParameter<float> stabilityDamage = 0f;

    public BBParameter<float> recoveryTime = 0.3f;

	/// <summary>
	/// Applied in OnExecute when prototype visuals are off; RecoverCo later restores the saved mode
	/// and sets state and state type back to zero.
	/// </summary>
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
    /// Each phase nulls its own handle when it hands off, so a non-null handle means that phase is
    /// still live.
    /// </summary>
    private Coroutine chargeCoroutine;
	private Coroutine rotateTowardsCoroutine;
    private Coroutine attackCoroutine;
    private Coroutine attackAoeCoroutine;
    private Coroutine recoverCoroutine;

    /// <summary>
    /// Both reset in OnExecute: the first limits player damage to one hit per execution, the second
    /// lets ProceedToRecovery run only once.
    /// </summary>
    private bool hasAttackColliderHitPlayer;
    private bool isRecovering;
	/// <summary>
	/// Mode read before this attack overrides it, put back by RecoverCo.
	/// </summary>
	private int previousAnimMode;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        // The blackboard Target must already hold a GameObject at init, since its transform is
        // read at once and cached.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        // With no Enemy there is nothing to host the coroutines, so no phase starts.
        if (enemy == null)
        {
            return;
        }
		if (animationController != null)
		{
			// Read before SetAnimatorMode below so RecoverCo can restore the original mode.
			previousAnimMode = animationController.GetAnimatorMode();
		}

		hasAttackColliderHitPlayer = false;
		isRecovering = false;

        enemy.StopAllAction();

        if (!showPrototypeActions.value)
        {
			if (animationController != null)
			{
				animationController.SetAnimatorMode(animMode);
				animationController.SetAnimatorState(animState);
				animationController.SetAnimatorStateType(animStateType);
				animationController.ForceUpdateAnimator();
			}
        }

		// Three entry paths: turn then charge, charge alone, or lunge and zone together when
		// chargeTime is zero or less.
		if(preChargeRotation.value)
		{
			rotateTowardsCoroutine = enemy.StartCoroutine(RotateTowardsTargetCo());
		}
		else 
		{
			if(chargeTime.value > 0) 
			{
				chargeCoroutine = enemy.StartCoroutine(ChargeCo());
			}
			else
				
			{
				attackCoroutine = enemy.StartCoroutine(AttackCo());
				attackAoeCoroutine = enemy.StartCoroutine(AttackAoeCo());
			}
		}

        // Cleared by OnStop unless the agent is dead.
        enemy.isInAttackingNode = true;
    }

    /// <summary>
    /// Recomputes the flattened direction every physics step, so the agent turns only about the
    /// vertical axis and follows a moving target; once within preChargeRotAngle it starts ChargeCo
    /// whatever chargeTime is.
    /// </summary>
    private IEnumerator RotateTowardsTargetCo()
	{
        Vector3 targetDirection = new Vector3(target.position.x, agent.transform.position.y, target.position.z) - agent.transform.position;
		Quaternion lookRotation = Quaternion.LookRotation(targetDirection);
        while (Quaternion.Angle(agent.transform.rotation, lookRotation) > preChargeRotAngle.value)
		{
            targetDirection = new Vector3(target.position.x, agent.transform.position.y, target.position.z) - agent.transform.position;
			lookRotation = Quaternion.LookRotation(targetDirection);
			agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, lookRotation, preChargeRotSpeed.value * Time.fixedDeltaTime);

            yield return new WaitForFixedUpdate();
        }
		chargeCoroutine = enemy.StartCoroutine(ChargeCo());
		rotateTowardsCoroutine = null;
	}

    /// <summary>
    /// Backs the agent away while the marker shrinks from full zone size to zero, then starts the
    /// lunge and the zone in the same frame.
    /// </summary>
    private IEnumerator ChargeCo()
    {
        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeChargeVisual.SetActive(true);
			enemyActions.attackMeleeAoeChargeVisual.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor.value);
        }

		if (chargeEvent != null)
		{
			agent.GetComponent<MyEventController>().PlayEvent(chargeEvent);
		}

        Vector3 startAoePosition = Vector3.zero;
        Vector3 targetAoePosition = new Vector3(attackAoeDistance.value, attackAoeDistance.value, attackAoeDistance.value);

        // The goal lies behind the agent: position minus forward times chargeDistance.
        Vector3 targetPosition = agent.transform.position - (agent.transform.forward * chargeDistance.value);
        // Example: chargeDistance 0.3 over chargeTime 0.3 gives 1 unit per second, so each 0.02 s
        // physics step passes 0.02 to MoveTowards.
        float chargeSpeed = chargeDistance.value / chargeTime.value;
        // Counts down, so normalizedTime runs from 0 upward and stays below 1 on the last step;
        // with 0.3 s and 0.02 s steps it goes 0, 0.067 and so on to about 0.93.
        float elapsedTime = chargeTime.value;
        while (elapsedTime > 0f)
        {
            float normalizedTime = (chargeTime.value - elapsedTime) / chargeTime.value;
            // The scale is written every step even when the marker is hidden.
            enemyActions.attackMeleeAoeChargeVisual.transform.localScale = Vector3.Lerp(targetAoePosition, startAoePosition, normalizedTime);

            agent.transform.MoveTowards(targetPosition, chargeSpeed * Time.fixedDeltaTime);

            elapsedTime -= Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeChargeVisual.SetActive(false);
        }

        attackCoroutine = enemy.StartCoroutine(AttackCo());
        attackAoeCoroutine = enemy.StartCoroutine(AttackAoeCo());
        chargeCoroutine = null;
    }

    /// <summary>
    /// Lunges forward attackDistance along attackCurve, then releases the animator with
    /// Continue(true) when prototype visuals are off.
    /// </summary>
    private IEnumerator AttackCo()
    {
		if (attackEvent != null)
		{
			agent.GetComponent<MyEventController>().PlayEvent(attackEvent);
		}

        // Both ends are fixed at the start, so target movement during the lunge is ignored.
        Vector3 targetPosition = agent.transform.position + (agent.transform.forward * attackDistance.value);
		Vector3 startPosition = agent.transform.position;
		float elapsedTime = attackTime.value;
		while (elapsedTime > 0f)
		{
			float normalizedTime = (attackTime.value - elapsedTime) / attackTime.value;
			// Vector3.Lerp clamps t to [0,1], so curve values outside that range stop at either
			// end instead of overshooting.
			agent.transform.position = Vector3.Lerp(startPosition, targetPosition, attackCurve.value.Evaluate(normalizedTime));

			elapsedTime -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

        if (!showPrototypeActions.value)
        {
			if (animationController != null)
			{
				animationController.Continue(true);
			}
        }
        attackCoroutine = null;
    }

    /// <summary>
    /// Arms the damage trigger, grows it and its visual along attackAoeGrowCurve, holds it for
    /// attackAoeDuration, then disarms it and hands off to ProceedToRecovery.
    /// </summary>
    private IEnumerator AttackAoeCo()
    {
        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeVisual.SetActive(true);
            enemyActions.attackMeleeAoeVisual.GetComponent<Renderer>().material.SetColor("_Tint", attackAoeColor.value);
        }
		else if (animationController != null)
		{
			animationController.Continue(true);
		}

		// Example: damage 10 with a boss multiplier of 1.5 and a global multiplier of 1 gives 15;
		// non-boss enemies keep 1. OnAttackColliderHit recomputes the same value for TakeDamage.
		float damageMulti = 1f;
		if(enemy.enemyStats.IsBossEnemy())
		{
			var bossStats = (BossEnemyStats)enemy.enemyStats;
			damageMulti = bossStats.damageMultiplier;
		}

		// OnAttackColliderHit is the callback for every collider the trigger touches.
		enemyActions.EnableMeleeAoeAttackTrigger(damage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier, destructionType, OnAttackColliderHit);

        Vector3 startPosition = Vector3.zero;
        Vector3 targetPosition = new Vector3(attackAoeDistance.value, attackAoeDistance.value, attackAoeDistance.value);

        float elapsedTime = attackAoeGrowTime.value;
        while (elapsedTime > 0f)
        {
            float normalizedTime = (attackAoeGrowTime.value - elapsedTime) / attackAoeGrowTime.value;
            // Visual and trigger use the same curve value, so the shown zone matches the damage
            // area.
            enemyActions.attackMeleeAoeVisual.transform.localScale = Vector3.Lerp(startPosition, targetPosition, attackAoeGrowCurve.value.Evaluate(normalizedTime));
            enemyActions.attackMeleeAoeTrigger.transform.localScale = Vector3.Lerp(startPosition, targetPosition, attackAoeGrowCurve.value.Evaluate(normalizedTime));

            elapsedTime -= Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(attackAoeDuration.value);

        enemyActions.DisableMeleeAoeAttackTrigger();

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeVisual.SetActive(false);
        }

        // Cleared before ProceedToRecovery so that call neither stops this coroutine nor disables
        // the trigger again.
        attackAoeCoroutine = null;

        ProceedToRecovery();
    }

    /// <summary>
    /// The player, breakable and wall checks are separate ifs, so one collider can match more than
    /// one of them.
    /// </summary>
    private void OnAttackColliderHit(Collider coll)
    {
		if (coll.CompareTag(Tags.Player) && !hasAttackColliderHitPlayer)
        {
            hasAttackColliderHitPlayer = true;
			// Random.value is in [0,1], so an evasion chance of 0.2 evades about one roll in five.
			bool evaded = Random.value < Singleton<PlayerStats>.instance.GetEvasionChance(enemy.enemyStats);
			// The impact event plays only for a hit that was not evaded, not blocked by
			// invulnerability, and either not covered by a dodge or undodgable; TakeDamage below
			// is called in every case, with evaded and undodgable passed on.
			if (impactEvent != null && !evaded && !Singleton<PlayerController>.instance.IsInvulnerable())
			{
				if (!Singleton<PlayerController>.instance.IsInvulnerableFromDodge() || undodgable.value)
				{
					agent.GetComponent<MyEventController>().PlayEvent(impactEvent);
				}
			}
            // Hit direction from enemy to target, flattened onto the horizontal plane.
            var dir = target.transform.position - agent.transform.position;
            dir.y = 0f;

			float damageMulti = 1f;
			if(enemy.enemyStats.IsBossEnemy())
			{
				var bossStats = (BossEnemyStats)enemy.enemyStats;
				damageMulti = bossStats.damageMultiplier;
			}

			Singleton<PlayerController>.instance.TakeDamage(damage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier, enemy, undodgable.value, playerFeedbackType, dir, -1f, false, stabilityDamage.value, null, evaded);

			if(motionType.HasFlag(MeleeAttackMotionType.StopOnPlayerContact))
			{
				ProceedToRecovery();
			}
        }

        if (coll.gameObject.GetComponent<BreakableObject>() != null)
        {
			if(destructionType.HasFlag(MeleeAttackDestructionType.BreakFurniture))
			{
				coll.gameObject.GetComponent<BreakableObject>().Break();
			}

			if(motionType.HasFlag(MeleeAttackMotionType.StopOnFurnitureContact))
			{
				ProceedToRecovery();
			}
        }

        // Walls with BreakWalls get a BreakableObject added on the spot and broken at once.
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Walls))
        {
			if(destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
			{
				coll.gameObject.AddComponent<BreakableObject>();
				coll.gameObject.GetComponent<BreakableObject>().Break();
			}

			if(motionType.HasFlag(MeleeAttackMotionType.StopOnWallContact))
			{
				ProceedToRecovery();
			}
        }
    }

    /// <summary>
    /// Can run from the zone's end and from contact stops; only the first call in one attack
    /// starts recovery.
    /// </summary>
    private void ProceedToRecovery()
    {
        if (isRecovering)
        {
            return;
        }
        isRecovering = true;

        // A lunge still under way stops where it stands.
        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }
        // A zone cut short won't reach its own cleanup, so its trigger is disabled and its visual
        // hidden here.
        if (attackAoeCoroutine != null)
        {
            enemy.StopCoroutine(attackAoeCoroutine);
            attackAoeCoroutine = null;
            enemyActions.DisableMeleeAoeAttackTrigger();
            if (showPrototypeActions.value)
            {
                enemyActions.attackMeleeAoeVisual.SetActive(false);
            }
        }
        enemyActions.attackMeleeVisual.SetActive(false);

		// At zero or less the action ends at once, skipping the animator restore in RecoverCo.
		if (recoveryTime.value > 0f)
		{
			recoverCoroutine = enemy.StartCoroutine(RecoverCo());
		}
		else
		{				
			EndAction();
		}
    }

    /// <summary>
    /// Restores the saved animator mode, zeroes state and state type, plays the recover event,
    /// waits recoveryTime, then ends the action.
    /// </summary>
    private IEnumerator RecoverCo()
	{
        if (!showPrototypeActions.value)
        {
			if (animationController != null)
			{
				animationController.SetAnimatorMode(previousAnimMode);
				animationController.SetAnimatorState(0);
				animationController.SetAnimatorStateType(0);
				animationController.Continue(false);
				animationController.ForceUpdateAnimator();
			}
        }

		if (recoverEvent != null)
		{
			agent.GetComponent<MyEventController>().PlayEvent(recoverEvent);
		}

        if (showPrototypeActions.value)
        {
			if (enemyActions != null)
			{
	            enemyActions.statusEffect.SetActive(true);
			}
        }

        yield return new WaitForSeconds(recoveryTime.value);

        if (showPrototypeActions.value)
        {
			if (enemyActions != null)
			{
	            enemyActions.statusEffect.SetActive(false);
			}
        }

        // Cleared before EndAction, so a normal finish leaves no handle set and OnStop fires no
        // Break trigger.
        recoverCoroutine = null;

		EndAction();
	}

    protected override void OnStop()
    {
        base.OnStop();

        // Captured before the handles are cleared below; true only if the action stops while a
        // phase is still live.
        bool wasPhaseRunning = chargeCoroutine != null || rotateTowardsCoroutine != null || attackCoroutine != null || attackAoeCoroutine != null || recoverCoroutine != null;

        if (chargeCoroutine != null)
        {
            enemy.StopCoroutine(chargeCoroutine);
            chargeCoroutine = null;
        }

        if (rotateTowardsCoroutine != null)
        {
            enemy.StopCoroutine(rotateTowardsCoroutine);
            rotateTowardsCoroutine = null;
        }

        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }

        if (attackAoeCoroutine != null)
        {
            enemy.StopCoroutine(attackAoeCoroutine);
            attackAoeCoroutine = null;
            enemyActions.DisableMeleeAoeAttackTrigger();
        }

        if (recoverCoroutine != null)
        {
            enemy.StopCoroutine(recoverCoroutine);
            recoverCoroutine = null;
        }

        // On a dead agent this returns before touching the animator, leaving isInAttackingNode
        // set.
        if (blackboard.GetValue<bool>("Dead"))
        {
            return;
        }
			
		if (animationController != null)
		{
            animationController.SetAnimatorState(0);
            animationController.SetAnimatorStateType(0);
			animationController.ForceUpdateAnimator();

			if (wasPhaseRunning)
			{
				// Break trigger only for an attack interrupted mid-phase.
				animationController.SetTrigger(AnimationTriggerType.Break.ToString(), true);
			}
		}

        enemy.isInAttackingNode = false;
    }
}
