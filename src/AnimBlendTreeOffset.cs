/*
 * Keeps an animator's blend tree phase across states: while a state updates, its loop progress is
 * written to BlendTreeTime, and on entering a state that last value is copied into
 * BlendTreeOffset.
 */
using UnityEngine;

public class AnimBlendTreeOffset : StateMachineBehaviour
{
    float test;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float r = animator.GetFloat("BlendTreeTime");
        animator.SetFloat("BlendTreeOffset", r);
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Keeps only the fractional part, so the current loop's progress is stored; a normalized
        // time of 2.35 gives 0.35.
        animator.SetFloat("BlendTreeTime", (stateInfo.normalizedTime % 1));
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
