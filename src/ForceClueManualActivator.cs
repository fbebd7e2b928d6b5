using UnityEngine;

public class ForceClueManualActivator : MonoBehaviour {

	public ForceClue forceClue;

	void OnEnable() {
		forceClue.ManualSetup();
		// Removes only this component, so the clue is forced once even if the object is enabled
		// again.
		Destroy( this ); // Destroy manual activator only after its first activation
	}
}
