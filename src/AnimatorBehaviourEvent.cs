/*
 * Plays an enemy's configured animation events when an animator state is entered and exited. The
 * enter event fires after stateEnterDelay through a delayed callback on GameController.instance,
 * and only if an Enemy child is still alive. The exit event fires at once, unless the enter event
 * is still pending. In that case a coroutine waits for the enter callback to clear the shared
 * needsToExecuteEnterState flag, so the exit event always follows the enter event.
 */
using UnityEngine;
using System.Collections;

public class AnimatorBehaviourEvent : StateMachineBehaviour
{
    public float stateEnterDelay;
    public MyEvent stateEnterEvent;
    public MyEvent stateExitEvent;
    /// <summary>
    /// True from OnStateEnter until the delayed enter callback runs; the exit coroutine polls it.
    /// </summary>
    bool needsToExecuteEnterState = false;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        needsToExecuteEnterState = true;
        // The flag is cleared even when no living Enemy is found, so a pending exit is never held
        // back forever by a dead or missing enemy.
        MyExtensions.ExecuteAfter(GameController.instance, stateEnterDelay, () =>
        {
            needsToExecuteEnterState = false;
            if (animator != null && animator.gameObject != null)
            {
                Enemy enemy = animator.gameObject.GetComponentInChildren<Enemy>();
                if (enemy && enemy.IsAlive())
                {
                    animator.gameObject.GetComponentInChildren<Enemy>().PlayEvent(stateEnterEvent);
                }
            }
        }
        );
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Returns early when the animated object has no Enemy in its children, so neither path
        // below has a target.
        if (animator != null && animator.gameObject != null && animator.gameObject.GetComponentInChildren<Enemy>() == null)
        {
            return;
        }

        if (needsToExecuteEnterState)
        {
            GameController.instance.StartCoroutine(ExecuteExitStateCo(animator, stateInfo, layerIndex));
        }
        else
        {
            animator.gameObject.GetComponentInChildren<Enemy>().PlayEvent(stateExitEvent);
        }
    }
    /// <summary>
    /// Yields one frame at a time until the enter callback has run, then rechecks that the Enemy
    /// still exists before playing the exit event. Unlike the enter event, this does not require
    /// the enemy to be alive.
    /// </summary>
    System.Collections.IEnumerator ExecuteExitStateCo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        while (needsToExecuteEnterState)
        {
            yield return null;
        }

        if (animator != null && animator.gameObject != null && animator.gameObject.GetComponentInChildren<Enemy>() != null)
        {
            animator.gameObject.GetComponentInChildren<Enemy>().PlayEvent(stateExitEvent);
        }
    }
    // OnStateMove is called right after Animator.OnAnimatorMove()
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }


    // OnStateIK is called right after Animator.OnAnimatorIK()
    override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
