/*
 * Switches a referenced component's enabled state the first time an object on a layer in layerMask
 * enters this trigger, following toggleType, and can then remove this object's first trigger
 * collider and disable this script. The hasBeenTriggered flag makes the whole reaction happen
 * once.
 */
using UnityEngine;
using System.Linq;

public class ToggleComponentOnTriggerEnter : MonoBehaviour {
	public MonoBehaviour component;
	public ToggleType toggleType;
	public LayerMask layerMask;
	public bool destroyTriggerAfterToggle;

	/// <summary>
	/// Set on the first matching entry and never cleared here, so later entries are ignored even
	/// while the trigger collider still exists.
	/// </summary>
	bool hasBeenTriggered;

	/// <summary>
	/// Enable and Disable set the state outright, Toggle flips it, and EnableAfterDisable turns it
	/// off and then back on.
	/// </summary>
	[System.Serializable]
	public enum ToggleType {
		Enable,
		EnableAfterDisable,
		Disable,
		Toggle
	}

	void OnTriggerEnter(Collider coll) {
		if (hasBeenTriggered) return;
		// Shifts 1 by the layer index to get that layer's bit; layer 8 gives 256, which passes
		// only if bit 8 is set in layerMask.
		if (((1 << coll.gameObject.layer) & layerMask) != 0) {
			hasBeenTriggered = true;
			if (toggleType == ToggleType.Toggle) component.enabled = !component.enabled;
			else if (toggleType == ToggleType.EnableAfterDisable) {
				// Turned off now and back on through ExecuteAfter with a zero delay, rather than
				// on the same line.
				component.enabled = false;
				this.ExecuteAfter(0, () => {
					component.enabled = true;
				});
			}
			else component.enabled = (toggleType == ToggleType.Enable);

			// destroy the first collider with isTrigger enabled so it's not triggered again
			if (destroyTriggerAfterToggle) {
				var trigger = GetComponents<Collider>().ToList().FirstOrNull(x => x.isTrigger);
				if (trigger != null) Destroy(trigger);
				enabled = false;
			}
		}
	}
}
