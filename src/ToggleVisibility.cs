/*
 * Action that hides, shows or flips the Renderer on the agent itself, and fails when the agent has
 * no Renderer.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

#pragma warning disable 109

[Category("Prototype")]
public class ToggleVisibility : ActionTask
{
    public enum SetVisibility
    {
        Hide,
        Show,
        Toggle
    }
    public SetVisibility setTo;

    protected override void OnExecute()
    {
        var render = agent.GetComponent<Renderer>();

        if (render == null)
        {
            EndAction(false);
            return;
        }

        // Hide keeps the default of false; Toggle inverts the current state, so for example a
        // visible renderer becomes hidden.
        var enabled = false;
        if (setTo == SetVisibility.Show)
            enabled = true;
        else if (setTo == SetVisibility.Toggle)
            enabled = !agent.GetComponent<Renderer>().enabled;

        agent.GetComponent<Renderer>().enabled = enabled;
        EndAction(true);
    }
}
