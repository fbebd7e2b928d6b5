/*
 * Dashes the enemy to a random point in the house and then recovers, as a behaviour-tree action.
 * OnExecute picks the destination through RoomController, treating a zero vector as no position
 * found, and starts DashCo on the Enemy component. DashCo moves the agent along moveCurve while
 * turning it toward the player, then ProceedToRecovery either ends at once or runs RecoverCo,
 * which restores the animator mode saved in OnExecute and ends after recoveryTime.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Prototype")]
[Name("Dash Near Player")]
[Description("Dash near the player")]
public class MyDashNearPlayer : ActionTask
{
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<float> minDistanceFromPlayer;
    public BBParameter<float> maxDistanceFromPlayer;
    public BBParameter<float> movespeed;
    public BBParameter<float> rotationSpeed;
    public BBParameter<AnimationCurve> moveCurve;
    public BBParameter<float> recoveryTime = 0.1f;
    public BBParameter<MyEvent> dashEvent;
    public BBParameter<MyEvent> recoverEvent;
    public BBParameter<int> animMode;
    public BBParameter<int> animState;
    public BBParameter<int> animStateType;

    private Enemy enemy;
    private EnemyPrototypeActions enemyActions;
    private EnemyAnimationController animationController;
    private Coroutine dashCoroutine;
    private Coroutine recoverCoroutine;
    private int previousAnimMode;

    protected override string OnInit()
    {
        enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
        animationController = agent.GetComponent<EnemyAnimationController>();
        enemy = agent.GetComponentInChildren<Enemy>();
        return base.OnInit();
    }

    protected override void OnExecute()
    {
        enemy.StopAllAction();

        if (animationController != null)
        {
            // Saved before switching so RecoverCo can restore it.
            previousAnimMode = animationController.GetAnimatorMode();
        }

        if (showPrototypeActions.value)
        {
            enemyActions.followVisual.SetActive(true);
        }
        else if (animationController != null)
        {
            // This branch runs only when an animation controller is present.
            animationController.SetAnimatorMode(animMode.value, true);
            animationController.SetAnimatorState(animState.value, true);
            animationController.SetAnimatorStateType(animStateType.value, true);
        }

        Vector3 newPosition = new Vector3();
        // Distance bounds are passed only when at least one of them is positive; otherwise the
        // unbounded call is used.
        if (minDistanceFromPlayer.value > 0 || maxDistanceFromPlayer.value > 0)
        {
            newPosition = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(0.5f, minDistanceFromPlayer.value, maxDistanceFromPlayer.value);
        }
        else
        {
            newPosition = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(0.5f);
        }

        // A zero vector means no point was found: retry once without distance bounds, then give up
        // and end the action without dashing.
        if (newPosition.Equals(new Vector3()))
        {
            newPosition = Singleton<RoomController>.instance.GetRandomPositionInHouseUsingCircle(0.5f);
        }
        if (newPosition.Equals(new Vector3()))
        {
            EndAction();
            return;
        }

        dashCoroutine = enemy.StartCoroutine(DashCo(newPosition));
    }

    IEnumerator DashCo(Vector3 newPosition)
    {
        enemy.StopAllAction();
        
        if (dashEvent.value != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(dashEvent.value);
        }

        if (showPrototypeActions.value && enemyActions != null)
        {
            enemyActions.followVisual.SetActive(true);
        }

        Vector3 startPosition = agent.transform.position;
        // Dash duration follows distance and speed: 6 units at movespeed 12 gives 0.5 s, about 25
        // fixed steps of 0.02 s.
        float jumpTime = Vector3.Distance(startPosition, newPosition) / movespeed.value;
        for (var elapsedTime = jumpTime; elapsedTime > 0; elapsedTime -= Time.fixedDeltaTime)
        {
            var normalizedTime = (jumpTime - elapsedTime) / jumpTime;
            // moveCurve maps normalized time to the share of the path covered; Vector3.Lerp clamps
            // that share to 0..1, so curve values beyond it hold at the start or end point.
            agent.transform.position = Vector3.Lerp(startPosition, newPosition, moveCurve.value.Evaluate(normalizedTime));
            // Turns at most rotationSpeed degrees per fixed step toward the player's current
            // position, apart from the movement itself.
            agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, Quaternion.LookRotation(Singleton<PlayerController>.instance.transform.position - agent.transform.position), rotationSpeed.value);
            yield return new WaitForFixedUpdate();
        }

        ProceedToRecovery();
        dashCoroutine = null;
    }

    void ProceedToRecovery()
    {
        // Enemy actions are stopped again before recovery; the follow visual is hidden whenever
        // enemyActions exists, even with prototype visuals off.
        enemy.StopAllAction();
        
        if (enemyActions != null)
        {
            enemyActions.followVisual.SetActive(false);
        }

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
                animationController.SetAnimatorMode(previousAnimMode, true);
                animationController.SetAnimatorState(0, true);
                animationController.SetAnimatorStateType(0, true);
                animationController.Continue(true);
            }
        }

        if (recoverEvent.value != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(recoverEvent.value);
        }

        // The status effect shows for the whole recovery whatever showPrototypeActions is set to.
        if (enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(true);
        }

        yield return new WaitForSeconds(recoveryTime.value);

        if (enemyActions != null)
        {
            enemyActions.statusEffect.SetActive(false);
        }
        recoverCoroutine = null;
        EndAction();
    }
}
