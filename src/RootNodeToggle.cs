/*
 * Action that turns root motion on or off on the agent's own Animator and succeeds at once; the
 * agent itself must have an Animator.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

#pragma warning disable 109

[Category("Prototype")]
public class RootNodeToggle : ActionTask
{
    public enum ToggleType
    {
        Enable,
        Disable
    }
    public ToggleType toggleType;

    protected override void OnExecute()
    {
        var anim = agent.GetComponent<Animator>();
        anim.applyRootMotion = toggleType == ToggleType.Enable;
        EndAction(true);
    }
}
