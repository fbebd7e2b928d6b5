/*
 * After delay on enable, force-closes the player's quick menus, but only when the player is
 * inside, and plays audioEvent only if ForceCloseQuickMenus returns true and the event is
 * assigned.
 */
using UnityEngine;

public class TriggerMenuUiForceClose : MonoBehaviour {
	[SerializeField]
	private float delay;
	[SerializeField]
	private MyAudioEventData audioEvent;

	void OnEnable() {
		this.ExecuteAfter(delay, () => {
			if (PlayerController.instance.IsPlayerInside() && PlayerController.instance.ForceCloseQuickMenus()) {
				if (audioEvent) MyEventController.PlayAudioEvent(audioEvent, new Vector3());
			}
		});
	}
}
