/*
 * Node Canvas action that turns its Transform agent toward a target GameObject. Rotate runs on
 * start and on every update. While the angle to the target exceeds angleDifference, it steps the
 * rotation toward the target; once within that angle and after repeatDuration seconds have passed,
 * the action ends with success. Only the Y setting flattens the direction; X and Z behave like
 * XYZ.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

#pragma warning disable 109
namespace NodeCanvas.Tasks.Actions
{
    [Category("Movement")]
    public class RotateTowardsAxis : ActionTask<Transform>
    {

        [RequiredField]
        public BBParameter<GameObject> target;
        public Axis axis = Axis.Y;
        public BBParameter<float> speed = 2;
        [SliderField(1, 180)]
        public BBParameter<float> angleDifference = 5;

        public BBParameter<float> repeatDuration = 0;

        float myElapsedTime;

        public enum Axis
        {
            XYZ,
            X,
            Y,
            Z
        }

        protected override void OnExecute()
        {
            // Elapsed time restarts on each execution, so repeatDuration is measured from the
            // current run.
            myElapsedTime = 0f;
            Rotate();
        }

        protected override void OnUpdate()
        {
            myElapsedTime += Time.deltaTime;
            Rotate();
        }

        private void Rotate()
        {
            Vector3 diff = (target.value.transform.position - agent.transform.position);
            // Zeroing the height difference keeps the turn horizontal, even when the target is
            // above or below the agent.
            if (axis == Axis.Y)
                diff.y = 0;

            var angle = Vector3.Angle(diff, agent.forward);
            if (angle > angleDifference.value)
            {
                var q = Quaternion.LookRotation(diff);
                // The step uses deltaTime since it runs in OnUpdate, so the turn rate
                // follows elapsed time. For example, speed 2 turns 2 degrees per second
                // at any frame rate.
                agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, q, speed.value * Time.deltaTime);
            }
            else if (repeatDuration.value >= 0 && myElapsedTime >= repeatDuration.value)
                EndAction(true);
        }
    }
}
