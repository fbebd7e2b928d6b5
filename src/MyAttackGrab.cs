/*
 * A grab melee attack for an enemy, with all timing done by coroutines started on the agent's
 * Enemy component. OnExecute sets the attack animation and starts two timers at once: one that
 * opens and later closes a grab trigger, and one that ends the action if no player was hit in
 * time. A player hit that is not evaded starts the grab, which takes control of the player, snaps
 * them to an attacher point, holds them, deals damage on its own timer, then sets them down with
 * an optional throw or slide. The grab then goes into recovery, which ends the action. The
 * coroutine handle fields are non-null only while their coroutine runs; OnStop uses them to stop
 * what is still running, release a held player and mark the animation as interrupted.
 */
#pragma warning disable 0618  
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using System.Collections;

[Category("Prototype/Attacks")]
[Name("Attack Grab")]
public class MyAttackGrab : NodeCanvas.Framework.ActionTask {

	/// <summary>
	/// When true, the animator changes are skipped and the status effect object is shown during
	/// recovery instead.
	/// </summary>
	public BBParameter<bool> showPrototypeActions;
	public BBParameter<string> triggerObjName = "AttackMeleeTrigger";
	public BBParameter<float> triggerActivateDelay = 1f;
	public BBParameter<float> triggerActiveDuration = .5f;
	/// <summary>
	/// Zero or less moves the player to the attacher in one step with no interpolation.
	/// </summary>
	public BBParameter<float> grabSnapDuration = 0f;
	public BBParameter<float> grabDuration = 1f;
	/// <summary>
	/// Counted from OnExecute, not from trigger activation.
	/// </summary>
	public BBParameter<float> grabFailDuration = 2f;
	public BBParameter<float> damage = 1f;
	public BBParameter<float> damageDelay = 1f;
	/// <summary>
	/// Zero or less ends the action right after the grab, with no recovery phase.
	/// </summary>
	public BBParameter<float> recoveryTime = .3f;
	public BBParameter<bool> undodgable;
	/// <summary>
	/// Name of a child of the agent, searched by FindByName, at whose position the held player is
	/// placed.
	/// </summary>
	public BBParameter<string> grabAttacherName;
	/// <summary>
	/// Divides the attacher's offset from the agent by the agent's x scale, for agents whose scale
	/// would otherwise push the attach point too far out.
	/// </summary>
	public BBParameter<bool> grabAttacherScaleCompensation;
	public MeleeAttackDestructionType destructionType;
	public BBParameter<PlayerFeedbackTypeStruct> playerFeedbackType;
	/// <summary>
	/// Offset along the agent's own right, up and forward axes where the player is put down after
	/// the hold; its y part is later overridden by the player's original height.
	/// </summary>
	public Vector3 playerFeedbackOffset = Vector3.zero;
	public int animMode = 0;
	public int animState = 0;
	public int animStateType = 0;
	public int targetAnimState = 0;
	public MyEvent chargeEvent = null;
	public MyEvent grabEvent = null;
	public MyEvent attackImpactEvent = null;
	public MyEvent feedbackEvent = null;
	public MyEvent recoverEvent = null;

	private EnemyPrototypeActions enemyActions;
	private EnemyAnimationController animationController;
	private Enemy enemy;
	private Transform target;
	/// <summary>
	/// Lets only the first player contact in an execution count; reset in OnExecute.
	/// </summary>
	private bool hasAttackColliderHitPlayer = false;
	/// <summary>
	/// Each handle is set when its coroutine starts and cleared when it finishes, so a non-null
	/// handle means that phase is still running.
	/// </summary>
	private Coroutine grabCoroutine = null;
	private Coroutine grabFailedCoroutine = null;
	private Coroutine grabbedCoroutine = null;
	private Coroutine recoverCoroutine = null;
	private Coroutine damageDelayCoroutine = null;
	/// <summary>
	/// The flashlight and its original parent, kept so it can be reattached after the grab or in
	/// ReleaseHeldPlayer.
	/// </summary>
	private Transform playerLights;
	private Transform playerLightsParent;
	private Vector3 throwDirection;
	/// <summary>
	/// Animator mode from before the attack, restored in RecoverCo.
	/// </summary>
	private int previousAnimMode = 0;

	protected override string OnInit() {
		enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
		animationController = agent.GetComponent<EnemyAnimationController> ();
		// The target transform is read once here, so a later change of the blackboard "Target" is
		// not seen by this task.
		target = blackboard.GetValue<GameObject> ("Target").transform;

		enemy = agent.GetComponentInChildren<Enemy>();
		return base.OnInit ();
	}

	protected override void OnExecute()
	{
		// Every coroutine runs on the Enemy component, so without one nothing is started.
		if(enemy == null) {
			return;
		}

		if(animationController != null) {
			previousAnimMode = animationController.GetAnimatorMode ();
		}

		hasAttackColliderHitPlayer = false;

		if(chargeEvent != null) {
			agent.GetComponent<MyEventController>().PlayEvent (chargeEvent);
		}

		if(!showPrototypeActions.value && animationController != null) {
			animationController.SetAnimatorMode (animMode);
			animationController.SetAnimatorState (animState);
			animationController.SetAnimatorStateType (animStateType);
			animationController.ForceUpdateAnimator ();
		}

		// Both timers start together; with the defaults the trigger opens at 1 s and closes at 1.5
		// s, before the 2 s fail timeout fires.
		grabCoroutine = enemy.StartCoroutine(HandleGrabTriggerCo());
		grabFailedCoroutine = enemy.StartCoroutine(HandleGrabFailedDurationCo());
	}

	IEnumerator HandleGrabFailedDurationCo() {
		yield return new WaitForSeconds(grabFailDuration.value);

		// Cleared before the check so a stop raised from EndAction does not count this timer as
		// still running.
		grabFailedCoroutine = null;

		// A hit before the timeout leaves ending to the grab and recovery chain instead, unless an
		// evaded hit started no grab.
		if(!hasAttackColliderHitPlayer || (grabbedCoroutine == null && recoverCoroutine == null)) {
			EndAction();
		}
	}

	IEnumerator HandleGrabTriggerCo() {
		yield return new WaitForSeconds(triggerActivateDelay.value);

		if(enemyActions != null) {
			// Damage is the base value times the boss multiplier (1 for other enemies) times the
			// global setting; base 1, boss multiplier 1.5 and setting 2 give 3.
			float damageMulti = 1f;
			if(enemy.enemyStats.IsBossEnemy()) {
				damageMulti = ((BossEnemyStats)enemy.enemyStats).damageMultiplier;
			}

			enemyActions.EnableGrabTrigger(damage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier, triggerObjName.value, destructionType, OnAttackColliderHit, OnAttackWallColliderHit);
		}

		// The trigger closes after its active time whether or not it hit anything.
		yield return new WaitForSeconds(triggerActiveDuration.value);

		if(enemyActions != null) {
			enemyActions.DisableGrabTrigger(triggerObjName.value);
		}

		grabCoroutine = null;
	}

	void OnAttackColliderHit(Collider coll) {
		if(coll.CompareTag(Tags.Player) == true && !hasAttackColliderHitPlayer) {
			hasAttackColliderHitPlayer = true;

			// Random.value is in [0,1), so with an evasion chance of 0.25 the hit is evaded when
			// the roll falls below 0.25.
			bool isEvaded = Random.value < Singleton<PlayerStats>.instance.GetEvasionChance();
			// Invulnerability and dodging only decide whether the grab event plays; the grab
			// coroutine below depends on the evasion roll alone.
			if(grabEvent != null && !isEvaded && !Singleton<PlayerController>.instance.IsInvulnerable()) {

				if(!Singleton<PlayerController>.instance.IsInvulnerableFromDodge() || undodgable.value == true) {
					agent.GetComponent<MyEventController>().PlayEvent (grabEvent);
				}
			}

			if(!isEvaded) {
				grabbedCoroutine = enemy.StartCoroutine(GrabbedPlayerCo());
			}
		}

		// Breakable objects touched by the trigger are broken when the flag allows it, apart from
		// any player hit.
		if(coll.gameObject.GetComponent<BreakableObject>() != null && destructionType.HasFlag(MeleeAttackDestructionType.BreakFurniture)) {
			coll.gameObject.GetComponent<BreakableObject>().Break();
		}
	}

	IEnumerator GrabbedPlayerCo() {
		// Input and the character controller are switched off so the player's transform can be
		// moved directly for the snap and hold.
		Singleton<PlayerController>.instance.ForceStopDodge();
		Singleton<PlayerController>.instance.CanControl(false);

		Transform playerTransform = Singleton<PlayerController>.instance.transform;
		CharacterController characterController = Singleton<PlayerController>.instance.GetComponent<CharacterController>();
		characterController.enabled = false;

		Singleton<PlayerController>.instance.GetInventory().TurnTorchHaloOn(false, false);

		// The starting height is reused when the player is put down.
		Vector3 oldPosition = target.position;
		Quaternion oldRotation = target.rotation;

		throwDirection = agent.transform.forward;
		throwDirection.y = 0f;

		// The damage timer counts from the start of the grab and runs alongside the snap and hold.
		damageDelayCoroutine = enemy.StartCoroutine(DamageDelayCo());

		if(animationController != null) {
			animationController.Continue(true);
		}

		Singleton<PlayerController>.instance.enabled = false;
		Singleton<PlayerController>.instance.GetAnimationController().GrabbedByEnemy(targetAnimState);
		Singleton<PlayerController>.instance.SetPlayerStatus(PlayerStatus.Grabbed);

		float snapElapsedTimer = 0f;
		Transform attacherTransform = agent.transform.FindByName(grabAttacherName.value);
		Vector3 attacherPos = attacherTransform.position;

		if(grabAttacherScaleCompensation.value) {
			// Example: agent at the origin, attacher at (0,0,2) and x scale 2 give an attach point
			// of (0,0,1).
			attacherPos = agent.transform.position + (attacherTransform.position - agent.transform.position)/agent.transform.localScale.x;
		}

		Vector3 enemyPos = agent.transform.position;
		// Both points are flattened to the ground plane, so the player turns to face from the
		// attacher toward the agent without tilting.
		Quaternion newRotation = Quaternion.LookRotation(new Vector3(enemyPos.x, 0f, agent.transform.position.z) - new Vector3(attacherPos.x, 0f, attacherPos.z));

		if(grabSnapDuration.value > 0) {
			// Each pass advances by one fixed step; a 0.1 s snap with a 0.02 s fixed step takes
			// about six passes.
			while (snapElapsedTimer <= grabSnapDuration.value) {
				Singleton<PlayerController>.instance.transform.position = Vector3.Lerp(oldPosition, attacherPos, snapElapsedTimer/grabSnapDuration.value);
				Singleton<PlayerController>.instance.transform.rotation = Quaternion.Lerp(oldRotation, newRotation, snapElapsedTimer/grabSnapDuration.value);
				snapElapsedTimer += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate ();
			}

			// Do a final snap to exactly the new position & rot
		}

		Singleton<PlayerController>.instance.transform.position = attacherPos;
		Singleton<PlayerController>.instance.transform.rotation = newRotation;

		yield return new WaitForFixedUpdate ();

		playerLights = Singleton<PlayerController>.instance.GetInventory().GetFlashlight();
		playerLightsParent = playerLights.parent;
		// Unparenting keeps the flashlight where it is while the player is held; the remembered
		// parent is used to put it back.
		playerLights.transform.SetParent(null);

		Singleton<CameraController>.instance.enabled = false;

		yield return new WaitForSeconds(grabDuration.value);

		if(feedbackEvent != null) {
			agent.GetComponent<MyEventController>().PlayEvent (feedbackEvent);
		}

		// Example: an offset of (0,0,2) puts the player 2 units in front of the agent, at the
		// height they had when grabbed.
		Vector3 newPosition = agent.transform.position;
		newPosition += agent.transform.forward * playerFeedbackOffset.z;
		newPosition += agent.transform.right * playerFeedbackOffset.x;
		newPosition += agent.transform.up * playerFeedbackOffset.y;

		newPosition.y = oldPosition.y;
		target.position = newPosition;

		// Throw and slide settings are set here while the player is still disabled, and the hit
		// itself is applied only after control, camera and flashlight are restored; other feedback
		// types just release the player.
		if(playerFeedbackType.value.feedbackType == MeleeAttackPlayerFeedbackType.Throw) {
			Singleton<PlayerController>.instance.SetThrowValues(playerFeedbackType.value.feedbackDistance, playerFeedbackType.value.feedbackDuration);

		} else if(playerFeedbackType.value.feedbackType == MeleeAttackPlayerFeedbackType.Slide) {
			Singleton<PlayerController>.instance.SetSlideValues(playerFeedbackType.value.feedbackDistance, playerFeedbackType.value.feedbackDuration);
		}

		Singleton<PlayerController>.instance.enabled = true;

		characterController.enabled = true;

		playerLights.SetParent(playerLightsParent);
		playerLights.ZeroOut();

		Singleton<CameraController>.instance.enabled = true;

		if(playerFeedbackType.value.feedbackType == MeleeAttackPlayerFeedbackType.Slide) {
			Singleton<PlayerController>.instance.GetHitSlide (throwDirection, MeleeAttackPlayerFeedbackType.Grab);

		} else if(playerFeedbackType.value.feedbackType == MeleeAttackPlayerFeedbackType.Throw) {
			Singleton<PlayerController>.instance.GetHitThrown (throwDirection, playerFeedbackType.value.destructionType, MeleeAttackPlayerFeedbackType.Grab);
		}

		// Cleared before recovery so a stop during recovery does not try to release the player
		// again.
		grabbedCoroutine = null;

		ProceedToRecovery();
	}

	IEnumerator DamageDelayCo() {
		yield return new WaitForSeconds(damageDelay.value);

		float damageMulti = 1f;
		if(enemy.enemyStats.IsBossEnemy()) {
			damageMulti = ((BossEnemyStats)enemy.enemyStats).damageMultiplier;
		}

		Singleton<PlayerController>.instance.TakeDamage(damage.value * damageMulti * Singleton<GameSettings>.instance.EnemyDamageMultiplier, enemy, true, MeleeAttackPlayerFeedbackType.Grab);

		if(attackImpactEvent != null) {
			agent.GetComponent<MyEventController>().PlayEvent (attackImpactEvent);
		}
	}

	void OnAttackWallColliderHit(Collider coll) {
		if(coll.gameObject.layer == LayerMask.NameToLayer(Layers.Walls) || coll.gameObject.layer == LayerMask.NameToLayer(Layers.Doors)) {
			if(destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls)) {
				coll.gameObject.AddComponent<BreakableObject>();
				coll.gameObject.GetComponent<BreakableObject>().Break();
			}
		}
	}

	void ProceedToRecovery() {
		if(recoveryTime.value > 0f) {
			recoverCoroutine = enemy.StartCoroutine(RecoverCo());

		} else {
			EndAction();
		}
	}

	IEnumerator RecoverCo() {
		// Puts the animator back to the mode saved in OnExecute, with state and state type
		// cleared.
		if(!showPrototypeActions.value && animationController != null) {
			animationController.SetAnimatorMode (previousAnimMode);
			animationController.SetAnimatorState (0);
			animationController.SetAnimatorStateType (0);
			animationController.Continue(false);
			animationController.ForceUpdateAnimator ();
		}

		if(recoverEvent != null) {
			agent.GetComponent<MyEventController>().PlayEvent (recoverEvent);
		}

		if(showPrototypeActions.value && enemyActions != null) {
			enemyActions.statusEffect.SetActive(true);
		}

		yield return new WaitForSeconds(recoveryTime.value);

		if(showPrototypeActions.value && enemyActions != null) {
			enemyActions.statusEffect.SetActive(false);
		}

		recoverCoroutine = null;

		EndAction();
	}

	/// <summary>
	/// Undoes the grab's changes to the player, camera and flashlight when a grab is cut off; the
	/// flashlight is reattached only if it is still detached.
	/// </summary>
	private void ReleaseHeldPlayer() {
		Singleton<PlayerController>.instance.enabled = true;
		Singleton<PlayerController>.instance.GetComponent<CharacterController>().enabled = true;
		Singleton<PlayerController>.instance.CanControl(true);
		Singleton<CameraController>.instance.enabled = true;

		if(playerLights != null && playerLights.parent == null) {
			playerLights.SetParent(playerLightsParent);
			playerLights.ZeroOut();
		}
	}

	protected override void OnStop() {
		base.OnStop();

		// Worked out before the handles are cleared below, since that clearing would hide which
		// phases were running.
		bool wasInterrupted = grabCoroutine != null || grabbedCoroutine != null || grabFailedCoroutine != null || recoverCoroutine != null;

		if(enemy != null) {
			// The trigger may be open at stop time, so it is closed here.
			if(grabCoroutine != null) {
				enemy.StopCoroutine(grabCoroutine);
				if(enemyActions != null) {
					enemyActions.DisableGrabTrigger(triggerObjName.value);
				}
			}
			if(grabFailedCoroutine != null) {
				enemy.StopCoroutine(grabFailedCoroutine);
			}
			if(grabbedCoroutine != null) {
				enemy.StopCoroutine(grabbedCoroutine);
				// The damage timer is stopped only together with an active grab, so a grab cut off
				// early deals no delayed damage.
				if(damageDelayCoroutine != null) {
					enemy.StopCoroutine(damageDelayCoroutine);
				}
				ReleaseHeldPlayer();
			}
			if(recoverCoroutine != null) {
				enemy.StopCoroutine(recoverCoroutine);
			}
		}

		grabCoroutine = null;
		grabFailedCoroutine = null;
		grabbedCoroutine = null;
		recoverCoroutine = null;

		// For a dead enemy the animator reset and Break trigger are skipped.
		if(blackboard.GetValue<bool>("Dead") == true) {
			return;
		}

		if(animationController != null) {
			animationController.SetAnimatorState (0);
			animationController.SetAnimatorStateType (0);
			animationController.ForceUpdateAnimator ();

			// Any coroutine still running at stop means the attack was cut off mid-way, so the Break
			// trigger interrupts its animation.
			if(wasInterrupted) {
				animationController.SetTrigger (AnimationTriggerType.Break.ToString());
			}
		}
	}
}
