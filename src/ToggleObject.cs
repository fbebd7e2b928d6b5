/*
 * Action that finds a descendant of the agent by name and enables, re-enables, disables or flips
 * its active state. It succeeds when the object is found and fails otherwise.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

#pragma warning disable 109

[Category("Prototype")]
public class ToggleObject : ActionTask
{
    public enum ToggleType
    {
        Enable,
        EnableAfterDisable,
        Disable,
        Toggle
    }

    public ToggleType toggleType;
    public string objectName;

    protected override void OnExecute()
    {
        var found = MyExtensions.FindByName(agent.transform, objectName);
        var obj = found != null ? found.gameObject : null;

        if (obj != null)
        {
            if (toggleType == ToggleType.Enable)
                obj.SetActive(true);
            else if (toggleType == ToggleType.EnableAfterDisable)
            {
                // Switching off and on within one call makes the object's OnDisable and OnEnable
                // run even if it was already active.
                obj.SetActive(false);
                obj.SetActive(true);
            }
            else if (toggleType == ToggleType.Disable)
                obj.SetActive(false);
            else
                obj.SetActive(!obj.activeSelf);

            EndAction(true);
        }
        else
            EndAction(false);
    }
}
