/*
 * On each enable, waits delay through ExecuteAfter, then drives this object's Animator by firing
 * the trigger named after animTrigger unless it is None and setting the Mode, State and StateType
 * integers.
 */
using UnityEngine;

public class TriggerAnim : MonoBehaviour {
	public float delay;
	public AnimationTriggerType animTrigger;
	public int animMode;
	public int animState;
	public int animStateType;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			PlayAnim();
		});
	}

	public void PlayAnim() {
		Animator animator = GetComponent<Animator>();

		if (animator != null) {
			if (animTrigger != AnimationTriggerType.None) {
				// The enum member's name is used as the Animator trigger name, so renaming a
				// member changes which trigger fires.
				animator.SetTrigger(animTrigger.ToString());
			}

			animator.SetInteger("Mode", animMode);
			animator.SetInteger("State", animState);
			animator.SetInteger("StateType", animStateType);
		}
	}

	public enum AnimationTriggerType {
		None,
		Continue,
		Interrupt,
		Break
	}
}
