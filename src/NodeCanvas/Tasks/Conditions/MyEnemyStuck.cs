/*
 * Condition that becomes true once the agent's position has stayed the same across checks for
 * timeout seconds.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{

    [Description("Whether or not an enemy is stuck")]
    [Category("Prototype/Enemy")]
    public class MyEnemyStuck : ConditionTask<Transform>
    {
        public BBParameter<float> timeout = 5;

        float timeElapsedInSamePosition;
        Vector3 lastPosition;

        protected override bool OnCheck()
        {
            if (lastPosition == agent.position)
            {
                // Adds Time.deltaTime on each check, so it counts seconds only when checked once
                // per frame; any movement resets it to 0.
                timeElapsedInSamePosition += Time.deltaTime;
            }
            else
            {
                timeElapsedInSamePosition = 0;
            }
            lastPosition = agent.position;
            return timeElapsedInSamePosition >= timeout.value;
        }
    }
}
