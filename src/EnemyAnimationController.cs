/*
 * Wraps the Animator on the same GameObject so enemy code sets its Mode, State and StateType
 * integers, its Speed and SpeedX floats and its triggers through methods instead of parameter
 * strings. Each setter takes a force flag, true by default, that evaluates the animator at once
 * after the change.
 */
using UnityEngine;

public class EnemyAnimationController : MonoBehaviour
{
    Animator myAnimator;

    public Animator GetAnimator()   { return myAnimator; }

    public int GetAnimatorMode() { return myAnimator.GetInteger("Mode"); }
    public int GetAnimatorState() { return myAnimator.GetInteger("State"); }
    public int GetAnimatorStateType() { return myAnimator.GetInteger("StateType"); } 

    public void SetMoveSpeed(Vector3 direction)
    {
        // Forward motion goes to Speed and sideways motion to SpeedX, so a direction of (0.5, 0,
        // 1) sets Speed 1 and SpeedX 0.5, and y is ignored.
        myAnimator.SetFloat("Speed", direction.z);
        myAnimator.SetFloat("SpeedX", direction.x);
    }

    public void Continue(bool force = true)
    {
        myAnimator.SetTrigger("Continue");

        if (force)
            ForceUpdateAnimator();

    }

    public void Interrupt(bool force = true)
    {
        myAnimator.SetTrigger("Interrupt");

        if (force)
            ForceUpdateAnimator();
    }

    public void SetTrigger(string triggerName, bool force = true)
    {
        myAnimator.SetTrigger(triggerName);

        if (force)
            ForceUpdateAnimator();
    }



    public void SetAnimatorMode(int mode, bool force = true)
    {
        myAnimator.SetInteger("Mode", mode);

        if (force)
            ForceUpdateAnimator();
    }

    public void SetAnimatorState(int mode, bool force = true)
    {
        myAnimator.SetInteger("State", mode);

        if (force)
            ForceUpdateAnimator();
    }

    public void SetAnimatorStateType(int mode, bool force = true)
    {
        myAnimator.SetInteger("StateType", mode);

        if (force)
            ForceUpdateAnimator();
    }

    public void ForceUpdateAnimator()
    {
        // Steps the animator by this frame's delta time right now, so a new trigger or value can
        // start its transition before the regular animator pass.
        myAnimator.Update(Time.deltaTime);
    }

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }
}
