/*
 * Plays an audio event once, the first time a collider on the Floor layer enters this trigger.
 */
using UnityEngine;

public class RedundantTriggerAudioOnTriggerEnter : MonoBehaviour {

  public LayerMask layerMask;
  public MyAudioEventData audioEventData;
  private bool triggered;

  private void OnTriggerEnter(Collider coll) {
    // Unity sends trigger messages to disabled scripts too, so this check is what makes disabling
    // the component work.
    if(!enabled)
      return;
    if(!triggered && coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor)) {
      // The position passed is default(Vector3), which is the world origin.
      MyEventController.PlayAudioEvent(audioEventData, default(Vector3));
      triggered = true;
    }
  }

  private void Start() {

  }
}
