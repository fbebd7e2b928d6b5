/*
 * Makes the enemy flee from fleeFrom using the A* Pathfinding Project's FleePath and the Seeker on
 * the agent. FindPath stops movement and requests a path; AssignAiPath subscribes OnTargetReached
 * and resumes movement at speeds scaled by the enemy's slow multiplier. Each arrival, and with
 * mustCompletePath each timeout, runs both again, so the enemy keeps fleeing until at least
 * duration seconds have passed and it is farther than distanceFromTarget from fleeFrom.
 */
using Pathfinding;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Prototype/Move")]
[Name("Flee")]
public class MyFlee : ActionTask
{
    public BBParameter<Transform> fleeFrom;
    public BBParameter<float> movespeed;
    public BBParameter<float> rotationSpeed;
    public BBParameter<bool> mustCompletePath = true;
    public BBParameter<float> mustCompletePathTimeout = 4f;
    public BBParameter<float> duration;
    public BBParameter<int> animMode;
    public BBParameter<int> animState;
    public BBParameter<int> animStateType;
    public BBParameter<float> distanceFromTarget = 0;
    public BBParameter<float> variance = 1;

    private EnemyAnimationController animationController;
    private Transform target;
    private Enemy enemy;
    private EnemyAIPath enemyAiPath;
    private float timer;
    private float mustCompletePathTimer;
    private int attempts;

    protected override string OnInit()
    {
        animationController = agent.GetComponent<EnemyAnimationController>();
        target = blackboard.GetValue<GameObject>("Target").transform;
        enemy = agent.GetComponentInChildren<Enemy>();
        enemyAiPath = enemy.GetComponent<EnemyAIPath>();
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        enemy.isInFleeNode = true;
        attempts = 0;
        enemy.StopAllAction();
        animationController.SetAnimatorMode(animMode.value, true);
        animationController.SetAnimatorState(animState.value, true);
        animationController.SetAnimatorStateType(animStateType.value, true);
        // Earliest end time: with duration 3 at Time.time 10 the action cannot end before 13.
        timer = Time.time + duration.value;
        mustCompletePathTimer = Time.time + mustCompletePathTimeout.value;
        FindPath();
        AssignAiPath();
    }

    void FindPath()
    {
        if (agent == null || agent.transform == null || enemy == null || fleeFrom == null || fleeFrom.value == null)
        {
            return;
        }
        enemyAiPath.canMove = false;
        // Search length handed to FleePath; spread is variance scaled by 1000, so variance 1 gives
        // 1000.
        int d = 6000;
        FleePath fleePath = FleePath.Construct(agent.transform.position, fleeFrom.value.position, d);
        fleePath.aimStrength = 1;
        // Biases the flee path toward a point 10 units ahead of where the agent faces.
        fleePath.aim = agent.transform.position + agent.transform.forward * 10f;
        fleePath.spread = Mathf.FloorToInt(variance.value * 1000);
        Seeker seeker = agent.gameObject.GetComponent<Seeker>();
        seeker.StartPath(fleePath, OnPathFound);
    }

    void AssignAiPath()
    {
        enemyAiPath.onTargetReached += OnTargetReached;
        enemyAiPath.canMove = true;
        enemy.SetBaseMovespeed(movespeed.value);
        enemyAiPath.speed = enemy.baseMovespeed * enemy.GetSlowEffectMultiplier();
        enemy.SetBaseRotationSpeed(rotationSpeed.value);
        enemyAiPath.rotationSpeed = enemy.baseRotationSpeed * enemy.GetSlowEffectMultiplier();
    }

    void OnTargetReached()
    {
        // Unsubscribed first so the resubscribe in AssignAiPath leaves a single handler.
        enemyAiPath.onTargetReached -= OnTargetReached;
        if (mustCompletePath.value)
        {
            if (timer < Time.time && Vector3.Distance(fleeFrom.value.position, agent.transform.position) > distanceFromTarget.value)
            {
                EndAction();
            }
            else
            {
                FindPath();
                AssignAiPath();
            }
        }
        else
        {
            FindPath();
            AssignAiPath();
        }
    }

    void OnPathFound(Path p)
    {
        if (p.error)
        {
            attempts++;
            // attempts resets only in OnExecute, so the 26th failed search within one run ends the
            // action.
            if(attempts > 25)
            {
                EndAction();
                return;
            }
            FindPath();
            // Re-enables the movement that FindPath has just turned off.
            enemyAiPath.canMove = true;
        }
    }

    protected override void OnStop()
    {
        enemyAiPath.onTargetReached -= OnTargetReached;
        enemy.isInFleeNode = false;
        base.OnStop();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (mustCompletePath.value == false)
        {
            // Without mustCompletePath the action can end partway along a path once time and
            // distance allow.
            if (timer < Time.time && Vector3.Distance(fleeFrom.value.position, agent.transform.position) > distanceFromTarget.value)
            {
                EndAction();
            }
        }
        else if (mustCompletePath.value && mustCompletePathTimer < Time.time)
        {
            // With mustCompletePath, a path not finished within the timeout is replaced, e.g.
            // timeout 4 forces a new path every 4 seconds.
            mustCompletePathTimer = Time.time + mustCompletePathTimeout.value;
            enemyAiPath.onTargetReached -= OnTargetReached;
            FindPath();
            AssignAiPath();
        }
    }
}
