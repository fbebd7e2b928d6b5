/*
 * Sets the agent's Blackboard variable Target to null and finishes in the same call.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Clear Target")]
[Category("Prototype/Clear Target")]
public class MyClearTarget : ActionTask
{
    protected override void OnExecute()
    {
        agent.GetComponent<Blackboard>().SetValue("Target", null);
        EndAction();
    }
}
