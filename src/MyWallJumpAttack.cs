/*
 * Makes an enemy leap at its target in three timed phases, each a coroutine on the Enemy that
 * starts the next. An optional charge shows a tinted visual, the jump moves the agent along a
 * curve toward the target's position, and an optional recovery shows the status effect. A charge
 * or recovery time of zero skips that phase. While the task runs, OnUpdate flags on the blackboard
 * whether the agent or the target is below y -1.3.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Wall Jump Attack")]
[Category("Prototype/Misc")]
public class MyWallJumpAttack : ActionTask
{
    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new BBParameter<Color>(new Color(1, 0.39f, 0.39f));
    public BBParameter<float> jumpTime = 1f;
    public BBParameter<float> recoveryTime = 0.3f;
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<AnimationCurve> jumpCurve;
    public int animMode;
    public int animState;
    public int animStateType;

    public MyEvent chargeEvent;
    public MyEvent jumpEvent;
    public MyEvent recoverEvent;

    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;
    private Enemy enemy;
    private Transform target;
    private Vector3 targetFloorPosition;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        // Target is read once at init, so later changes to the blackboard Target are not seen by
        // this task.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        enemy.StopAllAction();

        if (!showPrototypeActions.value)
        {
            animationController.SetAnimatorMode(animMode, true);
            animationController.SetAnimatorState(animState, true);
            animationController.SetAnimatorStateType(animStateType, true);
        }

        if (chargeTime.value > 0)
        {
            enemy.StartCoroutine(ChargeCo());
        }
        else
        {
            enemy.StartCoroutine(JumpCo());
        }
    }

    private IEnumerator ChargeCo()
    {
        if (chargeEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(chargeEvent);
        }

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeChargeVisual.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor.value);
            enemyActions.attackMeleeChargeVisual.SetActive(true);
        }

        yield return new WaitForSeconds(chargeTime.value);

        if (showPrototypeActions.value)
        {
            enemyActions.attackMeleeChargeVisual.SetActive(false);
        }

        enemy.StartCoroutine(JumpCo());
    }

    private IEnumerator JumpCo()
    {
        if (jumpEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(jumpEvent);
        }

        if (!showPrototypeActions.value)
        {
            // Continue is called once at the jump and again at recovery, advancing the animation
            // per phase.
            animationController.Continue(true);
        }

        // Captured when the jump starts, so the leap does not follow a target that moves
        // afterwards.
        targetFloorPosition = target.transform.position; 

        agent.transform.LookAt(targetFloorPosition);
        Vector3 startPosition = agent.transform.position;

        // Counts down in fixed steps. With jumpTime 1 and a 0.02 step, the curve is sampled at 0,
        // 0.02, 0.04 and onward for about fifty physics steps. A jumpTime of zero or less skips
        // the loop and leaves the agent in place.
        float elapsedTime = jumpTime.value;

        while (elapsedTime > 0)
        {
            float normalizedTime = (jumpTime.value - elapsedTime) / jumpTime.value;
            // The curve maps the elapsed fraction to the travel fraction, so 0 is the start point
            // and 1 is the target.
            agent.transform.position = Vector3.Lerp(startPosition, targetFloorPosition, jumpCurve.value.Evaluate(normalizedTime));

            elapsedTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if (recoveryTime.value > 0)
        {
            enemy.StartCoroutine(RecoverCo());
        }
        else
        {
            EndAction();
        }
    }

    private IEnumerator RecoverCo()
    {
        if (!showPrototypeActions.value)
        {
            animationController.Continue(true);
        }

        if (recoverEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(recoverEvent);
        }

        enemyActions.statusEffect.SetActive(true);

        yield return new WaitForSeconds(recoveryTime.value);

        enemyActions.statusEffect.SetActive(false);

        EndAction();
    }

    protected override void OnStop()
    {
        base.OnStop();

        animationController.SetAnimatorState(0, true);
        animationController.SetAnimatorStateType(0, true);
    }

    /// <summary>
    /// A y of -1.3 is the threshold for both the agent and the target, and both blackboard flags
    /// are rewritten on every update.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (agent.transform.position.y < -1.3f)
        {
            agent.GetComponent<Blackboard>().SetValue("AgentOutside", true);
        }
        else
        {
            agent.GetComponent<Blackboard>().SetValue("AgentOutside", false);
        }

        if (target.transform.position.y < -1.3f)
        {
            agent.GetComponent<Blackboard>().SetValue("TargetOutside", true);
        }
        else
        {
            agent.GetComponent<Blackboard>().SetValue("TargetOutside", false);
        }
    }
}
