/*
 * Sends the enemy to a random spot and then runs a short recovery before ending. When a minimum or
 * maximum distance is set, the spot is drawn with those bounds. Enemy.MoveToPosition walks there
 * and calls OnPositionReached on arrival, which leads into ProceedToRecovery and then RecoverCo.
 * The animator mode in use at start is saved in previousAnimMode and put back during recovery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Pathfinding;

[Name("Move Near Player")]
[Category("Prototype")]
[Description("Move near the player")]
public class MyMoveNearPlayer : ActionTask {
	public BBParameter<float> recoveryTime = 0.1f;
	public BBParameter<bool> showPrototypeActions;

	public BBParameter<float> minDistanceFromPlayer;
	public BBParameter<float> maxDistanceFromPlayer;
	public BBParameter<float> movespeed;
	public BBParameter<float> rotationSpeed;
	public BBParameter<MyEvent> recoverEvent;
	public BBParameter<int> animMode;
	public BBParameter<int> animState;
	public BBParameter<int> animStateType;

	private Enemy enemy;
	private EnemyPrototypeActions enemyActions;
	private EnemyAnimationController animationController;
	private Coroutine recoverCoroutine;
	private int previousAnimMode;

	protected override string OnInit (){
		enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
		animationController = agent.GetComponent<EnemyAnimationController>();
		enemy = agent.GetComponentInChildren<Enemy>();
		return base.OnInit ();
	}

	protected override void OnExecute() {
		enemy.StopAllAction ();

		if(animationController != null){
			// The mode is saved before this task overwrites it, so that RecoverCo can restore it.
			previousAnimMode = animationController.GetAnimatorMode();
		}

		if (showPrototypeActions.value) {
			// enemyActions is used here without a null check, unlike the later steps.
			enemyActions.followVisual.SetActive (true);
		} else if (animationController != null) {
			animationController.SetAnimatorMode(animMode.value);
			animationController.SetAnimatorState(animState.value);
			animationController.SetAnimatorStateType(animStateType.value);
		}

		Vector3 targetPosition;
		targetPosition = new Vector3 ();

		// The bounds are passed only when at least one of them is positive. Otherwise the
		// unbounded overload is used.
		if(minDistanceFromPlayer.value > 0f || maxDistanceFromPlayer.value > 0f){
			targetPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f, minDistanceFromPlayer.value, maxDistanceFromPlayer.value);
		}else{
			targetPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f);
		}

		// A zero vector is treated as no position found, and the spot is retried without distance
		// bounds.
		if(targetPosition.Equals(new Vector3())){
			targetPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f);
		}

		// If even the unbounded attempt gives zero, the task ends without moving.
		if(targetPosition.Equals(new Vector3())){
			EndAction();
		}else{
			// The task stays running until OnPositionReached fires. It does not poll for arrival
			// itself.
			enemy.MoveToPosition(targetPosition, movespeed.value, rotationSpeed.value, OnPositionReached, true);
		}

	}

	void OnPositionReached(){
		ProceedToRecovery ();
	}

	void ProceedToRecovery(){

		// Any movement still active is halted before recovery begins.
		enemy.StopAllAction ();

		if(enemyActions != null){
			enemyActions.followVisual.SetActive (false);
		}

		if(recoveryTime.value > 0f){
			recoverCoroutine = enemy.StartCoroutine (RecoverCo ());
		}else{
			EndAction ();
		}
	}

	IEnumerator RecoverCo(){
		
		if(!showPrototypeActions.value && animationController != null){
			// Restoring the saved mode and zeroing state and state type returns the animator to
			// what it was doing before the move.
			animationController.SetAnimatorMode(previousAnimMode);
			animationController.SetAnimatorState (0);
			animationController.SetAnimatorStateType (0);
			animationController.Continue ();
		}


		if(recoverEvent.value != null){
			agent.GetComponent<MyEventController>().PlayEvent(recoverEvent.value);
		}

		if(enemyActions != null){
			enemyActions.statusEffect.SetActive (true);
		}
		
		yield return new WaitForSeconds (recoveryTime.value);
		
		if(enemyActions != null){
			enemyActions.statusEffect.SetActive (false);
		}

		// The handle is cleared before EndAction, once the wait has finished.
		recoverCoroutine = null;
		
		EndAction();
	}
}
