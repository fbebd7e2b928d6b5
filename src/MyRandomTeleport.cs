/*
 * Teleports the enemy again and again to random points on a ring around the target while
 * elapsedTime is below effectDuration, then lands it on the target's own position. Each hop plays
 * the event, starts a fade-out, waits, starts a fade-in, moves and faces the target, and then
 * waits out the recovery time. Fades write _Opacity on every renderer's material. FadeOut keeps
 * only one fade coroutine running at a time.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine.AI;

[Description("Randomally teleports around the player") ]
[Name("Teleport Randomly Around Player")]
[Category("Prototype") ]
public class MyRandomTeleport : ActionTask {

	public BBParameter<float> effectDuration = 2f;
	public BBParameter<float> teleportDuration = 0.1f;
	public BBParameter<float> fadeOutDuration = 0.1f;
	public BBParameter<float> fadeInDuration = 0.05f;
	public BBParameter<float> recoverDuration = 0.1f;
	public BBParameter<float> minTeleportDistance;
	public BBParameter<float> maxTeleportDistance;
	public MyEvent teleportEvent;

	private Enemy enemy;
	private Transform target;
	private CharacterController characterController;
	private Coroutine fadeCoroutine;

	protected override string OnInit ()
	{
		target = blackboard.GetValue<GameObject>("Target").transform;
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

		enemy.StartCoroutine (TeleportCo ());
	}
	
	IEnumerator TeleportCo (){

		// The condition is checked only between hops, so the last hop can run past effectDuration.
		// For example, with hops of 0.1 + 0.1 seconds and an effectDuration of 2, there are about
		// 10 hops.
		while(elapsedTime < effectDuration.value){

			if(teleportEvent != null){
				agent.GetComponent<MyEventController>().PlayEvent(teleportEvent);
			}
			
			FadeOut (true, fadeOutDuration.value);
			
			yield return new WaitForSeconds (teleportDuration.value);
			
			// The fade-in starts in the same frame as the move below, so the agent reappears at
			// the new spot.
			FadeOut (false, fadeInDuration.value);
			
			Vector3 newPosition = target.position;
			float angle = Random.Range(0f, 360f);
			// For example, with a minimum of 2, a maximum of 4 and Random.value 0.5, the radius is
			// 3.
			float radius = Mathf.Lerp(minTeleportDistance.value, maxTeleportDistance.value, Random.value);
			// Sine on x and cosine on z put angle 0 on the +z side of the target.
			newPosition.x += radius * Mathf.Sin(angle * Mathf.Deg2Rad);
			newPosition.z += radius * Mathf.Cos(angle * Mathf.Deg2Rad);
			newPosition.y = target.position.y;
	
			agent.transform.position = newPosition;
			agent.transform.LookAt2D(target.position);

			yield return new WaitForSeconds (recoverDuration.value);
		}


		FadeOut (true, fadeOutDuration.value);
		
		yield return new WaitForSeconds (teleportDuration.value);
		
		FadeOut (false, fadeInDuration.value);
		
		// The sequence finishes exactly on the target's position.
		agent.transform.position = target.position;
		agent.transform.LookAt2D(target.position);

		EndAction ();
	}

	void FadeOut(bool fadeOut, float fadeTime){
		if(fadeCoroutine != null){
			// Stopping the previous fade keeps two coroutines from writing opacity at the same
			// time.
			enemy.StopCoroutine(fadeCoroutine);
		}

		fadeCoroutine = enemy.StartCoroutine(FadeOutCo(fadeOut, fadeTime));
	}

	IEnumerator FadeOutCo(bool fadeOut, float fadeDuration){

		float fadeTime = 0;

		// The renderers are collected once per fade, and the same list is used for every step.
		List<Renderer> renderers = agent.gameObject.GetAllComponents<Renderer>();

		float start = fadeOut ? 1 : 0;
		float end = fadeOut ? 0 : 1;

		// The final value is written once the loop ends, so opacity always lands on the end value.
		while(fadeTime < fadeDuration){

            foreach (Renderer renderer in renderers) {
				if(renderer != null && renderer.material.HasProperty("_Color")) {
					renderer.material.SetFloat("_Opacity",Mathf.Lerp(start, end, fadeTime/fadeDuration));
				}
            }

			// For example, with a duration of 0.1 and fixed steps of 0.02, the fade takes about 5
			// steps.
			fadeTime += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}

		foreach (Renderer renderer in renderers) {
			if(renderer != null && renderer.material.HasProperty("_Color")) {
				renderer.material.SetFloat("_Opacity", end);
			}
		}
	}

	protected override void OnStop(){
		base.OnStop ();
		if(characterController != null){
			characterController.enabled = true;
		}
	}
}
