// The traps a player sets and the summoning and nightmare parts of a mission: each trap's models (in hand,
// the placing silhouette, the trap set in the level with its trigger, and the gas cloud a canister lets out)
// under "Prefabs/Items/Traps/<kind>", as the trap assets name them; the summoning circle the journal's
// summon button places; the Nightmare's own parts (its nightmare mode controller, the floaters and
// tentacles of that mode, and the mist it leaves that brings the mode on); and the level's bounds and the
// detonator's screen area a mission reads.
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityStandIn;

public static class MissionTraps
{
	static readonly string[] Kinds = { "GasCanister", "C4", "ElectricLever", "SpectralProjector" };

	public static void Register()
	{
		foreach (var kind in Kinds)
		{
			var path = "Prefabs/Items/Traps/" + kind;
			Engine.RegisterResource(path, Engine.CreatePrefab(kind, go => go.AddComponent<MeshRenderer>()));
			Engine.RegisterResource(path + "_Placing", Engine.CreatePrefab(kind + "_Placing", Placing));
			Engine.RegisterResource(path + "_Level", Engine.CreatePrefab(kind + "_Level", go => Level(go, kind)));
		}
		Engine.RegisterResource("Prefabs/Items/Traps/GasCloud", Engine.CreatePrefab("GasCloud", go => go.AddComponent<ParticleSystem>()));
		Engine.RegisterResource("Prefabs/Player/SummonCircle/SummonCircle_Silhoutte",
			Engine.CreatePrefab("SummonCircle_Silhoutte", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<SummonCircleSilhoutte>(); }));
		Engine.RegisterResource("Prefabs/Player/SummonCircle/SummonCircle_Level",
			Engine.CreatePrefab("SummonCircle_Level", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<SummonCircleRitual>(); }));
	}

	// The silhouette that follows the mouse while a trap is placed: set on the floor, clear of walls and furniture.
	static void Placing(GameObject go)
	{
		go.AddComponent<MeshRenderer>();
		var placer = go.AddComponent<ItemPlacerStats>();
		placer.canPlaceOnFloor = true;
		placer.collisionCheckRadius = 0.3f;
	}

	// The trap set in the level: its reach (the gas and the blast reach further than the lever and projector) (a trigger the trap turns on when it goes off), the light showing it can
	// be set off, its floor mark, and the lever's sparks.
	static void Level(GameObject go, string kind)
	{
		go.AddComponent<MeshRenderer>();
		var reach = Kit.Path(go.transform, "reach");
		var sphere = reach.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = kind == "C4" || kind == "GasCanister" ? 3f : 2f;
		sphere.enabled = false;
		reach.AddComponent<TrapColliderMono>();
		Kit.Path(go.transform, "Indicator").SetActive(false);
		Kit.Path(go.transform, "floor_graphic");
		if (kind == "ElectricLever")
			Kit.Path(go.transform, "electricityeffect").SetActive(false);
		Kit.Set(go.AddComponent<TrapItemMono>(), "defaultLayer", new SingleUnityLayer());
	}

	// The Nightmare's root holds the nightmare mode its mist brings on: the floaters and tentacles of that mode
	// and its timings. Its tree leaves the mist where it stands before it lunges.
	public static void Nightmare(GameObject go, BehaviourTree tree)
	{
		var floater = go.AddComponent<NightmareModeLevelFloater>();
		floater.prefab = Engine.CreatePrefab("NightmareFloater", f => f.AddComponent<MeshRenderer>());
		floater.initialSpawnDelay = 1f;
		floater.initialSpawnCount = 3;
		floater.initialSpawnActivationDelay = 1f;
		floater.spawnDelay = 2f;
		floater.spawnRate = 4f;
		floater.distanceApartRange = new FloatRange(2f, 4f);
		var controller = go.AddComponent<NightmareModeController>();
		controller.tentaclePrefab = Engine.CreatePrefab("NightmareTentacle", t => { t.AddComponent<MeshRenderer>(); t.AddComponent<Blackboard>(); });
		controller.trapActivationDelay = 2f;
		controller.effectDuration = 30f;
		controller.tentacleSpawnDelay = 3f;
		controller.tentacleSpawnRate = 5f;

		tree.Add(new MyAttackTrap
		{
			chargeTime = 0.5f, radius = 3f, growTime = 0.3f, duration = 5f, recoveryTime = 0.5f, jointAttacher = "",
			trapPrefab = Engine.CreatePrefab("NightmareMist", mist =>
			{
				// It harms no one itself: its damage part has no reach.
				Kit.Path(mist.transform, "damage").AddComponent<HackTrapDamageCollider>();
				mist.AddComponent<NightmareModeActivator>();
			}),
		});
	}

	// The camera's nightmare effect: the fog, colour grading, wiggle and insanity it fades together, and the blurs it
	// flashes; and the level's bounds around the house (where nightmare floaters may rise) when the level sets none.
	public static void Build()
	{
		var properties = Object.FindObjectOfType<CameraControllerProperties>();
		var fade = properties.nightmareCamera.GetComponent<NightmareModeFade>();
		fade.fogBlend = properties.nightmareCamera.AddComponent<UnityStandardAssets.ImageEffects.CameraBlend>();
		fade.colorCorrection = properties.nightmareCamera.AddComponent<UnityStandardAssets.ImageEffects.ColorCorrectionLookupOpacity>();
		fade.ppWiggle = properties.nightmareCamera.AddComponent<TOZ.ImageEffects.PP_Wiggle>();
		fade.insanityEffect = properties.GetComponentInChildren<InsanityEffect>(true);
		fade.fog = new FloatFade { name = "fog", min = 0f, max = 1f };
		Kit.Fill(fade);
		// The remote detonator sets off the traps within the middle nine tenths of the screen.
		if (Singleton<GameSettings>.instance.TrapDetonatorScreenArea == Vector2.zero)
			Singleton<GameSettings>.instance.TrapDetonatorScreenArea = new Vector2(0.9f, 0.9f);
		if (GameObject.FindGameObjectWithTag(Tags.MinLevelBoundary) == null)
		{
			new GameObject("MinLevelBoundary") { tag = Tags.MinLevelBoundary }.transform.position = new Vector3(-10f, 0f, -6f);
			new GameObject("MaxLevelBoundary") { tag = Tags.MaxLevelBoundary }.transform.position = new Vector3(24f, 0f, 14f);
		}
	}
}
