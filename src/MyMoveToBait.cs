/*
 * Walks the enemy to a bait object and eats it until something interrupts. The bait object and its
 * stats are read from the blackboard when the task executes. On arrival, OnReachedBait starts a
 * timer whose length comes from PlayerStats. OnUpdate ends the action when that timer runs out,
 * the bait disappears or the enemy takes damage, clearing the EatingBait flag and destroying the
 * bait.
 */
using UnityEngine;
using UnityEngine.AI;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Pathfinding;

[Description("Move to the bait and eat it")]
[Name("Move to Bait")]
[Category("Prototype")]
public class MyMoveToBait : ActionTask {
	public BBParameter<Color> statusColor = Color.red;
	public BBParameter<bool> showPrototypeActions;

	public BBParameter<float> movespeed;
	public BBParameter<float> rotationSpeed;
	public BBParameter<MyEvent> eatEvent;
	public BBParameter<int> animMode;
	public BBParameter<int> animState;
	public BBParameter<int> animStateType;

	private Enemy enemy;
	private EnemyPrototypeActions enemyActions;
	private EnemyAnimationController animationController;
	private GameObject baitGo;
	private ExtraGearStats baitStats;
	private float disabledTimer;
	private bool hasStartedEating;

	protected override string OnInit (){
		enemyActions = agent.GetComponentInChildren<EnemyPrototypeActions>();
		animationController = agent.GetComponent<EnemyAnimationController>();
		enemy = agent.GetComponentInChildren<Enemy>();
		return base.OnInit ();
	}

	protected override void OnExecute() {
		baitGo = blackboard.GetVariable<GameObject>("BaitGo").value;
		baitStats = blackboard.GetVariable<ExtraGearStats>("BaitStats").value;
		hasStartedEating = false;
		// Infinity keeps the timeout from firing until OnReachedBait sets a real end time.
		disabledTimer = Mathf.Infinity;

		enemy.StopAllAction ();

		if(showPrototypeActions.value){
			enemyActions.ShowStatusEffect(statusColor.value);
		}else{
			animationController.SetAnimatorMode(animMode.value);
			animationController.SetAnimatorState(animState.value);
			animationController.SetAnimatorStateType(animStateType.value);
		}

		enemy.MoveToPosition (baitGo.transform.position, movespeed.value, rotationSpeed.value, OnReachedBait, true);
	}

	protected override void OnUpdate() {
		base.OnUpdate ();

		if(hasStartedEating){
			// Because of Unity's null overload, baitGo == null is also true once the bait has been
			// destroyed elsewhere.
			if(disabledTimer < Time.time || baitGo == null || enemy.HasTakenDamage()){
				blackboard.SetValue ("EatingBait", false);

				if(baitGo){
					Object.Destroy (baitGo);
				}

				EndAction ();
			}
		}

	}
	
	void OnReachedBait(){
		// The callback unsubscribes itself first, so that later movement events do not call it
		// again.
		enemy.RemoveMoveToPositionCallback (OnReachedBait);
		// For example, if Time.time is 10 and the duration is 3, eating stops once Time.time
		// passes 13.
		disabledTimer = Time.time+ Singleton<PlayerStats>.instance.GetBaitDisableDuration(baitStats);
		hasStartedEating = true;
		enemy.StopAllAction();

		if(baitGo != null) {
			agent.transform.LookAt2D(baitGo.transform.position);
        }
	}

}
