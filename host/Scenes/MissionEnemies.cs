// The enemy prefabs a mission spawns (Prefabs.Awake loads them from "Prefabs/Enemies/..."): the minions
// (spiderling, ghoul), the ghast spawner with its ghast, and the bosses a summon brings (banshee, kelpie, shadow, nightmare), each built once with the components and
// children the enemy code gets from them, its stats asset, its blackboard values and the tasks of its
// behaviour tree in the order the tree runs them.
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityStandIn;

public static class MissionEnemies
{
	public static void Register()
	{
		Minion("Prefabs/Enemies/Spiderling", "Config/Enemies/Minions/Minion_Spiderling", 0.3f, 0.6f, 3.5f, 5f);
		Minion("Prefabs/Enemies/Ghoul", "Config/Enemies/Minions/Minion_Ghoul", 0.4f, 1.8f, 3f, 10f);
		Engine.RegisterResource("Prefabs/Enemies/GhastSpawner", Engine.CreatePrefab("GhastSpawner", GhastSpawner));
		foreach (var boss in new[] { "Banshee", "Kelpie", "Shadow", "Nightmare" })
			Boss("Prefabs/Enemies/" + boss);
	}

	// A boss: the summoned body (its stats come from the enemy config when it is spawned) under a root the
	// code removes on its death; it goes straight for the player, charging and lunging.
	static void Boss(string path)
	{
		var name = path.Substring(path.LastIndexOf('/') + 1);
		Engine.RegisterResource(path, Engine.CreatePrefab(name, go =>
		{
			var body = Kit.Path(go.transform, name.ToLower());
			Body<Enemy>(body, null, 0.5f, 2.2f, 3f);
			var tree = body.AddComponent<BehaviourTreeOwner>().behaviour;
			tree.Add(new HackTargetPlayer { maxPlayerDist = 0f });
			if (name == "Nightmare")
				MissionTraps.Nightmare(go, tree);
			tree.Add(new MyAttackMelee
			{
				chargeFollowSpeed = 3f, chargeTime = 0.8f, attackDistance = 1.5f, attackTime = 0.4f, recoveryTime = 1f,
				damage = 15f, attackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f),
			});
		}));
	}

	// A minion: while it sees the player (in front of it, no wall between) it targets the player, charges
	// (following the player) and lunges; out of sight it drops the target.
	static void Minion(string path, string stats, float radius, float height, float speed, float damage)
	{
		var name = path.Substring(path.LastIndexOf('/') + 1);
		Engine.RegisterResource(path, Engine.CreatePrefab(name, go =>
		{
			var enemy = Body<Enemy>(go, stats, radius, height, speed);
			var tree = go.AddComponent<BehaviourTreeOwner>().behaviour;
			tree.Add(new MyClearTarget());
			tree.Add(new NodeCanvas.Tasks.Conditions.CanSeePlayer { maxDistance = 8f, viewAngle = 140f });
			tree.Add(new HackTargetPlayer { maxPlayerDist = 0f });
			tree.Add(new MyAttackMelee
			{
				chargeFollowSpeed = speed, chargeTime = 0.6f, attackDistance = 1f, attackTime = 0.3f, recoveryTime = 0.6f,
				damage = damage, attackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f),
			});
		}));
	}

	// The parts every enemy has: its body (character controller, animator, mesh), path follower,
	// events, blackboard, the children removed on death, the joints root, and the attack visuals and
	// trigger its actions show.
	static T Body<T>(GameObject go, string stats, float radius, float height, float speed) where T : Enemy
	{
		var body = go.AddComponent<CharacterController>();
		body.radius = radius;
		body.height = height;
		body.center = new Vector3(0f, height / 2f, 0f);
		go.AddComponent<Animator>();
		go.AddComponent<Seeker>();
		var path = go.AddComponent<EnemyAIPath>();
		path.speed = speed;
		var events = go.AddComponent<GenericEventController>();
		events.genericEvents = new MyEventData[0];
		events.footstepEvents = new MyFootstepEventData[0];
		var blackboard = go.AddComponent<Blackboard>();
		blackboard.AddVariable("MovementSpeed", speed);
		blackboard.AddVariable("RotationSpeed", 360f);
		Kit.Path(go.transform, "RemoveOnDeath");
		// The joints root: a solid body on the joints' layer, which traps catch, inside the body that shots hit.
		var joints = Kit.Path(go.transform, "Root/COG");
		joints.layer = LayerMask.NameToLayer(Layers.EnemyJoints);
		var box = joints.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, height / 2f, 0f);
		box.size = new Vector3(radius, height * 0.8f, radius);
		joints.AddComponent<Rigidbody>().isKinematic = true;
		Kit.Path(go.transform, "body").AddComponent<SkinnedMeshRenderer>();

		var actions = Kit.Path(go.transform, "actions").AddComponent<EnemyPrototypeActions>();
		foreach (var field in new[] { "followVisual", "attackMeleeChargeVisual", "attackMeleeVisual", "attackMeleeAoeChargeVisual",
			"attackMeleeAoeVisual", "attackRangedChargeVisual", "teleportCue", "statusEffect", "exclamationIcon", "enemyResourceIcon" })
		{
			var visual = Kit.Path(actions.transform, field);
			visual.SetActive(false);
			typeof(EnemyPrototypeActions).GetField(field).SetValue(actions, visual);
		}
		actions.attackMeleeTrigger = Trigger(actions.transform, "attackMeleeTrigger", radius + 0.6f, height);
		actions.attackMeleeAoeTrigger = Trigger(actions.transform, "attackMeleeAoeTrigger", radius + 1.5f, height);

		var enemy = go.AddComponent<T>();
		if (stats != null)
			enemy.enemyStats = Resources.Load<EnemyStats>(stats);
		return enemy;
	}

	// An attack hit box in front of the enemy, off until an attack turns it on.
	static HackAttackCollider Trigger(Transform actions, string name, float reach, float height)
	{
		var go = Kit.Path(actions, name);
		go.transform.localPosition = new Vector3(0f, height / 2f, reach / 2f);
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(reach, height, reach);
		go.SetActive(false);
		return go.AddComponent<HackAttackCollider>();
	}

	// The ghast spawner: its presence effects (glitches it restarts), the ghast it brings in, the
	// waves and timings; the ghast itself waits, then charges the player, and again after each wait.
	static void GhastSpawner(GameObject go)
	{
		var spawner = go.AddComponent<GhastSpawner>();
		var effects = Kit.Path(go.transform, "presence").AddComponent<GhastPresenceEffects>();
		var glitch = Kit.Path(effects.transform, "glitch");
		glitch.SetActive(false);
		effects.activateObjects = new System.Collections.Generic.List<GhastPresenceEffects.ActivateObject>
		{
			new GhastPresenceEffects.ActivateObject { obj = glitch, strengthRange = new Vector2(0f, 1f) },
		};
		Kit.Set(spawner, "ghastEnemyPrefab", Engine.CreatePrefab("Ghast", ghast =>
		{
			var body = Kit.Path(ghast.transform, "ghast");
			Body<GhastEnemy>(body, "Config/Enemies/Ghast/Ghast", 0.4f, 2f, 2.5f);
			// It is passive from its arrival and again after a withstood wave; the wave task runs while it is not, so the end
			// of each countdown starts a wave, and turning passive stops the task.
			var tree = body.AddComponent<BehaviourTreeOwner>().behaviour;
			tree.dynamic = true;
			tree.Add(new NodeCanvas.Tasks.Conditions.CheckBoolean { valueA = new BBParameter<bool> { name = "IsInPassiveMode" }, valueB = false });
			tree.Add(new NodeCanvas.Tasks.Actions.GhastAttackWave());
		}));
		// One wave, once a quarter of the house is explored (the code's own example share).
		Kit.Set(spawner, "attackWaves", 1);
		Kit.Set(spawner, "roomExplorationPercentage", 0.25f);
		Kit.Set(spawner, "timeBeforeActive", new FloatRange(20f, 40f));
		Kit.Set(spawner, "timeUntilAttack", new FloatRange(5f, 10f));
		Kit.Set(spawner, "freezePlayerDuration", 1f);
		Kit.Set(spawner, "minDistanceFromTrap", new FloatRange(3f, 5f));
		Kit.Set(spawner, "exploreRoomSpeed", 0.05f);
		Kit.Set(spawner, "showTrapIndicatorStrength", 0.5f);
		Kit.Set(spawner, "appearDuration", 2f);
		Kit.Set(spawner, "glitchRate", new FloatRange(2f, 10f));
		Kit.Set(spawner, "glitchCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		Kit.Set(spawner, "postGlitchRate", new FloatRange(2f, 10f));
		Kit.Set(spawner, "postGlitchCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		Kit.Set(spawner, "postStrengthRange", new FloatRange(0f, 0.5f));
	}
}
