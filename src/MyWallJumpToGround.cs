/*
 * Makes an enemy clinging to a wall jump down to the floor, or onto its target when attackTarget
 * is set. If the Enemy is not on a wall, it only plays the jump event and ends. Otherwise it runs
 * a charge, then a jump, then a recovery as coroutines on the Enemy. The jump also turns the agent
 * toward the landing point and shapes height and horizontal speed with separate curves. Landing
 * clears isCurrentlyOnWall, and isInWallJumpNode is set while the task is active and cleared in
 * OnStop.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Wall Jump To Ground")]
[Category("Prototype/Misc")]
public class MyWallJumpToGround : ActionTask
{
    public BBParameter<float> chargeTime = 0.3f;
    public BBParameter<Color> chargeColor = new BBParameter<Color>(new Color(1, 0.39f, 0.39f));
    /// <summary>
    /// This angle range and the wall distance are handed to Enemy.GetFloorJumpPosition when it
    /// picks a landing spot.
    /// </summary>
    [SliderField(0, 90)]
    public float jumpXAngleRange = 45.0f;
    public float distanceFromWall = -45.0f;
    public BBParameter<float> jumpTime = 1f;
    public BBParameter<float> rotationSpeed = 360f;
    public BBParameter<float> recoveryTime = 0.3f;
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<bool> attackTarget;
    public BBParameter<AnimationCurve> jumpHeightCurve;
    public BBParameter<AnimationCurve> jumpSpeedCurve;
    public int animMode;
    public int animState;
    public int animStateType;

    public MyEvent chargeEvent;
    public MyEvent jumpEvent;
    public MyEvent landEvent;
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
        // Read once at init, so later blackboard Target changes are not seen.
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        if (enemy.isCurrentlyOnWall)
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

            enemy.ShowMesh(true);
            // Set after the coroutine starts; OnStop clears it again whether the action ended or
            // was interrupted.
            enemy.isInWallJumpNode = true;
        }
        else
        {
            if (jumpEvent != null)
            {
                agent.GetComponent<MyEventController>().PlayEvent(jumpEvent);
            }

            EndAction();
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
            animationController.Continue(true);
        }

        if (attackTarget.value)
        {
            targetFloorPosition = target.transform.position;
        }
        else
        {
            RaycastHit hit = enemy.GetFloorJumpPosition(jumpXAngleRange, distanceFromWall);

            // A hit equal to default means no landing spot was found; a found point is snapped to
            // the nearest pathfinding node.
            if (!hit.Equals(default(RaycastHit)))
            {
                targetFloorPosition = AstarPath.active.GetNearest(hit.point).position;
            }
            else
            {
                //if no good position found, try jump it at a position nearby
                targetFloorPosition = AstarPath.active.GetNearest(enemy.transform.position + enemy.transform.forward + Vector3.down).position;
            }
        }

        Vector3 startPosition = agent.transform.position;

        Vector3 targetDirection = targetFloorPosition - agent.transform.position;
        // Height is measured once from start to landing. With a start y of 5 and a landing y of 0
        // it is 5, so a height curve running from 1 to 0 carries the agent from wall height down
        // to the floor.
        float heightFromGround = Mathf.Abs(targetFloorPosition.y - startPosition.y);
        Quaternion lookRotation = Quaternion.LookRotation(targetDirection);

        // A jump time of zero or less skips the loop, yet the land event still plays and the wall
        // flag is still cleared.
        float elapsedTime = jumpTime.value;

        while (elapsedTime > 0)
        {
            // Turns at most rotationSpeed degrees per second; at 360 and a 0.02 step that is 7.2
            // degrees per physics step.
            agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, lookRotation, rotationSpeed.value * Time.fixedDeltaTime);

            float normalizedTime = (jumpTime.value - elapsedTime) / jumpTime.value;
            agent.transform.position = Vector3.Lerp(startPosition, targetFloorPosition,
                                                        jumpSpeedCurve.value.Evaluate(normalizedTime));

            // Overwrites the lerped y, so height follows jumpHeightCurve while x and z follow
            // jumpSpeedCurve.
            agent.transform.position = new Vector3(agent.transform.position.x, 
                                                   targetFloorPosition.y + heightFromGround * jumpHeightCurve.value.Evaluate(normalizedTime),
                                                   agent.transform.position.z);

            elapsedTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if (landEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(landEvent);
        }

        // Cleared on landing, so a later run of this task takes the not-on-wall branch unless
        // something sets the flag again.
        enemy.isCurrentlyOnWall = false;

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

        enemy.isInWallJumpNode = false;
    }

    /// <summary>
    /// Uses the same -1.3 threshold as the wall jump attack and writes both flags, for agent and
    /// target, on every update.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        if(agent.transform.position.y < -1.3f)
        {
            agent.GetComponent<Blackboard>().SetValue("AgentOutside", true);
        }
        else
        {
            agent.GetComponent<Blackboard>().SetValue("AgentOutside", false);
        }

        if(target.transform.position.y < -1.3f)
        {
            agent.GetComponent<Blackboard>().SetValue("TargetOutside", true);
        }
        else
        {
            agent.GetComponent<Blackboard>().SetValue("TargetOutside", false);
        }
    }
}
