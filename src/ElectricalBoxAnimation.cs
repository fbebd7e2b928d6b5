/*
 * Plays the animator state "Open" when state is true and "Close" when it is false.
 */
using UnityEngine;

public class ElectricalBoxAnimation : MonoBehaviour
{
    public Animator animator;

    public void Show(bool state)
    {
        animator.Play(state ? "Open" : "Close");
    }
}
