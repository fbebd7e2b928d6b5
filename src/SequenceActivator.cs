using UnityEngine;

/// <summary>
/// Activates and deactivates objects on a timeline, each event firing once when elapsed time passes
/// its delay.
/// </summary>
public class SequenceActivator : MonoBehaviour {

	[System.Serializable]
	public class sequenceEvent {
		public float delay;
		public GameObject enableObj;
		public GameObject disableObj;
		[HideInInspector]
		public bool fired;
	} //end of class

	//Add a stack of delays with variable on/off states and durations
	public sequenceEvent[] sequenceEvents;
	private float timeLapsed = 0;
	public bool ResetOnReactivation; 
	public bool activateOnCollision;
	/// <summary>
	/// The mask holds layer 9 only.
	/// </summary>
	public LayerMask collisionMask = 512;
	private bool activated;
  public bool checkCanSeeTarget;
  public Vector3 canSeeOffset;
  private LayerMask canSeeTargetMask = 27904;

  public bool usesHazardControllerLogic { get; set; }
  public EnemyMinionType enemyMinionType { get; set; }

  public void OnDisable() {
		// Resetting on disable makes the sequence replay from the start when re-enabled.
		if(ResetOnReactivation) {
			timeLapsed = 0;
			activated = false;
			foreach(var s in sequenceEvents) {
				s.fired = false;
			}
		} //End of if

	} //end of funciton

	void OnTriggerStay (Collider coll) {
    if(!enabled)
      return;

    if(!activateOnCollision)
			return;

		if(activated)
			return;

    if(usesHazardControllerLogic && !HazardController.instance.CanActivate(enemyMinionType))
      return;

    // True only when the collider's layer bit is already in the mask.
    if(collisionMask == (collisionMask | (1 << coll.gameObject.layer))) {
      if(checkCanSeeTarget) {
        var lineStart = transform.TransformPoint(canSeeOffset);
        // Aims one unit above the player's pivot.
        var lineEnd = PlayerController.instance.transform.position + Vector3.up * 1f;
        // Activates only if nothing on canSeeTargetMask lies between the offset point and the
        // player.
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
		// Without collision activation the timer starts on the first update.
		if(activateOnCollision && !activated)
			return;

    timeLapsed += Time.deltaTime;

		foreach( var s in sequenceEvents) {
			// Events are checked every frame, so several can fire in one frame if delays are
			// close.
			if(timeLapsed >= s.delay) {
				Switch(s);
			} //End of if
		} //end of for


	} //end of funciton

	public void Switch(sequenceEvent switcher) {

		if(switcher.fired)
			return;

		var disableObj = switcher.disableObj;
		var enableObj = switcher.enableObj;
		if(disableObj != null) {
			// Disable runs before enable, so an event naming one object for both leaves it active.
			disableObj.SetActive(false);
		}

		if(enableObj != null) {
			enableObj.SetActive(true);
		}

		switcher.fired = true;
	} //end of function

} //End of class
