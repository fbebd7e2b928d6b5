/*
 * Plays an animation by setting the agent's Animator parameters, or by showing a colored status
 * effect when prototype visuals are on. Root motion is switched on at execute and off again on end
 * or stop. The task ends after the duration has passed, unless dynamic is set, in which case it
 * runs until stopped.
 */
using UnityEngine;
using UnityEngine.AI;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Pathfinding;

[Category("Prototype") ]
[Name("Play Anim")]
public class MyPlayAnimation : ActionTask {
	public BBParameter<bool> dynamic = false;
	public BBParameter<bool> showPrototypeActions;
	public BBParameter<Color> statusColor = new Color(1f,0.39f,0.39f);

	public BBParameter<bool> stopMovement;
	public BBParameter<bool> rootMotion;
	public BBParameter<float> duration;
	public BBParameter<MyEvent> triggerEvent;
	public BBParameter<AnimationTriggerType> animTrigger;
	public BBParameter<int> animMode;
	public BBParameter<int> animState;
	public BBParameter<int> animStateType;

	private EnemyPrototypeActions enemyActions;
	private Enemy enemy;
	private Animator animator;
	private bool hasExecuted;

	protected override string OnInit (){
		enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
		enemy = agent.GetComponentInChildren<Enemy>();
		animator = agent.GetComponent<Animator>();
		return base.OnInit ();
	}

	protected override void OnExecute() {
		if(rootMotion.value){
			animator.applyRootMotion = true;
		}

		if(triggerEvent.value != null){
			agent.GetComponent<MyEventController>().PlayEvent(triggerEvent.value);
		}

		if(enemy != null && stopMovement.value){
			enemy.StopAllCoroutines();
			enemy.StopAllAction();
		}

		if(showPrototypeActions.value){
			enemyActions.ShowStatusEffect(statusColor.value);
		}else{
			if(animator != null){
				
				if(animTrigger.value != AnimationTriggerType.None){
					// The enum member's name is used as the trigger name, so both must match.
					animator.SetTrigger (animTrigger.value.ToString());
				}
				
				// These names must match the parameters defined on the Animator controller.
				animator.SetInteger ("Mode", animMode.value);
				animator.SetInteger ("State", animState.value);
				animator.SetInteger ("StateType", animStateType.value);
				// Updating the animator manually applies the new parameters this frame instead of
				// the next.
				animator.Update (Time.deltaTime);
			}
		}
	}

	protected override void OnUpdate (){
		// In dynamic mode there is no timeout, so the task ends only when it is stopped from
		// outside.
		if(dynamic.value){ return; }

		// elapsedTime is the ActionTask's time since execution began.
		if(elapsedTime >= duration.value){

			if(rootMotion.value){
				animator.applyRootMotion = false;
			}

			if(showPrototypeActions.value){
				enemyActions.HideStatusEffect(); 
			}

			EndAction(); 
		}
	}

	protected override void OnStop() {

		if(rootMotion.value){
			animator.applyRootMotion = false;
		}

		if(showPrototypeActions.value){
			enemyActions.statusEffect.SetActive(false);
		}
	}
}
