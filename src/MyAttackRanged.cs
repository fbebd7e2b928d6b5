/*
 * Runs one ranged attack for an enemy as coroutines hosted on the Enemy component: a charge that
 * follows or turns toward the target, one projectile fired through EnemyPrototypeActions, then a
 * recovery pause before EndAction. OnExecute starts following and sets the animator, ChargeCo
 * hands off to AttackCo, and AttackCo calls ProceedToRecovery after shootTime. Projectile contacts
 * come back through OnAttackColliderHit, which damages the player at most once per execution and
 * may destroy the projectile. OnStop stops any live phase and resets the animator unless the
 * blackboard reports the agent dead.
 */
using UnityEngine;
using System.Collections;
using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Name("Attack Ranged")]
[Category("Prototype/Attacks")]
public class MyAttackRanged : ActionTask
{
    public BBParameter<bool> showPrototypeActions;

    /// <summary>
    /// Passed to FollowTarget and also picks the charge mode: above zero the charge only waits, at
    /// zero or below it turns in place.
    /// </summary>
    public BBParameter<float> chargeFollowSpeed = 3f;
    /// <summary>
    /// Degrees per second, used for the in-place charge turn and passed to FollowTarget.
    /// </summary>
    public BBParameter<float> chargeFollowRotation = 360f;

    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new Color(1f, 0.39f, 0.39f);

    public BBParameter<float> shootTime = 0.3f;
    /// <summary>
    /// Joint the shot is aimed from, looked up under the agent's parent and passed to
    /// FireRangedAttack; an empty string aims from the agent's own transform.
    /// </summary>
    public string jointAttacher = "COG";
    public BBParameter<float> projectileSpeed = 10f;
    public BBParameter<float> projectileHomingRotation = 10f;
    public BBParameter<bool> shootAtTarget;
    /// <summary>
    /// Largest allowed angle in degrees between the agent's facing and the shot; zero or less means
    /// no limit.
    /// </summary>
    public BBParameter<float> shootAtTargetMaxAngle;

    public BBParameter<bool> undodgable;
    /// <summary>
    /// These stop flags decide when the projectile is destroyed on contact, not when the attack
    /// ends.
    /// </summary>
    public MeleeAttackMotionType projectileMotionType;
    public MeleeAttackDestructionType destructionType;
    public MeleeAttackPlayerFeedbackType playerFeedbackType;
    public EnemyAttackType enemyAttackType;
    public BBParameter<float> projectileDamage = 0f;
    public BBParameter<float> projectileStabilityDamage = 0f;

    public BBParameter<float> recoveryTime = 0.3f;

	/// <summary>
	/// Applied in OnExecute when prototype visuals are off; RecoverCo restores the saved mode and
	/// zeroes state and state type.
	/// </summary>
	public int animMode;
	public int animState;
	public int animStateType;
	public MyEvent chargeEvent;
	public MyEvent attackEvent;
	public MyEvent recoverEvent;
	public MyEvent impactEvent;
    public BBParameter<GameObject> projectile;
    public BBParameter<GameObject> projectileImpactPrefab;

    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;
    private Enemy enemy;
    private Transform target;
    private Coroutine chargeCoroutine;
    private Coroutine attackCoroutine;
    private Coroutine recoverCoroutine;

    /// <summary>
    /// Reset only in OnExecute, so across every projectile from one execution the player is damaged
    /// once.
    /// </summary>
    private bool hasAttackColliderHitPlayer;
	private int previousAnimMode;
    private GameObject currentProjectileGo;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        // The blackboard Target must already hold a GameObject at init.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        if (enemy == null)
        {
            return;
        }
		if (animationController != null)
		{
			previousAnimMode = animationController.GetAnimatorMode();
		}

        hasAttackColliderHitPlayer = false;

        if (chargeEvent != null)
        {
			agent.GetComponent<MyEventController>().PlayEvent(chargeEvent);
        }

		// Only enemies with movement follow the target during the charge.
		if (enemy.HasMovement())
		{
			enemy.FollowTarget(target, chargeFollowSpeed.value, chargeFollowRotation.value);
		}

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

        // A chargeTime of zero or less fires at once.
        if (chargeTime.value > 0)
        {
            chargeCoroutine = enemy.StartCoroutine(ChargeCo());
        }
        else
        {
            attackCoroutine = enemy.StartCoroutine(AttackCo());
        }

        enemy.isInAttackingNode = true;
    }

    /// <summary>
    /// Shows the charge marker, then either waits chargeTime while FollowTarget tracks, or turns
    /// the agent in place toward the flattened target direction each physics step until chargeTime
    /// has passed.
    /// </summary>
    private IEnumerator ChargeCo()
    {
        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.attackMeleeChargeVisual.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor.value);
            enemyActions.attackMeleeChargeVisual.SetActive(true);
        }

        if (chargeFollowSpeed.value > 0f)
        {
            yield return new WaitForSeconds(chargeTime.value);
        }
        else
        {
            float timeElapsed = 0f;

            Quaternion startRot = agent.transform.rotation;

            while (timeElapsed < chargeTime.value)
            {
                Vector3 targetDir = target.position - agent.transform.position;
                targetDir.y = 0f;
                Quaternion lookRotation = Quaternion.LookRotation(targetDir);

                // Turn per step is chargeFollowRotation times Time.deltaTime; 360 at 0.02 s allows
                // up to 7.2 degrees.
                agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, lookRotation, chargeFollowRotation.value * Time.deltaTime);
                // Time is counted in fixed steps, so 0.3 s at 0.02 s per step is about 15 steps.
                timeElapsed += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
        }

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.attackMeleeChargeVisual.SetActive(false);
        }

        attackCoroutine = enemy.StartCoroutine(AttackCo());
        chargeCoroutine = null;
    }

    /// <summary>
    /// Plays the attack event, releases the animator, picks a direction, fires one projectile,
    /// waits shootTime and moves to recovery.
    /// </summary>
    private IEnumerator AttackCo()
    {
		if (attackEvent != null)
		{
			agent.GetComponent<MyEventController>().PlayEvent(attackEvent);
		}

        if (!showPrototypeActions.value)
        {
			if (animationController != null)
			{
				animationController.Continue(true);
			}
        }

        // Default aim is straight ahead; shootAtTarget replaces it with the flattened direction
        // from the joint to the target.
        var projectileDirection = agent.transform.forward;
        if(shootAtTarget.value)
		{
            var jointTransform = agent.transform;
            if(jointAttacher.Length > 0)
            {
                jointTransform = agent.transform.parent.FindByName(jointAttacher);
            }
            projectileDirection = target.transform.position - jointTransform.position;
            projectileDirection.y = 0f;

			// Vector3.Angle is unsigned, so past the limit both edges are built and the nearer one
			// kept. Example: limit 30 with the target 50 degrees right gives 80 degrees to the
			// left edge and 20 to the right, so the right edge is used.
			var angle = Vector3.Angle(agent.transform.forward, projectileDirection);
			if(shootAtTargetMaxAngle.value > 0f && angle > shootAtTargetMaxAngle.value)
			{
				var leftQuat = Quaternion.AngleAxis(-shootAtTargetMaxAngle.value, agent.transform.up);
				var leftDir = leftQuat * agent.transform.forward;

				var rightQuat = Quaternion.AngleAxis(shootAtTargetMaxAngle.value, agent.transform.up);
				var rightDir = rightQuat * agent.transform.forward;

				var leftAngle = Vector3.Angle(projectileDirection, leftDir);
				var rightAngle = Vector3.Angle(projectileDirection, rightDir);

				projectileDirection = leftAngle < rightAngle ? leftDir : rightDir;
			}
		}

        // With no EnemyPrototypeActions nothing is fired, but the wait and recovery still follow.
        if (enemyActions != null)
        {
			float damageMulti = 1f;
			if(enemy.enemyStats.IsBossEnemy())
			{
				var bossStats = (BossEnemyStats)enemy.enemyStats;
				damageMulti = bossStats.damageMultiplier;
			}

			currentProjectileGo = enemyActions.FireRangedAttack(projectile.value, jointAttacher, projectileDirection, 
                projectileSpeed.value, projectileHomingRotation.value, projectileDamage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier, target, destructionType, enemyAttackType, OnAttackColliderHit);
        }
        yield return new WaitForSeconds(shootTime.value);

        ProceedToRecovery();
        attackCoroutine = null;
    }

    /// <summary>
    /// Handles a contact reported by one projectile's collider; the player, breakable and wall
    /// checks are separate ifs, so one collider can match several.
    /// </summary>
    private void OnAttackColliderHit(HackProjectileCollider projectileCollider, Collider coll)
    {
        if (coll.CompareTag(Tags.Player) && !hasAttackColliderHitPlayer)
        {
            hasAttackColliderHitPlayer = true;
            bool evaded = Random.value < Singleton<PlayerStats>.instance.GetEvasionChance(enemy.enemyStats);
			if (impactEvent != null && !evaded && !Singleton<PlayerController>.instance.IsInvulnerable())
			{
				if (!Singleton<PlayerController>.instance.IsInvulnerableFromDodge() || undodgable.value)
				{
					agent.GetComponent<MyEventController>().PlayEvent(impactEvent);
				}
			}
            var dir = target.transform.position - agent.transform.position;
            dir.y = 0f;

			float damageMulti = 1f;
			if(enemy.enemyStats.IsBossEnemy())
			{
				var bossStats = (BossEnemyStats)enemy.enemyStats;
				damageMulti = bossStats.damageMultiplier;
			}

            // Damage is recomputed here; Sonic projectiles against a sonic-resistant player are
            // reduced, so 10 with a reduction of 0.25 gives 7.5. The attack type is read from the
            // projectile collider, not from enemyAttackType.
            var modifiedDamage = projectileDamage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier;
            if (projectileCollider.enemyAttackType == EnemyAttackType.Sonic && Singleton<PlayerStats>.instance.HasSonicResistance())
            {
                modifiedDamage = modifiedDamage * (1 - Singleton<PlayerStats>.instance.GetSonicResistanceDamageReduction());
            }
            // Called even for an evaded or blocked hit, with evaded, undodgable and the impact
            // prefab passed on.
            Singleton<PlayerController>.instance.TakeDamage(modifiedDamage, enemy, undodgable.value, playerFeedbackType, dir, -1f, false, projectileStabilityDamage.value, projectileImpactPrefab.value, evaded);
            // Only the projectile is destroyed; the attack's own timing goes on unchanged.
            if (projectileMotionType.HasFlag(MeleeAttackMotionType.StopOnPlayerContact))
            {
                GameObject.Destroy(projectileCollider.gameObject);
            }
        }
        if (coll.gameObject.GetComponent<BreakableObject>() != null)
        {
            if (destructionType.HasFlag(MeleeAttackDestructionType.BreakFurniture))
            {
                coll.gameObject.GetComponent<BreakableObject>().Break();
            }

            if (projectileMotionType.HasFlag(MeleeAttackMotionType.StopOnFurnitureContact))
            {
                GameObject.Destroy(projectileCollider.gameObject);
            }
        }

        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Walls))
        {
            if (projectileMotionType.HasFlag(MeleeAttackMotionType.StopOnWallContact))
            {
                GameObject.Destroy(projectileCollider.gameObject);
            }
        }
    }

    /// <summary>
    /// Reached only from AttackCo after shootTime; hides the melee marker, then starts RecoverCo
    /// or, for zero or negative recoveryTime, ends the action at once.
    /// </summary>
    private void ProceedToRecovery()
    {
        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
        }

        if (enemyActions != null)
        {
            enemyActions.attackMeleeVisual.SetActive(false);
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

    /// <summary>
    /// Restores the saved mode, zeroes state and state type, plays the recover event, waits
    /// recoveryTime, clears its handle and ends the action.
    /// </summary>
    private IEnumerator RecoverCo()
    {
		if (!showPrototypeActions.value)
		{
			if (animationController != null)
			{
				animationController.SetAnimatorMode(previousAnimMode, true);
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

		recoverCoroutine = null;

		EndAction();
	}

    protected override void OnStop()
    {
        base.OnStop();
        // Coroutines are stopped here, but their handles stay set until after the Break check
        // below, which reads them.
        if (enemy != null)
        {
            if (chargeCoroutine != null)
            {
                enemy.StopCoroutine(chargeCoroutine);
            }
            if (attackCoroutine != null)
            {
                enemy.StopCoroutine(attackCoroutine);
            }
            if (recoverCoroutine != null)
            {
                enemy.StopCoroutine(recoverCoroutine);
            }
        }
        // On a dead agent this returns early: the animator is not reset, and the handles and
        // isInAttackingNode keep their values.
        if (blackboard.GetValue<bool>("Dead"))
        {
            return;
        }
			
		if (animationController != null)
		{
            animationController.SetAnimatorState(0);
            animationController.SetAnimatorStateType(0);
			animationController.ForceUpdateAnimator();

			// Break trigger fires when any phase handle is still set.
			if (chargeCoroutine != null || attackCoroutine != null || recoverCoroutine != null)
			{
				animationController.SetTrigger(AnimationTriggerType.Break.ToString(), true);
			}
		}

        chargeCoroutine = null;
        attackCoroutine = null;
        recoverCoroutine = null;

        enemy.isInAttackingNode = false;
    }
}
