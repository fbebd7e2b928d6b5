using UnityEngine;

/// <summary>
/// Exclusively for animators which control an animator. For example, personnel holding a poster over their head,
/// we need to be able to store their poster animator state and re-apply it when they return into the world.
/// </summary>
struct AnimatorValues
{
    /// <summary>
    /// Only these three integer parameters are captured. Floats, triggers and clip time are not.
    /// </summary>
    public int mode;
    public int state;
    public int stateType;

    public void StoreValues(Animator animator)
    {
        mode = animator.GetInteger("Mode");
        state = animator.GetInteger("State");
        stateType = animator.GetInteger("StateType");
    }

    public void ApplyStoredValues(Animator animator)
    {
        // Before StoreValues has run, a default struct applies zeros to all three parameters.
        animator.SetInteger("Mode", mode);
        animator.SetInteger("State", state);
        animator.SetInteger("StateType", stateType);
    }
}
