/*
 * Runs a character's telegraphed attacks as charge, execute and end steps that toggle visuals and
 * a shared melee trigger. Each frame it also mirrors height checks for the agent and the player
 * into the parent's Blackboard. Start caches the parent as the agent and the PlayerController
 * singleton as the target, and every aiming method below uses that target. While a melee attack is
 * active, FixedUpdate pushes the agent forward through its Rigidbody until AttackMeleeEnd clears
 * the flag. Resource extraction runs as start, update and end steps that share extractStartPos.
 */
using UnityEngine;
using System;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Pathfinding;
using ParadoxNotion;
using GAF;
using ProBuilder2.Common;

public class HackCharActions : MonoBehaviour 
{
	public GameObject attackArcCol;
	public GameObject attackMeleeCharge;
	public HackAttackCollider attackMeleeTrigger;
	public GameObject attackArcVisual;
	public GameObject attackAoeCharge;
	public GameObject attackAoe;
	public HackAttackCollider attackAoeTrigger;
	public GameObject attackRangedCharge;
	public GameObject teleportCue;
	public GameObject statusEffect;
	public GameObject exclamationIcon;
	public GameObject enemyResourceIcon;

	[HideInInspector]
	public bool attackMelee;

	[HideInInspector]
	public float attackMeleeDist;

	// Private
	private GameObject agent;
	private GameObject target;
	private Vector3 extractStartPos;

	void Start()
	{
		agent = transform.parent.gameObject;
		target = Singleton<PlayerController>.instance.gameObject;
		// Passed to LocalSettings.PutObjectInGarbage, the same call made later for each spawned
		// projectile.
		Singleton<LocalSettings>.instance.PutObjectInGarbage(teleportCue.transform);
	}

	void Update()
	{
		Vector3 pos = agent.transform.position;
		// The flag is rewritten every frame: y = -2 sets AgentOutside to true, and returning to y
		// = 0 sets it back to false on the next frame.
		if (pos.y < -1.3f)
		{
			agent.GetComponent<Blackboard>()
				.SetValue("AgentOutside", true);
		}
		else
		{
			agent.GetComponent<Blackboard>()
				.SetValue("AgentOutside", false);
		}

		// The same -1.3 height threshold is applied to the player to set TargetOutside.
		if (target.transform.position.y < -1.3f)
		{
			agent.GetComponent<Blackboard>()
				.SetValue("TargetOutside", true);
		}
		else
		{
			agent.GetComponent<Blackboard>()
				.SetValue("TargetOutside", false);
		}
	}

	void FixedUpdate()
	{
		// attackMelee is set by AttackMeleeExecute and cleared by AttackMeleeEnd; an agent without
		// a Rigidbody gets no lunge.
		if (attackMelee && agent.GetComponent<Rigidbody>() != null)
		{
			float attackDist = attackMeleeDist;
			// The step is attackMeleeDist per physics step and is not scaled by time: 0.1 at the
			// default 50 Hz fixed step moves the agent 5 units per second along its facing.
			Vector3 dest = agent.transform.position + agent.transform.forward * attackDist;
			agent.GetComponent<Rigidbody>().MovePosition(dest);
		}
	}

	public void AttackHitWall()
	{
		agent.GetComponent<Blackboard>()
			.SetValue("AttackHitWall", true);
	}

	public void AttackMeleeCharge(Color chargeColor)
	{
		attackMeleeCharge.GetComponent<Renderer>().material.SetColor("_Tint", chargeColor);
		attackMeleeCharge.gameObject.SetActive(true);
	}

	public void AttackMeleeExecute(float damage, bool wallBreaker = false)
	{
		// Hiding the charge and setting attackMelee starts the FixedUpdate lunge, which continues
		// until AttackMeleeEnd.
		attackMeleeCharge.SetActive(false);
		attackMeleeTrigger.owner = gameObject;

		attackMeleeTrigger.gameObject.SetActive(true);
		attackArcVisual.SetActive(true);
		attackMelee = true;

		if (wallBreaker)
		{
			Rigidbody rb = attackMeleeTrigger.gameObject.GetOrAddComponent<Rigidbody>();
			rb.isKinematic = true;
			HackWallBreaker wallBreaker_ = attackMeleeTrigger.gameObject.GetOrAddComponent<HackWallBreaker>();
			wallBreaker_.Setup(1.5f);
		}
	}

	public void AttackMeleeEnd()
	{
		attackMeleeCharge.gameObject.SetActive(false);
		attackMeleeTrigger.gameObject.SetActive(false);
		attackArcVisual.SetActive(false);
		attackMelee = false;

		if (attackMeleeTrigger.gameObject.GetComponent<HackWallBreaker>())
		{
			UnityEngine.Object.Destroy(attackMeleeTrigger.gameObject.GetComponent<HackWallBreaker>());
			UnityEngine.Object.Destroy(attackMeleeTrigger.gameObject.GetComponent<Rigidbody>());
		}
	}

	public void AttackMeleeAoeCharge(float chargeTime, float attackScale)
	{
		// The attack's maximum scale and the charge's minimum scale are both set to Vector3.one
		// times attackScale, so an attackScale of 3 makes both meet at (3,3,3).
		attackAoe.GetComponent<TransformFade>().fadeScale.max = Vector3.one * attackScale;
		attackAoeCharge.GetComponent<TransformFade>().fadeScale.min = Vector3.one * attackScale;
		attackAoeCharge.GetComponent<ArtFader>().fadeInTime = chargeTime;
		attackAoeCharge.SetActive(true);
	}

	public void AttackMeleeAoeExecute(float damage, float attackTimeBuildup, float attackTimeRemain, bool wallBreaker = false)
	{
		attackAoeTrigger.owner = gameObject;

		attackAoeCharge.SetActive(false);
		// attackTimeBuildup becomes the AOE's fade-in time.
		attackAoe.GetComponent<ArtFader>().fadeInTime = attackTimeBuildup;
		attackAoe.SetActive(true);
	}

	public void AttackMeleeAoeEnd()
	{
		attackAoeCharge.SetActive(false);
		attackAoe.SetActive(false);
	}

	public void AttackRangedCharge(float chargeTime)
	{
		attackRangedCharge.GetComponent<ArtFader>().fadeInTime = chargeTime;
		attackRangedCharge.SetActive(true);
	}

	public void AttackRangedExecute(GameObject projectilePrefab, float damage)
	{
		attackRangedCharge.SetActive(false);

		// The projectile spawns at the charge visual's position with identity rotation; LookAt
		// below sets its heading.
		GameObject projectile = (GameObject)UnityEngine.Object.Instantiate(
			projectilePrefab, attackRangedCharge.transform.position, Quaternion.identity);
		projectile.transform.position = attackRangedCharge.transform.position;
		Singleton<LocalSettings>.instance.PutObjectInGarbage(projectile.transform);
		HackAttackCollider attackCollider = projectile.GetComponent<HackAttackCollider>();
		// The HackAttackCollider is optional on the prefab, but the prefab must carry a
		// HackProjectileCollider because that component is used without a check.
		if (attackCollider != null)
		{
			attackCollider.owner = gameObject;
		}

		Vector3 endTargetPos = target.transform.position;
		// Moving the aim point to the projectile's own height keeps the initial heading
		// horizontal.
		endTargetPos.y = projectile.transform.position.y;
		// The player's transform is then assigned as the target, but the projectile turns toward
		// it only if its homingRotation is above zero, and this method does not set that value.
		projectile.transform.LookAt(endTargetPos);

		// Add homing
		projectile.GetComponent<HackProjectileCollider>().target = target.transform;

		// Destroy after timeout
		projectile.AddComponent<TimedDestroySelf>().timeOut = 4f;
	}

	public void AttackRangedEnd()
	{
		attackRangedCharge.SetActive(false);
	}

	public void TeleportCharge(float chargeTime)
	{
		// Predicts where the player will be: position plus flattened forward times the Animator's
		// Speed times chargeTime. For example, a level forward with speed 4 and chargeTime 0.5
		// puts the cue 2 units ahead; the flattened vector is not renormalized, so a tilted
		// forward gives a shorter lead.
		Vector3 cuePos = target.transform.position;
		Vector3 targetDir = target.transform.forward;
		targetDir.y = 0;
		float targetSpeed = target.GetComponent<Animator>().GetFloat("Speed");
		cuePos += targetDir * targetSpeed * chargeTime;
		teleportCue.transform.position = cuePos;
		teleportCue.SetActive(true);
	}

	public void TeleportExecute()
	{
		teleportCue.SetActive(false);
		// The agent jumps to wherever TeleportCharge placed the cue, so TeleportCharge must run
		// first.
		agent.transform.position = teleportCue.transform.position;

		// Lock rotation onto player
		Vector3 targetPos = target.transform.position;
		// Matching heights makes LookAt turn the agent only around the vertical axis.
		targetPos.y = agent.transform.position.y;
		agent.transform.LookAt(targetPos);
	}

	public void EnemyResourceExtractStart(GameObject enemyResource)
	{
		enemyResourceIcon.SetActive(true);
		extractStartPos = enemyResource.transform.position;
		// Adds the icon's current world height to the resource's y position.
		extractStartPos.y += enemyResourceIcon.transform.position.y;
		enemyResourceIcon.transform.position = extractStartPos;
	}

	public void EnemyResourceExtractUpdate(float progress)
	{
		Vector3 currentPos = transform.position;
		// Linear interpolation from the start point toward this object: a progress of 0 stays at
		// the start, 0.5 is halfway, and 1 reaches this object. Progress is not clamped, so values
		// outside 0 to 1 overshoot.
		Vector3 easedPos = extractStartPos + (currentPos - extractStartPos) * progress;
		// Height stays at the value set in EnemyResourceExtractStart.
		easedPos.y = enemyResourceIcon.transform.position.y;
		enemyResourceIcon.transform.position = easedPos;
	}

	public void EnemyResourceExtractEnd()
	{
		// Writes 1.0 to EnemyResources, replacing the previous value rather than adding to it.
		agent.GetComponent<Blackboard>()
			.SetValue("EnemyResources", 1.0f);
		enemyResourceIcon.SetActive(false);
	}

	public void StatusEffectShow()
	{
		if (!statusEffect.activeSelf) {
			statusEffect.SetActive(true);
		}
	}

	public void StatusEffectHide()
	{
		if (statusEffect.activeSelf) {
			statusEffect.SetActive(false);
		}
	}
}
