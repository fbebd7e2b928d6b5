/*
 * Pushes the agent backwards, away from the way it faces, then holds a recovery pause before the
 * task ends. With useSpeed off, OnExecute starts MoveCo on the Enemy component. MoveCo spreads
 * moveDistance over moveTime in fixed steps, shaped by moveCurve, and then hands over to
 * ProceedToRecovery and RecoverCo. With useSpeed on, OnUpdate slides the agent at moveSpeed every
 * frame, and the task runs until it is stopped from outside. In both modes OnUpdate snaps the
 * agent's height to the floor, and moveRoutine holds whichever coroutine is running so that OnStop
 * can cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Pathfinding;

[Category("Prototype/Retreat")]
[Name("Move Backwards")]
public class MyMoveBackwards : ActionTask {
	public BBParameter<Color> moveStatusColor = new Color(1f,0.39f,0.39f);
	public BBParameter<float> rotationSpeed = 0f;
	public BBParameter<bool> useSpeed = false;
	public BBParameter<float> moveSpeed = 0.5f;
	public BBParameter<float> moveDistance = 0.3f;
	public BBParameter<float> moveTime = 0.3f;
	public BBParameter<float> recoveryTime = 0.3f;
	public BBParameter<bool> showPrototypeActions;
	public BBParameter<AnimationCurve> moveCurve;
	public BBParameter<AnimationTriggerType> animTrigger;
	public BBParameter<int> animMode;
	public BBParameter<int> animState;
	public BBParameter<int> animStateType;
	public BBParameter<MyEvent> moveEvent;
	public BBParameter<MyEvent> recoverEvent;

	private EnemyPrototypeActions enemyActions;
	private EnemyAnimationController animationController;
	private Enemy enemy;
	private CharacterController characterController;
	private Coroutine moveRoutine;

	protected override string OnInit (){
		enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
		animationController = agent.GetComponent<EnemyAnimationController>();
		enemy = agent.GetComponentInChildren<Enemy>();
		if(agent.GetComponent<CharacterController>() != null){
			characterController = agent.GetComponent<CharacterController>();
		}
		return base.OnInit ();
	}

	protected override void OnExecute() {

		// This clears every coroutine on the Enemy, including a MoveCo or RecoverCo left over from
		// an earlier run of this task, before a new one is started.
		enemy.StopAllCoroutines();
		enemy.StopAllAction();

		if(!showPrototypeActions.value && animationController != null){

			if(animTrigger.value != AnimationTriggerType.None){
				animationController.SetTrigger (animTrigger.value.ToString());
			}
			animationController.SetAnimatorMode(animMode.value);
			animationController.SetAnimatorState(animState.value);
			animationController.SetAnimatorStateType(animStateType.value);
		}

		if(moveEvent.value != null){
			agent.GetComponent<MyEventController>().PlayEvent(moveEvent.value);
		}

		if(showPrototypeActions.value && enemyActions != null){
            enemyActions.ShowStatusEffect(moveStatusColor.value);
		}

		// Only the timed mode has an end of its own, since EndAction is reached only through
		// MoveCo. The speed mode is driven from OnUpdate instead.
		if(!useSpeed.value){
			moveRoutine = enemy.StartCoroutine(MoveCo());
		}
	}

	IEnumerator MoveCo(){

		// The target is fixed once from the starting facing, so turning toward the player during
		// the loop does not change the retreat direction.
		Vector3 targetPosition = agent.transform.position - (agent.transform.forward * moveDistance.value);
		Vector3 startPosition = agent.transform.position;
		// This counts down from moveTime. If moveTime is 0, the loop is skipped and recovery
		// starts at once.
		float elapsedTime = moveTime.value;

		Vector3 charMovePosition = startPosition;
		Vector3 prevCharMovePosition = startPosition;
		
		while(elapsedTime > 0f){

			if(moveDistance.value > 0f){
				
				// Progress starts at 0 and grows by fixedDeltaTime/moveTime per step. For example,
				// with 0.02/0.3 it grows by about 0.067 per step.
				float progress = (moveTime.value-elapsedTime)/moveTime.value;
				
				charMovePosition = Vector3.Lerp (startPosition, targetPosition, moveCurve.value.Evaluate(progress));
				// Only the change since the previous step is passed, because
				// CharacterController.Move takes a relative offset rather than a position.
				Vector3 moveOffset = charMovePosition - prevCharMovePosition;
				prevCharMovePosition = charMovePosition;
				
				characterController.Move (moveOffset);
			}

			if(rotationSpeed.value > 0f){
				// The turn is capped at rotationSpeed degrees per second, scaled by fixedDeltaTime
				// to match the WaitForFixedUpdate pacing.
				agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, Quaternion.LookRotation(PlayerController.instance.transform.position - agent.transform.position), rotationSpeed.value * Time.fixedDeltaTime);
			}
			
			elapsedTime -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		ProceedToRecovery ();
	}

	void ProceedToRecovery(){
		
		// The status effect is hidden whether or not prototype visuals were shown.
		if(enemyActions != null){
            enemyActions.HideStatusEffect();
		}

		// If recoveryTime is 0 or less, the task ends immediately with no recovery effects.
		if(recoveryTime.value > 0f){
			
			moveRoutine = enemy.StartCoroutine (RecoverCo ());
		}else{
			EndAction ();
		}
	}

	IEnumerator RecoverCo(){
		
		if(!showPrototypeActions.value && animationController != null){
			animationController.Continue();
		}

		if(recoverEvent.value != null){
			agent.GetComponent<MyEventController>().PlayEvent(recoverEvent.value);
		}

		if(enemyActions != null){
            // Red marks the recovery window and stays on until OnStop hides it.
            enemyActions.ShowStatusEffect(Color.red);
		}

		yield return new WaitForSeconds (recoveryTime.value);
		
		EndAction();
	}

	protected override void OnStop (){
		base.OnStop ();

		// Whichever coroutine is current, the move or the recovery, is cancelled here.
		if(moveRoutine != null){
			enemy.StopCoroutine (moveRoutine);
			moveRoutine = null;
		}

		if(enemyActions != null){
            enemyActions.HideStatusEffect();
		}

		if(animationController != null){
			// The animator state and state type are reset to 0 so the retreat pose does not
			// persist.
			animationController.SetAnimatorState (0);
			animationController.SetAnimatorStateType (0);
		}
	}

	protected override void OnUpdate() {
		base.OnUpdate ();

		if(useSpeed.value){
			// SimpleMove takes a velocity in units per second, ignores its y component and applies
			// gravity itself.
			Vector3 newVelocity = -agent.transform.forward * moveSpeed.value;
			characterController.SimpleMove (newVelocity);

			if(rotationSpeed.value > 0f){
				agent.transform.rotation = Quaternion.RotateTowards(agent.transform.rotation, Quaternion.LookRotation(PlayerController.instance.transform.position - agent.transform.position), rotationSpeed.value * Time.deltaTime);
			}
		}

		//Moved stick to floor
		RaycastHit hit;
		// The ray starts 2 units above the agent and reaches 5 units down, so floors from 2 above
		// to 3 below are found.
		Physics.Raycast (agent.transform.position+(Vector3.up*2), Vector3.down, out hit, 5f, LayerMask.GetMask(Layers.Floor));
		// When nothing is hit, hit keeps its default value with no collider, and the position is
		// left alone.
		if(hit.collider != null){
			Vector3 newPos = agent.transform.position;
			newPos.y = hit.point.y; 
			agent.transform.position = newPos;
		}
	}

}
