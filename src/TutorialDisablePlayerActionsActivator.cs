/*
 * When enabled, allows or blocks journal and inventory toggling for the player; each disable flag
 * is passed on inverted.
 */
using UnityEngine;

public class TutorialDisablePlayerActionsActivator : MonoBehaviour {

	public bool disableJournalToggle;
	public bool disableInventoryToggle;

	void OnEnable() {
		Singleton<PlayerController>.instance.CanToggleJournalMenu(!disableJournalToggle);
		Singleton<PlayerController>.instance.CanToggleInventory(!disableInventoryToggle);
	}

}
