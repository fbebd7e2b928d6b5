/*
 * Condition that compares the absolute height difference between the agent and the player with
 * distance, using checkType, with floatingPoint as the tolerance. Agent y 3 and player y 10 give
 * 7, which is LessThan the default 10, so the check passes.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using ParadoxNotion;

namespace NodeCanvas.Tasks.Conditions {

    [Category("Prototype")]
    [Description("Check Y distance from player")]
    public class PlayerWithinYDistance : ConditionTask<Transform> {
        public BBParameter<float> distance = 10f;
        public CompareMethod checkType = CompareMethod.LessThan;
        [SliderField(0, 0.1f)]
        public float floatingPoint = 0.05f;

        protected override bool OnCheck() {
            Vector3 agentPos = agent.position;
            return OperationTools.Compare(Mathf.Abs(agentPos.y - PlayerController.instance.transform.position.y), distance.value, checkType, floatingPoint);
        }
    }
}
