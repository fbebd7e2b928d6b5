/*
 * Turns MonoBehaviour components on or off on a timeline. Each entry fires once its delay has
 * elapsed since the timer started. With activateOnCollision off, the timer starts on the first
 * Update. With it on, the timer waits until OnTriggerStay sees a collider on a masked layer, and,
 * if required, a clear line to the player. The activated flag and each entry's fired flag stop
 * anything from repeating. When ResetOnReactivation is set, OnDisable clears them all so the
 * sequence replays on the next enable.
 */
using UnityEngine;

public class SequenceActivatorComponents : MonoBehaviour {

  [System.Serializable]
  public class sequenceEvent {
    /// <summary>
    /// Seconds after the timer starts; entries fire in array order within a frame, not sorted by
    /// delay.
    /// </summary>
    public float delay;
    public MonoBehaviour enableComponent;
    public MonoBehaviour disableComponent;
    [HideInInspector]
    public bool fired;
  } //end of class

  //Add a stack of delays with variable on/off states and durations
  public sequenceEvent[] sequenceEvents;
  private float timeLapsed = 0;
  public bool ResetOnReactivation; 
  public bool activateOnCollision;
  public LayerMask collisionMask = 512;
  private bool activated;
  public bool checkCanSeeTarget;
  public Vector3 canSeeOffset;
  private LayerMask canSeeTargetMask = 27904;

  public bool usesHazardControllerLogic { get; set; }
  public EnemyMinionType enemyMinionType { get; set; }

  public void OnDisable() {

    // Without this flag, a re-enabled sequence stays finished, because every entry is still marked
    // fired.
    if(ResetOnReactivation) {
      timeLapsed = 0;
      activated = false;
      foreach(var s in sequenceEvents) {
        s.fired = false;
      }
    }
  }

  void OnTriggerStay (Collider coll) {
    // Unity sends trigger messages to disabled scripts, so this check keeps a disabled sequence
    // from arming.
    if(!enabled)
      return;

    if(!activateOnCollision)
      return;

    if(activated)
      return;

    if(usesHazardControllerLogic && !HazardController.instance.CanActivate(enemyMinionType))
      return;

    // True only when the collider's layer bit is already in the mask; for layer 9, 1 << 9 is 512,
    // and ORing it into a mask that already holds 512 leaves the mask unchanged.
    if(collisionMask == (collisionMask | (1 << coll.gameObject.layer))) {
      if(checkCanSeeTarget) {
        var lineStart = transform.TransformPoint(canSeeOffset);
        // Aims one unit above the player's position.
        var lineEnd = PlayerController.instance.transform.position + Vector3.up * 1f;
        // Linecast returns true when something on canSeeTargetMask blocks the line, so activation
        // happens only when the view is clear; otherwise OnTriggerStay tries again on a later
        // physics step.
        if(!Physics.Linecast(lineStart, lineEnd, canSeeTargetMask)) {
          activated = true;
        }
      } else {
        activated = true;
      }
    }
  }
  
  // Update is called once per frame
  public void Update () {
    if(activateOnCollision && !activated)
      return;

    timeLapsed += Time.deltaTime;

    foreach( var s in sequenceEvents) {
      // Every elapsed entry is passed each frame, and Switch ignores the ones already fired.
      if(timeLapsed >= s.delay) {
        Switch(s);
      } //End of if
    } //end of for


  } //end of funciton

  public void Switch(sequenceEvent switcher) {

    if(switcher.fired)
      return;

    var disableComponent = switcher.disableComponent;
    var enableComponent = switcher.enableComponent;
    // Disabling happens before enabling, so a component named in both slots ends up enabled.
    if(disableComponent != null) {
      disableComponent.enabled = false;
    }

    if(enableComponent != null) {
      enableComponent.enabled = true;
    }

    switcher.fired = true;
  } //end of function

} //End of class
