/*
 * Makes the enemy wander along random A* paths requested through its Seeker. Each time EnemyAIPath
 * reports the target reached, a new random path is requested and the move settings are applied
 * again. This repeats until duration runs out. When moveDelay is positive, the path speed is held
 * at 0 until that much time has passed. The smoothing segment length is briefly raised to 4 and
 * then restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Pathfinding;

[Name("Random Path")]
[Category("Prototype/Move")]
public class MyRandomPath : ActionTask {

	public BBParameter<bool> faceDirection;
	public BBParameter<float> distance = 1;
	public BBParameter<float> variance = 1;
	public BBParameter<float> moveDelay;
	public BBParameter<float> movespeed;
	public BBParameter<float> rotationSpeed;
	public BBParameter<float> duration;
	public int animMode;
	public int animState;
	public int animStateType;

	private EnemyAnimationController animationController;
	private Transform target;
	private Enemy enemy;
	private SimpleSmoothModifier smoothModifier;
	private EnemyAIPath enemyAiPath;
	private float defaultMaxSegmentLength;

	private float timer;
	private bool isFirstPathing = true;

	protected override string OnInit (){
		animationController = agent.GetComponent<EnemyAnimationController>();
		target = blackboard.GetValue<GameObject>("Target").transform;
		enemy = agent.GetComponentInChildren<Enemy>();
		smoothModifier = enemy.GetComponent<SimpleSmoothModifier>();
		defaultMaxSegmentLength = smoothModifier.maxSegmentLength;
		enemyAiPath = agent.GetComponentInChildren<EnemyAIPath>();
		return base.OnInit ();
	}

	protected override void OnExecute() {
		if(moveDelay.value > 0){
			enemy.SetBaseMovespeed(movespeed.value);
			// Movement is held still here. OnUpdate releases it once moveDelay has passed.
			enemyAiPath.speed = 0;
		}

		enemy.StopAllAction();
		animationController.SetAnimatorMode(animMode);
		animationController.SetAnimatorState(animState);
		animationController.SetAnimatorStateType(animStateType);
		
		// This is an absolute end time. For example, starting at 12 with a duration of 4 ends the
		// task after 16.
		timer = Time.time+duration.value;

		smoothModifier.maxSegmentLength = 4f;
        StartCoroutine(DefaultSmoothModifierCo());
		FindPath ();

		AssignAiPath ();
	}

    IEnumerator DefaultSmoothModifierCo()
    {
        yield return new WaitForSeconds(0.2f);
        // After 0.2 seconds the segment length saved in OnInit is put back.
        smoothModifier.maxSegmentLength = defaultMaxSegmentLength;
    }

	void FindPath(){
		
		// A* path lengths are in integer units of 1000 per world unit, so a distance of 1 becomes
		// 1000.
		RandomPath path = RandomPath.Construct(agent.transform.position, Mathf.FloorToInt(distance.value*1000));
		path.aimStrength = 1;
		// With aimStrength 1, the search is pulled toward a point 10 units ahead of the agent's
		// facing.
		path.aim = agent.transform.position + agent.transform.forward*10;
		path.spread = Mathf.FloorToInt(variance.value*1000);
		Seeker seeker = agent.gameObject.GetComponent<Seeker>();
		seeker.StartPath (path, OnPathFound);
	}

	void AssignAiPath(){
		EnemyAIPath aiPath = agent.GetComponent<EnemyAIPath>();
		// The handler is added on each assignment and removed in OnTargetReached or when the task
		// stops, so exactly one subscription is held between arrivals.
		aiPath.onTargetReached += OnTargetReached;
		aiPath.canMove = true;

		// Only with no delay is the speed set here. With a delay, OnUpdate sets it each frame
		// after the delay.
		if(moveDelay.value == 0){
            enemy.SetBaseMovespeed(movespeed.value);
            aiPath.speed = enemy.baseMovespeed*enemy.GetSlowEffectMultiplier();
		}

        enemy.SetBaseRotationSpeed(rotationSpeed.value);
		// The rotation speed is scaled by the same slow multiplier as the move speed.
		aiPath.rotationSpeed = enemy.baseRotationSpeed*enemy.GetSlowEffectMultiplier();
    }

	void OnTargetReached(){
		enemy.GetComponent<EnemyAIPath>().onTargetReached -= OnTargetReached;
		FindPath ();
		AssignAiPath ();
	}

	void OnPathFound(Path p){
		if(p.error){
			// A failed search immediately asks for another random path.
			FindPath ();
		}else if(isFirstPathing){ 
			if(faceDirection.value){
				// The flag is cleared only when facing is used, so the turn happens at most once
				// for this task instance.
				isFirstPathing = false;
				// Index 1 is the first waypoint after the start. If the path has a single point,
				// that point is used.
				Vector3 faceOffset = (p.vectorPath.Count <= 1 ? p.vectorPath[0] : p.vectorPath[1])-agent.transform.position;
				// Flattening the offset limits the turn to yaw.
				faceOffset.y = 0f;
				agent.transform.rotation = Quaternion.LookRotation(faceOffset);
			}
		}
	}

	protected override void OnUpdate(){
		base.OnUpdate ();

		// For example, with a moveDelay of 0.5 the speed is applied on every update from 0.5
		// seconds onward.
		if(moveDelay.value > 0 && elapsedTime >= moveDelay.value){
            enemyAiPath.speed = enemy.baseMovespeed * enemy.GetSlowEffectMultiplier();
		}

		if(timer < Time.time){
			EndAction ();
		}
	}

	protected override void OnStop(){
		EnemyAIPath aiPath = agent.GetComponent<EnemyAIPath>();
		if(aiPath != null){
			aiPath.onTargetReached -= OnTargetReached;
		}
	}
}
