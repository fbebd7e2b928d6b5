/*
 * Makes an enemy retreat after a delay. Execute clears the blackboard Target at once and starts
 * two timers. One, on the Enemy, plays the retreat event, sets the retreat animation, marks
 * HasSpawned and ends the task. The other, on the GameController, makes the Enemy invulnerable.
 * OnStop returns the animator state and state type to 0.
 */
using UnityEngine;
using System.Collections;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Prototype/Retreat")]
[Name("Retreat")]
public class MyTentacleRetreat : ActionTask
{
    public BBParameter<float> retreatDelay = 0.3f;
    public BBParameter<float> invulnerableDelay = 0.0f;
    public BBParameter<bool> showPrototypeActions;
    public BBParameter<bool> disableBt;
    public int animMode;
    public int animState;
    public int animStateType;

    public MyEvent retreatEvent;

    private EnemyAnimationController animationController;
    private Enemy enemy;

    protected override string OnInit()
    {
        animationController = agent.GetComponent<EnemyAnimationController>();
        enemy = agent.GetComponentInChildren<Enemy>();

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        // Runs on the Enemy's MonoBehaviour, so Unity halts it if that object is destroyed or
        // deactivated.
        enemy.StartCoroutine(RetreatCo());
        // Hosted on GameController so the invulnerability step can outlive the enemy; the null
        // check inside covers a destroyed Enemy.
        GameController.instance.StartCoroutine(InvulnerableCo());

        agent.GetComponent<Blackboard>().SetValue("Target", null);
    }

    private IEnumerator InvulnerableCo()
    {
        // With the defaults 0.3 and 0.0 this fires after 0.3 seconds, the same wait as the retreat
        // itself.
        yield return new WaitForSeconds(retreatDelay.value + invulnerableDelay.value);

        if (enemy != null)
        {
            enemy.IsInvulnerable(true);
        }
    }

    private IEnumerator RetreatCo()
    {
        yield return new WaitForSeconds(retreatDelay.value);

        if (retreatEvent != null)
        {
            agent.GetComponent<MyEventController>().PlayEvent(retreatEvent);
        }

        if (!showPrototypeActions.value)
        {
            animationController.SetAnimatorMode(animMode, true);
            animationController.SetAnimatorState(animState, true);
            animationController.SetAnimatorStateType(animStateType, true);
        }

        agent.GetComponent<Blackboard>().SetValue("HasSpawned", 1);

        EndAction();

        // Runs after EndAction and switches off the whole behaviour tree owner, so the tree stops
        // ticking.
        if (disableBt.value)
        {
            agent.GetComponent<NodeCanvas.BehaviourTrees.BehaviourTreeOwner>().enabled = false;
        }
    }

    protected override void OnStop()
    {
        base.OnStop();

        animationController.SetAnimatorState(0, true);
        animationController.SetAnimatorStateType(0, true);
    }
}
