/*
 * Teleports the enemy to a random spot after a short delay and ends the task. The
 * CharacterController is disabled while the transform is written directly and re-enabled in
 * OnStop. The spot is drawn with the distance bounds when either bound is positive, and is retried
 * without bounds if a zero vector comes back.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine.AI;

[Category("Prototype")]
[Description("Teleport to a random position")]
[Name("Teleport")]
public class MyRandomPositionTeleport : ActionTask {

	public BBParameter<bool> teleportOutside = false;
	public BBParameter<float> teleportDuration = 0.1f;
	public BBParameter<float> recoverDuration = 0.1f;
	public BBParameter<float> minDistanceFromPlayer;
	public BBParameter<float> maxDistanceFromPlayer;
	public BBParameter<bool> fallbackToPlayerPosition = false;
	public MyEvent teleportEvent;
	private Enemy enemy;
	private CharacterController characterController;

	private Coroutine fadeCoroutine;

	protected override string OnInit ()
	{
		enemy = agent.GetComponentInChildren<Enemy>();
		
		if(agent.GetComponent<CharacterController>() != null){
			characterController = agent.GetComponent<CharacterController>();
		}
		return base.OnInit ();
	}
	
	protected override void OnExecute (){
		enemy.StopAllAction();

		if(characterController != null){
			characterController.enabled = false;
		}

		// The coroutine runs on the Enemy, so the Enemy's coroutine controls affect it as well.
		enemy.StartCoroutine (TeleportCo ());
	}
	
	IEnumerator TeleportCo (){

		if(teleportEvent != null){
			agent.GetComponent<MyEventController>().PlayEvent(teleportEvent);
		}
		
		yield return new WaitForSeconds (teleportDuration.value);

		// Only non-boss enemies hide their health bar here.
		if(!enemy.enemyStats.IsBossEnemy()){
			enemy.HideHealthBar();
		}
		
		Vector3 newPosition = new Vector3 ();

		if(minDistanceFromPlayer.value > 0f || maxDistanceFromPlayer.value > 0f){
			// fallbackToPlayerPosition is passed through to the position search.
			newPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f, minDistanceFromPlayer.value, maxDistanceFromPlayer.value, false, -2, null, false, fallbackToPlayerPosition.value);
		}else{
			newPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f);
		}

		// A zero vector means no spot was found. The retry result is used as is.
		if(newPosition.Equals(new Vector3())){
			newPosition = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.5f);
		}
	
		agent.transform.position = newPosition;

		EndAction ();
	}

	protected override void OnStop(){
		base.OnStop ();
		if(characterController != null){
			characterController.enabled = true;
		}
	}
}
