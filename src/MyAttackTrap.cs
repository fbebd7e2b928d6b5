/*
 * Runs an enemy trap attack as a behaviour-tree action made of three chained coroutines on the
 * Enemy component: a charge phase, an attack phase that places and grows a trap object, and a
 * recovery phase that restores the animator and ends the action. Each phase starts the next one
 * itself and then clears its own coroutine field, so the field that is still set tells OnStop
 * which phase was cut short. PlaceTrap receives OnPlayerStayInTrap as its callback, and that
 * method gates damage by a start delay and a repeat interval. Placed traps are also collected in a
 * list shared by all instances.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using System.Collections.Generic;

[Category("Prototype/Attacks")]
[Name("Attack Trap")]
public class MyAttackTrap : ActionTask
{
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new Color(1f, 0.39f, 0.39f);
    public BBParameter<float> radius = 0F;
    public BBParameter<float> growTime = 0.3f;
    public BBParameter<float> duration = 0.5f;
    public BBParameter<Color> attackColor = new Color(1f, 0.39f, 0.39f);
    public BBParameter<float> delayBeforeDamage = 0;
    public BBParameter<float> damage = 0;
    public BBParameter<float> damageInterval = 0f;
    public BBParameter<bool> undodgable;
    public BBParameter<MeleeAttackPlayerFeedbackType> playerFeedbackType;
    public BBParameter<AttackTrapType> trapType;
    public BBParameter<GameObject> trapPrefab;
    public BBParameter<string> jointAttacher = "COG";
    public BBParameter<float> recoveryTime = 0.3f;
    public BBParameter<int> animMode;
    public BBParameter<int> animState;
    public BBParameter<int> animStateType;

    public BBParameter<MyEvent> chargeEvent;
    public BBParameter<MyEvent> attackEvent;
    public BBParameter<MyEvent> recoverEvent;
    public BBParameter<MyEvent> impactEvent;

    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;
    private Enemy enemy;
    private Transform target;
    Coroutine chargeCoroutine;
    Coroutine attackCoroutine;
    Coroutine recoverCoroutine;
    /// <summary>
    /// Animator mode saved in OnExecute before switching, so RecoverCo can put it back.
    /// </summary>
    int previousAnimMode;
    /// <summary>
    /// Time.time values before which no hit may land; damageTimer starts at 0, so the first check
    /// after the start delay passes.
    /// </summary>
    float damageTimer;
    float damageBeginTimer;
    GameObject trapGo;

    /// <summary>
    /// Static, so shared by every instance; AttackCo adds each trap it places.
    /// </summary>
    public static List<GameObject> AllAttackTraps = new List<GameObject>();

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        // Requires a blackboard variable named Target holding a GameObject; reading .transform
        // fails if it is null.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        // Without an Enemy in the agent's children nothing starts, since every coroutine runs on
        // that component.
        if (enemy == null)
        {
            return;
        }

        if (animationController != null)
        {
            previousAnimMode = animationController.GetAnimatorMode();
        }
        // Stops whatever the enemy was doing before the charge begins.
        enemy.StopAllAction();
        // With prototype visuals off, the animator switches to this attack's mode, state and state
        // type and is refreshed at once.
        if (!showPrototypeActions.value)
        {
            if (animationController != null)
            {
                animationController.SetAnimatorMode(animMode.value, false);
                animationController.SetAnimatorState(animState.value, false);
                animationController.SetAnimatorStateType(animStateType.value, false);
                animationController.ForceUpdateAnimator();
            }
        }

        // Coroutines are hosted on the Enemy, so OnStop and ProceedToRecovery stop them through
        // enemy.StopCoroutine.
        chargeCoroutine = enemy.StartCoroutine(ChargeCo());
        // Set back to false at the end of OnStop.
        enemy.isInAttackingNode = true;
    }

    IEnumerator ChargeCo()
    {
        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeChargeVisual.SetActive(true);
            enemyActions.attackMeleeAoeChargeVisual.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor.value);
        }
        if(chargeEvent.value != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(chargeEvent.value);
        }

        Vector3 startAoePosition = Vector3.zero;
        Vector3 targetAoePosition = new Vector3(radius.value, radius.value, radius.value);

        // Shrinks the charge visual from radius on every axis down to zero. With chargeTime 0.3
        // and a fixed step of 0.02 the loop runs about 15 times, normalized time going 0, 0.067,
        // up to about 0.93; a chargeTime of 0 or less skips the loop, so the division is never by
        // zero.
        for (float elapsedTime = chargeTime.value; elapsedTime > 0; elapsedTime -= Time.fixedDeltaTime)
        {
            float normalizedTime = (chargeTime.value - elapsedTime) / chargeTime.value;
            enemyActions.attackMeleeAoeChargeVisual.transform.localScale = Vector3.Lerp(targetAoePosition, startAoePosition, normalizedTime);
            yield return new WaitForFixedUpdate();
        }

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeChargeVisual.SetActive(false);
        }

        // The attack phase starts before chargeCoroutine is cleared, so no moment between the two
        // phases leaves both fields empty.
        attackCoroutine = enemy.StartCoroutine(AttackCo());
        chargeCoroutine = null;
    }

    IEnumerator AttackCo()
    {
        if(attackEvent.value != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(attackEvent.value);
        }

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeVisual.SetActive(true);
            enemyActions.attackMeleeAoeVisual.GetComponent<Renderer>().material.SetColor("_Tint", attackColor.value);
        }
        else
        {
            if (animationController != null)
            {
                animationController.Continue(true);
            }
        }

        // The trap gets OnPlayerStayInTrap as its callback, so damage is dealt from that method
        // rather than from this coroutine.
        trapGo = enemyActions.PlaceTrap(trapPrefab.value, jointAttacher.value, OnPlayerStayInTrap);
        AllAttackTraps.Add(trapGo);
        // Placed at Time.time 10.0 with delayBeforeDamage 0.5, no hit can land until after 10.5.
        damageBeginTimer = Time.time + delayBeforeDamage.value;

        Vector3 startPosition = Vector3.zero;
        Vector3 targetPosition = new Vector3(radius.value, radius.value, radius.value);

        // Grows both the prototype visual and the trap from zero to radius over growTime in fixed
        // steps; with radius 0 the trap stays at zero scale.
        for (float elapsedTime = growTime.value; elapsedTime > 0; elapsedTime -= Time.fixedDeltaTime)
        {
            float normalizedTime = (growTime.value - elapsedTime) / growTime.value;
            enemyActions.attackMeleeAoeVisual.transform.localScale = Vector3.Lerp(startPosition, targetPosition, normalizedTime);
            trapGo.transform.localScale = Vector3.Lerp(startPosition, targetPosition, normalizedTime);
            yield return new WaitForFixedUpdate();
        }

        // The trap lives on for duration seconds counted from the end of growth, apart from the
        // recovery phase and from this action ending.
        GameObject.Destroy(trapGo, duration.value);

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeAoeVisual.SetActive(false);
        }

        // Cleared before recovery so that a stop during recovery does not treat the attack phase
        // as running and destroy the trap early.
        attackCoroutine = null;

        ProceedToRecovery();
    }

    void OnPlayerStayInTrap(Collider coll)
    {
        // Both gates use Time.time: nothing before damageBeginTimer, then at most one hit per
        // damageInterval. With delay 0.5 and interval 0.25 from placement at 10.0, hits can land
        // just after 10.5, 10.75, 11.0 while the player stays; an interval of 0 lets every
        // callback deal damage.
        if (damageBeginTimer < Time.time && damageTimer < Time.time)
        {
            damageTimer = Time.time + damageInterval.value;

            // A dodge still reaches TakeDamage below, only flagged as dodged, but it suppresses
            // the impact event.
            bool dodged = Random.value < Singleton<PlayerStats>.instance.GetEvasionChance();
            if (impactEvent != null && dodged == false && !Singleton<PlayerController>.instance.IsInvulnerable())
            {
                // Dodge invulnerability blocks the impact event unless the attack is undodgable.
                if (!Singleton<PlayerController>.instance.IsInvulnerableFromDodge() || undodgable.value)
                {
                    agent.GetComponent<MyEventController>().PlayEvent(impactEvent.value);
                }
            }

            // Final damage is base times boss multiplier times the global setting, e.g. 10 × 1.5 ×
            // 1 = 15; non-boss enemies use 1.
            float damageMultiplier = 1;
            if (enemy.enemyStats.IsBossEnemy())
            {
                damageMultiplier = ((BossEnemyStats)enemy.enemyStats).damageMultiplier;
            }
            Singleton<PlayerController>.instance.TakeDamage(damage.value * damageMultiplier * Singleton<GameSettings>.instance.EnemyDamageMultiplier, enemy, undodgable.value, playerFeedbackType.value, Vector3.zero, -1, false, 0, null, dodged);
        }
    }

    void ProceedToRecovery()
    {
        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
        }
        enemyActions.attackMeleeVisual.SetActive(false);

        // A recovery time of 0 or less ends the action right away.
        if (recoveryTime.value > 0)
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
        if (!showPrototypeActions.value)
        {
            if (animationController != null)
            {
                // Puts back the animator mode saved in OnExecute and resets state and state type
                // to 0.
                animationController.SetAnimatorMode(previousAnimMode, false);
                animationController.SetAnimatorState(0, false);
                animationController.SetAnimatorStateType(0, false);
                animationController.Continue(false);
                animationController.ForceUpdateAnimator();
            }
        }

        if (recoverEvent.value != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(recoverEvent.value);
        }

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(true);
        }

        // WaitForSeconds uses scaled time, so a lower Time.timeScale lengthens recovery.
        yield return new WaitForSeconds(recoveryTime.value);

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(false);
        }
        // Cleared before EndAction so OnStop finds every phase field null and does not count a
        // normal finish as an interruption.
        recoverCoroutine = null;
        EndAction();
    }

    protected override void OnStop()
    {
        base.OnStop();
        // Computed before the fields are cleared below; any phase still running means the action
        // was cut short.
        bool interrupted = chargeCoroutine != null || attackCoroutine != null || recoverCoroutine != null;
        // The trap is destroyed here only when the stop comes during the attack phase; after that
        // phase its timed Destroy removes it.
        if (attackCoroutine != null)
        {
            if (trapGo != null)
            {
                GameObject.Destroy(trapGo);
            }
        }

        if (chargeCoroutine != null)
        {
            enemy.StopCoroutine(chargeCoroutine);
            chargeCoroutine = null;
        }
        if (attackCoroutine != null)
        {
            enemy.StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }
        if (recoverCoroutine != null)
        {
            enemy.StopCoroutine(recoverCoroutine);
            recoverCoroutine = null;
        }

        // When the blackboard's Dead is true, the animator reset, Break trigger and attacking-flag
        // reset below are all skipped.
        if (blackboard.GetValue<bool>("Dead"))
        {
            return;
        }

        if (animationController != null)
        {
            animationController.SetAnimatorState(0, false);
            animationController.SetAnimatorStateType(0, false);
            animationController.ForceUpdateAnimator();

            // The Break trigger fires only for an interrupted attack.
            if (interrupted)
            {
                animationController.SetTrigger(AnimationTriggerType.Break.ToString(), true);
            }
        }

        enemy.isInAttackingNode = false;
    }
}
