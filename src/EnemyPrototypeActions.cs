/*
 * Drives an enemy's attack visuals and hit volumes through Enable/Disable pairs: Enable wires the
 * caller's hit callback into a HackAttackCollider, sets this object as its owner and switches it
 * on. When the destruction flags include BreakWalls, it also adds a kinematic Rigidbody and a
 * HackWallBreaker for that attack. The matching Disable call switches the volume off and strips
 * both components, so each attack expects its Disable call after its Enable call. Projectiles and
 * traps are spawned from prefabs at this object or at a named joint under the parent, and they
 * report to caller-supplied callbacks.
 */
using UnityEngine;
using System;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using Pathfinding;
using ParadoxNotion;
using GAF;
using ProBuilder2.Common;

public class EnemyPrototypeActions : MonoBehaviour 
{
	public GameObject followVisual;
	public GameObject attackMeleeChargeVisual;
	public GameObject attackMeleeVisual;
	public HackAttackCollider attackMeleeTrigger;
	public GameObject attackMeleeAoeChargeVisual;
	public GameObject attackMeleeAoeVisual;
	public HackAttackCollider attackMeleeAoeTrigger;
	public GameObject attackRangedChargeVisual;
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
	private Vector3 extractStartPos;

	void Start()
	{
		// The agent is the parent object, so AttackHitWall writes to the Blackboard on the parent
		// rather than on this object.
		agent = transform.parent.gameObject;
	}

	/// <summary>
	/// Returns the visuals and both fixed triggers to their off state, going through the Disable
	/// methods so wall-breaking components added by an attack are removed too; grab triggers, the
	/// AOE charge visual, the teleport cue and the icons keep their current state.
	/// </summary>
	public void HideAll()
	{
		followVisual.SetActive(false);
		statusEffect.SetActive(false);
		attackMeleeChargeVisual.SetActive(false);
		attackMeleeVisual.SetActive(false);
		attackMeleeAoeVisual.SetActive(false);
		attackRangedChargeVisual.SetActive(false);
		DisableMeleeAttackTrigger();
		DisableMeleeAoeAttackTrigger();
	}

	public void AttackHitWall()
	{
		// Raises a flag for behaviour-tree tasks on the parent to read; nothing in this class sets
		// it back to false.
		agent.GetComponent<Blackboard>()
			.SetValue("AttackHitWall", true);
	}

	public void EnableMeleeAttackTrigger(float damage, MeleeAttackDestructionType destructionType,
		HackAttackCollider.OnAttackColliderHitEvent onAttackColliderHit, HackAttackCollider.OnAttackColliderHitEvent onAttackWallColliderHit)
	{
		// Plain assignment replaces the callback from any previous attack, so the trigger reports
		// to exactly one listener at a time.
		attackMeleeTrigger.OnAttackColliderHit = onAttackColliderHit;
		attackMeleeTrigger.owner = gameObject;

		attackMeleeTrigger.gameObject.SetActive(true);

		// HasFlag tests the bit, so a value that combines BreakWalls with other flags still adds
		// the breaker.
		if (destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
		{
			// The kinematic Rigidbody lets HackWallBreaker on this trigger receive trigger events
			// without physics moving the object; 1.5 is the radius handed to Setup.
			Rigidbody rb = attackMeleeTrigger.gameObject.GetOrAddComponent<Rigidbody>();
			rb.isKinematic = true;
			HackWallBreaker wallBreaker = attackMeleeTrigger.gameObject.GetOrAddComponent<HackWallBreaker>();
			wallBreaker.Setup(1.5f);
		}
	}

	public void DisableMeleeAttackTrigger()
	{
		attackMeleeTrigger.gameObject.SetActive(false);

		// The presence of HackWallBreaker marks that the BreakWalls branch ran; both it and the
		// Rigidbody are destroyed so a later attack without BreakWalls does not break walls.
		// Destroy takes effect at the end of the frame.
		if (attackMeleeTrigger.gameObject.GetComponent<HackWallBreaker>())
		{
			UnityEngine.Object.Destroy(attackMeleeTrigger.gameObject.GetComponent<HackWallBreaker>());
			UnityEngine.Object.Destroy(attackMeleeTrigger.gameObject.GetComponent<Rigidbody>());
		}
	}

	// Grab trigger distinguished by trigger name
	public void EnableGrabTrigger(float damage, string triggerObjName, MeleeAttackDestructionType destructionType,
		HackAttackCollider.OnAttackColliderHitEvent onAttackColliderHit, HackAttackCollider.OnAttackColliderHitEvent onAttackWallColliderHit)
	{
		// The trigger is looked up by child name on every call, here and in DisableGrabTrigger, so
		// both calls must pass the same name for the same volume to be switched on and off.
		HackAttackCollider attackGrabTrigger = gameObject.transform.Find(triggerObjName).GetComponent<HackAttackCollider>();
		attackGrabTrigger.OnAttackColliderHit = onAttackColliderHit;
		attackGrabTrigger.owner = gameObject;

		attackGrabTrigger.gameObject.SetActive(true);

		if (destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
		{
			Rigidbody rb = attackGrabTrigger.gameObject.GetOrAddComponent<Rigidbody>();
			rb.isKinematic = true;
			HackWallBreaker wallBreaker = attackGrabTrigger.gameObject.GetOrAddComponent<HackWallBreaker>();
			wallBreaker.Setup(1.5f);
		}
	}

	public void DisableGrabTrigger(string triggerObjName)
	{
		HackAttackCollider attackGrabTrigger = gameObject.transform.Find(triggerObjName).GetComponent<HackAttackCollider>();
		attackGrabTrigger.gameObject.SetActive(false);

		if (attackGrabTrigger.gameObject.GetComponent<HackWallBreaker>())
		{
			UnityEngine.Object.Destroy(attackGrabTrigger.gameObject.GetComponent<HackWallBreaker>());
			UnityEngine.Object.Destroy(attackGrabTrigger.gameObject.GetComponent<Rigidbody>());
		}
	}

	public void EnableMeleeAoeAttackTrigger(float damage, MeleeAttackDestructionType destructionType,
		HackAttackCollider.OnAttackColliderHitEvent onAttackColliderHit)
	{
		attackMeleeAoeTrigger.OnAttackColliderHit = onAttackColliderHit;
		attackMeleeAoeTrigger.owner = gameObject;

		attackMeleeAoeTrigger.gameObject.SetActive(true);

		if (destructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
		{
			Rigidbody rb = attackMeleeAoeTrigger.gameObject.GetOrAddComponent<Rigidbody>();
			rb.isKinematic = true;
			HackWallBreaker wallBreaker = attackMeleeAoeTrigger.gameObject.GetOrAddComponent<HackWallBreaker>();
			wallBreaker.Setup(1.5f);
		}
	}

	public void DisableMeleeAoeAttackTrigger()
	{
		attackMeleeAoeTrigger.gameObject.SetActive(false);

		if (attackMeleeAoeTrigger.gameObject.GetComponent<HackWallBreaker>())
		{
			UnityEngine.Object.Destroy(attackMeleeAoeTrigger.gameObject.GetComponent<HackWallBreaker>());
			UnityEngine.Object.Destroy(attackMeleeAoeTrigger.gameObject.GetComponent<Rigidbody>());
		}
	}

	public GameObject FireRangedAttack(GameObject projectilePrefab, string jointAttacher, Vector3 direction, float speed, float homingRotation,
		float damage, Transform target, MeleeAttackDestructionType destructionType, EnemyAttackType enemyAttackType,
		HackProjectileCollider.OnProjectileColliderHitEvent onProjectileColliderHit)
	{
		// The projectile is spawned facing direction and then moved onto the joint, so the joint
		// lookup changes only its position, not its heading.
		GameObject projectile = (GameObject)UnityEngine.Object.Instantiate(projectilePrefab, transform.position,
			Quaternion.LookRotation(direction));
		Transform jointAttacherTransform = transform;
		// An empty jointAttacher keeps this object's own transform; a non-empty name is searched
		// for under the parent.
		if (jointAttacher.Length > 0)
		{
			jointAttacherTransform = transform.parent.FindByName(jointAttacher);
		}
		projectile.transform.position = jointAttacherTransform.position;
		HackProjectileCollider hackProjectileCollider = projectile.GetComponent<HackProjectileCollider>();
		hackProjectileCollider.target = target;
		hackProjectileCollider.speed = speed;
		hackProjectileCollider.homingRotation = homingRotation;
		hackProjectileCollider.owner = gameObject;
		hackProjectileCollider.enemyAttackType = enemyAttackType;
		// Using += adds the handler to the projectile's empty default delegate, so every reported
		// hit reaches the caller's handler.
		hackProjectileCollider.OnProjectileColliderHit += onProjectileColliderHit;
		hackProjectileCollider.gameObject.SetActive(true);

		// Nothing in this class destroys the projectile; the caller receives it and decides its
		// lifetime.
		return projectile;
	}

	public GameObject PlaceTrap(GameObject trapPrefab, string jointAttacher, HackTrapDamageCollider.OnTrapColliderStayEvent onTrapColliderStay)
	{
		GameObject trap = (GameObject)UnityEngine.Object.Instantiate(trapPrefab,
			transform.position, transform.rotation);
		Transform jointAttacherTransform = transform;
		if (jointAttacher.Length > 0)
		{
			jointAttacherTransform = transform.parent.FindByName(jointAttacher);
		}
		trap.transform.position = jointAttacherTransform.position;
		// Enable instantly as a static part of the environment
		HackTrapDamageCollider hackTrapCollider = trap.GetComponent<HackTrapDamageCollider>();
		// The damage collider may sit on the trap's root or on a child; when it is not on the
		// root, the first one found among the children is used.
		if (hackTrapCollider == null)
		{
			hackTrapCollider = trap.GetComponentInChildren<HackTrapDamageCollider>();
		}
		hackTrapCollider.OnTrapColliderStay += onTrapColliderStay;
		hackTrapCollider.gameObject.SetActive(true);

		return trap;
	}

	public void ShowStatusEffect(Color color)
	{
		statusEffect.SetActive(true);
		// Reading rend.material gives each renderer its own material instance, so the tint does
		// not spread to other objects that share the material.
		foreach (Renderer rend in statusEffect.GetComponentsInChildren<Renderer>())
		{
			rend.material.color = color; 
		}
	}

	public void HideStatusEffect()
	{
		statusEffect.SetActive(false);
	}
}
