/*
 * Tracks one room as a set of colliders, gathers the scene objects that lie inside them, and turns
 * those objects or free floor spots into enemy hazards. SetProceduralRoom and
 * AddProcedurallyGeneratedCollider fill in state first. Setup or SetupProceduralGeneratedRoom then
 * builds a center marker, widens the box colliders, takes a room number, registers with
 * RoomController and scans the scene. CreateEnemyHazardCo is the spawn entry: it either calls a
 * Make method on a random gathered object or runs PositionEnemyCo to place a new enemy. The
 * collider list is the shared state behind every bounds test, random position and scan, while
 * trigger callbacks keep the enemy list current.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

public class RoomInfo : MonoBehaviour {

	/// <summary>
	/// Shared by all instances: each procedural setup takes the current value and then increments
	/// it, so procedural rooms are numbered 0, 1, 2 in setup order.
	/// </summary>
	private static int RoomId;
	/// <summary>
	/// Shared yaw that grows by 45 to 90 degrees on each Ghoul or Spiderling spawn in any room, so
	/// consecutive pack members face different ways.
	/// </summary>
	private static float savedRotationForPackEnemies;

	public bool CanSealWithWards;
	public bool IsOutside;
	public bool CanSpawnEnemies;
	public bool CanSpawnKeys;
	private int roomNumber;
	private GameObject centerObject;
	private float normalizedSize;
	private GameObject currentRandomPosition;

	private List<DoorObject> doors = new List<DoorObject>();
	private List<WallPainting> wallPaintings = new List<WallPainting>();
	private List<WallClock> wallClocks = new List<WallClock>();
	private List<Television> televisions = new List<Television>();
	private List<Lamp> wallLamps = new List<Lamp>();
	private List<Corpse> corpses = new List<Corpse>();
	private List<PotentialSpiderlingSpawner> potentialSpiderlingSpawners = new List<PotentialSpiderlingSpawner>();
	public bool hasPlayerEnteredRoom { get; private set; }
	private List<Enemy> enemies = new List<Enemy>();
	public bool HasLockedDoor { get; private set; }
	public List<EnemyMinionType> SpawnedMinionTypes { get; private set; }
	public ProceduralRoom proceduralRoom { get ; private set; }
	/// <summary>
	/// The room's volume. Setup rebuilds it from child colliders, while the procedural path relies
	/// on AddProcedurallyGeneratedCollider having filled it beforehand.
	/// </summary>
	private List<Collider> myColliders = new List<Collider>();

	/// <summary>
	/// Copies the generator's flags; the Cant flags are inverted into their Can counterparts.
	/// </summary>
	public void SetProceduralRoom(ProceduralRoom proceduralRoom) {
		this.proceduralRoom = proceduralRoom;
		IsOutside = proceduralRoom.IsOutside;
		CanSpawnEnemies = !proceduralRoom.CantSpawnEnemies;
		CanSpawnKeys = !proceduralRoom.CantSpawnKeys;
	}

	public void AddProcedurallyGeneratedCollider(Collider coll) {
		myColliders.Add(coll);
	}

	/// <summary>
	/// Clearing first means colliders added through AddProcedurallyGeneratedCollider are dropped
	/// and only child colliders count.
	/// </summary>
	public void Setup(int roomIndex) {
		myColliders.Clear();
		myColliders.AddRange(GetComponentsInChildren<Collider>().ToList());

		//Generate center position of room
		centerObject = new GameObject("CenterOfRoom");

		centerObject.transform.SetParent(transform);
		centerObject.transform.localScale = Vector3.one;
		centerObject.transform.localPosition = Vector3.zero;

		// The center is the first collider's bounds center, moved to the room's own height; with
		// no colliders it stays at the room origin.
		if (myColliders.Count > 0) {
			var pos = myColliders.First().bounds.center;
			pos.y = transform.position.y;
			centerObject.transform.position = pos;
		}

		// The widening runs before the scans below, so objects just outside the original boxes are
		// still gathered.
		ExpandRoomsBounds(0.3f);

		SpawnedMinionTypes = new List<EnemyMinionType>();
		roomNumber = roomIndex;
		// The room number is assigned before registering, so RoomController sees it.
		RoomController.instance.AssignRoomInfo(this);

		GetAllPaintingsInRoom();
		GetAllClocksInRoom();
		GetAllTelevisionsInRoom();
		GetAllWallLampsInRoom();
		GetAllCorpsesInRoom();
		GetAllPotentialSpiderlingSpawners();
	}

	/// <summary>
	/// Keeps the colliders already added instead of reading children, and numbers the room from the
	/// static counter rather than taking an index.
	/// </summary>
	public void SetupProceduralGeneratedRoom(ProceduralRoom room) {
		//Generate center position of room
		centerObject = new GameObject("CenterOfRoom");
		centerObject.transform.SetParent(transform);
		centerObject.transform.localScale = Vector3.one;
		centerObject.transform.localPosition = Vector3.zero;

		if (myColliders.Count > 0) {
			var pos = myColliders.First().bounds.center;
			pos.y = transform.position.y;
			centerObject.transform.position = pos;
		}

		// Boxes are widened by 0.25 only when no premade room info was found.
		if (!room.foundPremadeRoomInfo) {
			ExpandRoomsBounds(0.25f);
		}

		SpawnedMinionTypes = new List<EnemyMinionType>();
		roomNumber = RoomId++;
		RoomController.instance.AssignRoomInfo(this);

		GetAllPaintingsInRoom();
		GetAllClocksInRoom();
		GetAllTelevisionsInRoom();
		GetAllWallLampsInRoom();
		GetAllCorpsesInRoom();
		GetAllPotentialSpiderlingSpawners();
	}

	/// <summary>
	/// Only rescans the scene for room objects; the colliders, number and center stay as they are.
	/// </summary>
	public void SetupAllObjectsInsideRoom() {
		GetAllPaintingsInRoom();
		GetAllClocksInRoom();
		GetAllTelevisionsInRoom();
		GetAllWallLampsInRoom();
		GetAllCorpsesInRoom();
		GetAllPotentialSpiderlingSpawners();
	}

	public void PlayerEnteredRoom() {
		// The GameController is notified once per room; later entries change nothing.
		if (!hasPlayerEnteredRoom) {
			hasPlayerEnteredRoom = true;
			GameController.instance.PlayerEnteredRoomForFirstTime(roomNumber);
		}
	}

	public bool HasPlayerEnteredRoom() {
		return hasPlayerEnteredRoom;
	}

	public bool HasPointWithinBounds(Vector3 point) {
		foreach (Collider col in myColliders) {
			if (col.bounds.Contains(point)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The point must be inside a collider's bounds and strictly more than offset.x and offset.z
	/// away from its x and z faces; y is checked only by Contains. Example: bounds x 0..10 with
	/// offset.x 1 accept x only in (1, 9).
	/// </summary>
	public bool HasPointWithinBoundsUsingOffset(Vector3 point, Vector3 offset) {
		foreach (Collider col in myColliders) {
			var bounds = col.bounds;
			if (bounds.Contains(point)) {
				if (point.x > col.bounds.min.x + offset.x && point.x < col.bounds.max.x - offset.x) {
					if (point.z > col.bounds.min.z + offset.z && point.z < col.bounds.max.z - offset.z) {
						return true;
					}
				}
			}
		}
		
		return false;
	}

	public bool IsProceduralRoom() {
		return proceduralRoom != null;
	}

	private void ExpandRoomsBounds(float amount) {
		// The foreach casts every entry, so each collider must be a BoxCollider here. Adding
		// amount to local x and z size grows each side by half of it before scaling, so 0.3
		// becomes 0.15 per side; height is unchanged.
		foreach (BoxCollider col in myColliders) {
			col.size = new Vector3(col.size.x + amount, col.size.y, col.size.z + amount);
		}
	}

	/// <summary>
	/// Hands the whole remaining pack to one random unused spawner. On success packSize becomes 0,
	/// so the caller's decrement ends its loop; on failure it is raised by one to offset that
	/// decrement.
	/// </summary>
	bool CreateSpiderlingSpawnPack(int packId, ref int packSize) {
		var potentialSpiderlingSpawners = this.potentialSpiderlingSpawners.Where(x => !x.HasSpawned).ToList();
		if (potentialSpiderlingSpawners.Count > 0) {
			var spiderlingSpawner = potentialSpiderlingSpawners.RandomElement();
			spiderlingSpawner.MakeSpiderlingPackSpawner(packId, packSize);
			packSize = 0;
			return true;
		}
		packSize++;
		return false;
	}

	/// <summary>
	/// This and the Create methods below share one pattern: pick a random object not yet converted,
	/// convert it, and return false when none is eligible, which makes CreateEnemyHazardCo fail.
	/// </summary>
	bool CreateCursedClock(int packId) {
		var wallClocks = this.wallClocks.Where(x => !x.IsCursed).ToList();
		if (wallClocks.Count > 0) {
			var clock = wallClocks.RandomElement();
			clock.MakeCursedClock(packId);
			return true;
		}
		return false;
	}

	bool CreateCreakingDoor(int packId) {
		// Locked, jammed, double, already creaking or mimic doors are excluded, so a door takes on
		// at most one of these roles.
		var doors = this.doors.Where(x => !x.IsLockedByKey() && !x.IsJammed() && !x.IsCreakingDoor() && !x.IsDoorMimic() && !x.IsDoubleDoors()).ToList();
		if (doors.Count > 0) {
			var door = doors.RandomElement();
			door.MakeCreakingDoor(packId: packId);
			return true;
		}
		return false;
	}

	bool CreateDoorMimic(int packId) {
		// Same filter as for creaking doors, but the door must also allow mimics.
		var doors = this.doors.Where(x => x.canSpawnMimic && !x.IsLockedByKey() && !x.IsJammed() && !x.IsCreakingDoor() && !x.IsDoorMimic() && !x.IsDoubleDoors()).ToList();
		if (doors.Count > 0) {
			var door = doors.RandomElement();
			door.MakeDoorMimic(packId: packId);
			return true;
		}
		return false;
	}

	bool CreateCursedTv(int packId) {
		var tvs = this.televisions.Where(x => !x.IsCursed).ToList();
		if (tvs.Count > 0) {
			var tv = tvs.RandomElement();
			tv.MakeCursedTv(packId);
			return true;
		}
		return false;
	}

	bool CreateCursedWallPainting(int packId) {
		var paintings = wallPaintings.Where(x => !x.IsCursed).ToList();
		if (paintings.Count > 0) {
			var painting = paintings.RandomElement();
			painting.MakeCursedPainting(packId);
			return true;
		}
		return false;
	}

	bool CreateInfestedCorpse(int packId) {
		var corpses = this.corpses.Where(x => !x.IsCursed).ToList();
		if (corpses.Count > 0) {
			var corpse = corpses.RandomElement();
			corpse.MakeInfestedCorpse(packId);
			return true;
		}
		return false;
	}

	bool CreateParasiticCorpse(EnemyMinionType minionType, int packId) {
		// Draws from the same corpse pool and IsCursed filter as CreateInfestedCorpse.
		var corpses = this.corpses.Where(x => !x.IsCursed).ToList();
		if (corpses.Count > 0) {
			var corpse = corpses.RandomElement();
			corpse.MakeParasiticCorpse(minionType, packId);
			return true;
		}
		return false;
	}

	public void FillWithTreasure(int treasureCount) {
		StartCoroutine(FillWithTreasureCo(treasureCount));
	}

	/// <summary>
	/// Creates one treasure prefab per count and waits on PositionItemCo each time; that coroutine
	/// yields one frame, so treasures appear one per frame and the outcome callback is ignored.
	/// </summary>
	IEnumerator FillWithTreasureCo(int treasureCount) {
		while (treasureCount > 0) {
			var treasureGo = Instantiate(Resources.Load<GameObject>("Prefabs/Inventory/Treasure"));
			{
				var collider = treasureGo.GetComponent<SphereCollider>();
				yield return StartCoroutine(PositionItemCo(collider, (spawnOutcome) => {}));
			}
			treasureCount--;
		}
	}

	IEnumerator PositionItemCo(SphereCollider collider, Action<bool> outcome) {
		yield return null;
	}

	/// <summary>
	/// Spawns packSize units of one type, one per iteration. Placement radius depends on type:
	/// Ghoul 0.75; Spider and the furniture throwers 1.25; Spiderling, BloodCrawler and the shadow
	/// beast 0.5; GroundHand 0.15. The first failure reports false and stops, leaving earlier units
	/// in place and the type unrecorded. A packSize of zero or less, or a type with no branch,
	/// skips straight to recording the type and reporting true.
	/// </summary>
	public IEnumerator CreateEnemyHazardCo(EnemyMinionType minionType, int packSize, Action<bool> outcome, int packId) {
		// Cleared after the first individually placed spiderling, so the rest of that pack is also
		// placed one by one.
		bool canSpawnSpiderlingPack = true;
		bool spawnedSuccessfully = true;
		while (packSize > 0) {
			if (minionType == EnemyMinionType.Ghoul) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.Ghoul, 0.75f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.Spider) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.Spider, 1.25f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.Spiderling) {
				var spiderlingSpawners = potentialSpiderlingSpawners.Where(x => !x.HasSpawned).ToList();
				// Example: packSize 4, an unused spawner and a mission type other than FreeRoam.
				// The first iteration gives the spawner all 4 units, packSize goes 0 and then -1,
				// and the loop ends successfully.
				if (canSpawnSpiderlingPack && spiderlingSpawners.Count > 0 && GameController.Config.currentJobSelectionMissionType != JobSelectionMissionType.FreeRoam) {
					spawnedSuccessfully = CreateSpiderlingSpawnPack(packId, ref packSize);
				}
				else {
					yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.Spiderling, 0.5f, (spawnOutcome) => {
						spawnedSuccessfully = spawnOutcome;
					}, packId));
					if (spawnedSuccessfully) {
						canSpawnSpiderlingPack = false;
					}
				}
			}
			else if (minionType == EnemyMinionType.BloodCrawler) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.BloodCrawler, 0.5f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.CursedClock) {
				spawnedSuccessfully = CreateCursedClock(packId);
			}
			else if (minionType == EnemyMinionType.CreakingDoor) {
				spawnedSuccessfully = CreateCreakingDoor(packId);
			}
			else if (minionType == EnemyMinionType.DoorMimic) {
				spawnedSuccessfully = CreateDoorMimic(packId);
			}
			else if (minionType == EnemyMinionType.CursedTv) {
				spawnedSuccessfully = CreateCursedTv(packId);
			}
			else if (minionType == EnemyMinionType.CursedLightsShadowBeast) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.CursedLightsShadowBeast, 0.5f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.FurnitureThrower) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.FurnitureThrower, 1.25f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.FurnitureThrowerx1) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.FurnitureThrowerx1, 1.25f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.FurnitureThrowerx2) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.FurnitureThrowerx2, 1.25f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.GroundHand) {
				yield return StartCoroutine(PositionEnemyCo(EnemyMinionType.GroundHand, 0.15f, (spawnOutcome) => {
					spawnedSuccessfully = spawnOutcome;
				}, packId));
			}
			else if (minionType == EnemyMinionType.InfestedCorpse) {
				spawnedSuccessfully = CreateInfestedCorpse(packId);
			}
			else if (minionType == EnemyMinionType.ParasiticCorpse) {
				spawnedSuccessfully = CreateParasiticCorpse(EnemyMinionType.ParasiticCorpse, packId);
			}
			else if (minionType == EnemyMinionType.ParasiticCorpsex1) {
				spawnedSuccessfully = CreateParasiticCorpse(EnemyMinionType.ParasiticCorpsex1, packId);
			}
			else if (minionType == EnemyMinionType.WallPainting) {
				spawnedSuccessfully = CreateCursedWallPainting(packId);
			}

			// The decrement follows every branch, so each iteration uses up one unit whether it
			// placed an enemy or converted an object.
			packSize--;
			if (!spawnedSuccessfully) {
				outcome(false);
				yield break;
			}
		}
		
		// Recorded only when the whole pack succeeded.
		SpawnedMinionTypes.Add(minionType);
		outcome(true);
	}

	/// <summary>
	/// Samples up to 200 positions and accepts one that overlaps nothing on the furniture, wall,
	/// door or player layers, or whose overlaps are all low. Each overlapped collider is measured
	/// from its bounds center up to the box point closest to 2 above it, which is its half-height
	/// capped at 2. Example: a rug 0.1 tall gives 0.05 and passes, while a wall 3 tall gives 1.5
	/// and blocks.
	/// </summary>
	IEnumerator PositionEnemyCo(EnemyMinionType enemyMinionType, float radius, Action<bool> outcome, int packId) {
		int attempts = 0;
		bool isWalkableFurniture = true;
		Vector3 randRoomPosition;
		Collider[] sphereCastColliders;
		do {
			// Insets by the diameter on each axis; radius 0.5 keeps the point 1 unit from the
			// collider's x and z faces. The sample starts at the collider's center height.
			randRoomPosition = GetRandomPositionWithin(new Vector2(radius*2, radius*2));
			RaycastHit hit;
			// Drops the point onto the floor within 20 units; if no floor is hit, it stays at the
			// collider's center height.
			if (Physics.Raycast(randRoomPosition, Vector3.down, out hit, 20f, LayerMask.GetMask(Layers.Floor))) {
				randRoomPosition = new Vector3(randRoomPosition.x, hit.point.y, randRoomPosition.z);
			}
			sphereCastColliders = Physics.OverlapSphere(randRoomPosition, radius, LayerMask.GetMask(Layers.Furniture, Layers.Walls, Layers.Doors, Layers.Player));
			isWalkableFurniture = true;
			foreach (var collider in sphereCastColliders) {
				float colliderYHeightMax = collider.ClosestPointOnBounds(collider.bounds.center + (Vector3.up * 2f)).y;
				float distFromColCenter = colliderYHeightMax - collider.bounds.center.y;
				if (distFromColCenter > 0.15f) {
					isWalkableFurniture = false;
					break;
				}
			}
			attempts++;
		} while (attempts < 200 && (sphereCastColliders.Length > 0 && !isWalkableFurniture));

		// Furniture throwers never fail. After 200 misses they go to the room center, and attempts
		// is set to 199 so the spawn branch below still runs.
		if (enemyMinionType.IsFurnitureThrower() && attempts >= 200) {
			attempts = 199;
			randRoomPosition = GetCenterOfRoomTransform().position;
		}

		if (attempts < 200) {
			var enemyGameObject = EnemySpawner.instance.SpawnEnemyGameObject(enemyMinionType);
			var enemy = enemyGameObject.GetComponentInChildren<Enemy>();
			// Non-boss enemies are cast to MinionEnemyStats. Spiderlings and blood crawlers get a
			// flag on their behaviour blackboard.
			if (enemy != null && !enemy.enemyStats.IsBossEnemy()) {
				var minionStats = (MinionEnemyStats)enemy.enemyStats;
				if ((minionStats).minionType == EnemyMinionType.Spiderling || (minionStats).minionType == EnemyMinionType.BloodCrawler) {
					enemy.GetComponentInChildren<NodeCanvas.Framework.Blackboard>().SetValue("StandaloneSpawn", true);
				}
				if ((minionStats).minionType == EnemyMinionType.Ghoul || (minionStats).minionType == EnemyMinionType.Spiderling) {
					savedRotationForPackEnemies = savedRotationForPackEnemies + UnityEngine.Random.Range(45f, 90f);
					enemyGameObject.transform.localEulerAngles += new Vector3(0, savedRotationForPackEnemies, 0);
				}
				enemy.SetPackId(packId);
			}
			// The position is set after rotation and pack ID, on the spawned root object.
			enemyGameObject.transform.position = randRoomPosition;
			if (enemyMinionType.IsFurnitureThrower()) {
				var furnitureThrower = enemyGameObject.GetComponent<FurnitureThrower>();
				furnitureThrower.SetPackId(packId);
			}
			else if (enemyMinionType == EnemyMinionType.GroundHand) {
				var groundHand = enemyGameObject.GetComponentInChildren<Enemy>(true);
				groundHand.SetPackId(packId);
			}
			outcome(true);
		}
		else {
			outcome(false);
		}

		// The outcome is already delivered before this final frame, so the caller's flag is set
		// when the coroutine returns.
		yield return null;
	}

	public LockedDoorKey CreateLockedDoor() {
		// The flag is set before a door is chosen. The door is random among live doors that are
		// not double or jammed.
		HasLockedDoor = true;
		var doors = GetDoors();
		return doors.Where(x => !x.IsDoubleDoors() && !x.IsJammed()).ToList().RandomElement().CreateLockedDoor();
	}

	/// <summary>
	/// Each scan searches the whole scene and keeps objects inside any room collider. Overlapping
	/// colliders can match the same object twice, so entries are deduplicated by transform instance
	/// ID.
	/// </summary>
	private void GetAllPotentialSpiderlingSpawners() {
		this.potentialSpiderlingSpawners.Clear();
		var potentialSpiderlingSpawners = GameObject.FindObjectsOfType<PotentialSpiderlingSpawner>().ToList();
		foreach (Collider col in myColliders) {
			foreach (PotentialSpiderlingSpawner spawner in potentialSpiderlingSpawners) {
				if (col.bounds.Contains(spawner.transform.position)) {
					if(!this.potentialSpiderlingSpawners.Exists(x => x.transform.GetInstanceID() == spawner.transform.GetInstanceID()))
						this.potentialSpiderlingSpawners.Add(spawner);
				}
			}
		}
	}

	private void GetAllPaintingsInRoom() {
		wallPaintings.Clear();
		var paintings = GameObject.FindObjectsOfType<WallPainting>().ToList();
		float colExpandAmount = 0.5f;
		foreach (Collider col in myColliders) {
			var bounds = col.bounds;
			// Bounds.Expand grows the size by 0.5, which is 0.25 per side, so paintings hung at
			// the wall line are caught. Clocks use the same margin; TVs, lamps and spawners use
			// the raw bounds.
			bounds.Expand(colExpandAmount);
			foreach (WallPainting painting in paintings) {
				if (bounds.Contains(painting.transform.position)) {
					if (!wallPaintings.Exists(x => x.transform.GetInstanceID() == painting.transform.GetInstanceID()))
						wallPaintings.Add(painting);
				}
			}
		}
	}

	private void GetAllClocksInRoom() {
		wallClocks.Clear();
		var clocks = GameObject.FindObjectsOfType<WallClock>().ToList();
		float colExpandAmount = 0.5f;
		foreach (Collider col in myColliders) {
			var bounds = col.bounds;
			bounds.Expand(colExpandAmount);
			foreach (WallClock clock in clocks) {
				if (bounds.Contains(clock.transform.position)) {
					if (!wallClocks.Exists(x => x.transform.GetInstanceID() == clock.transform.GetInstanceID()))
						wallClocks.Add(clock);
				}
			}
		}
	}

	private void GetAllTelevisionsInRoom() {
		televisions.Clear();
		var tvs = GameObject.FindObjectsOfType<Television>().ToList();
		foreach (Collider col in myColliders) {
			foreach (Television tv in tvs) {
				if (col.bounds.Contains(tv.transform.position)) {
					if (!televisions.Exists(x => x.transform.GetInstanceID() == tv.transform.GetInstanceID()))
						televisions.Add(tv);
				}
			}
		}
	}

	private void GetAllWallLampsInRoom() {
		wallLamps.Clear();
		var lamps = GameObject.FindObjectsOfType<Lamp>().ToList();
		foreach (Collider col in myColliders) {
			foreach (Lamp lamp in lamps) {
				if (col.bounds.Contains(lamp.transform.position)) {
					if (!wallLamps.Exists(x => x.transform.GetInstanceID() == lamp.transform.GetInstanceID()))
						wallLamps.Add(lamp);
				}
			}
		}
	}

	public List<Corpse> GetCorpses() {
		return corpses;
	}

	private void GetAllCorpsesInRoom() {
		corpses.Clear();
		var corpseList = GameObject.FindObjectsOfType<Corpse>().ToList();
		foreach (Collider col in myColliders) {
			foreach (Corpse body in corpseList) {
				// The tested point is lifted 0.25 and moved 0.25 along the corpse's forward
				// direction, not taken at its pivot.
				if (col.bounds.Contains(body.transform.position + Vector3.up * 0.25f + body.transform.forward*0.25f)) {
					if (!corpses.Exists(x => x.transform.GetInstanceID() == body.transform.GetInstanceID()))
						corpses.Add(body);
				}
			}
		}
	}

	public void AddDoor(DoorObject doorObject) {
		doors.Add(doorObject);
	}

	public int GetRoomNumber() { return roomNumber; }

	public bool HasEnemy() {
		return enemies.Count > 0;
	}

	public List<Enemy> GetAllEnemies() {
		return enemies;
	}

	public Enemy GetRandomEnemy() {
		// The integer Random.Range excludes its max, so every index is valid; an empty list gives
		// null.
		return enemies.Count > 0 ? enemies[UnityEngine.Random.Range(0, enemies.Count)] : null;
	}

	public Vector3 GetFurthestPointFromPlayer() {
		// Projects a point 50 units from a random collider's center, directed away from the
		// player, onto that collider's bounds. If the player stands exactly at the center, the
		// direction is zero and the center is returned.
		var b = myColliders.RandomElement().bounds;
		return b.ClosestPoint(b.center + (b.center - PlayerController.instance.transform.position).normalized * 50f);
	}

	public Vector3 GetClosestPointToPlayer() {
		var b = myColliders.RandomElement().bounds;
		return b.ClosestPoint(PlayerController.instance.transform.position);
	}

	public Vector3 GetRandomPosition() {
		var roomCol = myColliders.RandomElement();
		var bounds = roomCol.bounds;
		// Uniform over the x and z extent of a random collider, at that collider's center height.
		return bounds.center + new Vector3(UnityEngine.Random.Range(-bounds.extents.x, bounds.extents.x), 0, UnityEngine.Random.Range(-bounds.extents.z, bounds.extents.z));
	}

	public Vector3 GetRandomPositionWithin(Vector2 offsetBounds) {
		var roomCol = myColliders.RandomElement();
		var bounds = roomCol.bounds;
		return bounds.center + new Vector3(UnityEngine.Random.Range(-bounds.extents.x + offsetBounds.x, bounds.extents.x - offsetBounds.x), 0, UnityEngine.Random.Range(-bounds.extents.z + offsetBounds.y, bounds.extents.z - offsetBounds.y));
	}

	/// <summary>
	/// Up to 50 tries, each raycasting 5 units down from 0.5 above the collider center to find the
	/// floor. If every try overlaps the mask, default(Vector3) is returned, which cannot be told
	/// apart from a real world origin.
	/// </summary>
	public Vector3 GetRandomPositionUsingLayerMask(float radius, int layerMask) {
		int attempts = 50;
		do {
			Vector3 randRoomPosition = GetRandomPosition();
			RaycastHit hit;
			if (Physics.Raycast(randRoomPosition + Vector3.up * 0.5f, Vector3.down, out hit, 5f, LayerMask.GetMask(Layers.Floor))) {
				randRoomPosition.y = hit.point.y;
			}
			var sphereCastColliders = Physics.OverlapSphere(randRoomPosition, radius, layerMask);
			if (sphereCastColliders.Length == 0) {
				return randRoomPosition;
			}
			attempts--;
		} while (attempts > 0);

		return default(Vector3);
	}

	public List<WallPainting> GetWallPaintings() { return wallPaintings; }

	public List<WallClock> GetWallClocks() { return wallClocks; }

	public List<Television> GetTelevisions() { return televisions; }

	public bool HasWallLamps() {
		return wallLamps.Count > 0;
	}

	public bool HasPotentialSpiderlingSpawners(bool checkForUsabledSpawners = false) {
		if (checkForUsabledSpawners) {
			return potentialSpiderlingSpawners.Where(x => !x.HasSpawned).ToList().Count > 0;
		}

		return potentialSpiderlingSpawners.Count > 0;
	}

	public List<Lamp> GetWallLamps() {
		return wallLamps;
	}

	public List<DoorObject> GetDoors() {
		// Returns a new list without null or destroyed doors, while the other getters hand out the
		// internal lists themselves, so caller edits change room state.
		return this.doors.Where(x => x != null && !x.HasBeenDestroyed()).ToList();
	}

	public bool IsHighlightableObjectInRoom(IHighlightableObject highlightableObject) {
		return HasPointWithinBounds(highlightableObject.GetCenterPosition());
	}

	public Transform GetCenterOfRoomTransform() {
		return centerObject.transform;
	}

	public List<ThrowableObject> GetThrowableObjectsInRoom() {
		// Dead entries are removed in place from the shared static list, since a refers to it;
		// free, enabled objects inside the room are returned.
		var a = ThrowableObject.AllThrowableObjects;
		a.RemoveAll(x => x == null || x.gameObject == null);
		return ThrowableObject.AllThrowableObjects.Where(x => !x.isBeingControlled && x.enabled && HasPointWithinBounds(x.transform.position)).ToList();
	}

	public void SetNormalizedSize(float size) {
		normalizedSize = size;
	}

	public float GetNormalizedSize() {
		return normalizedSize;
	}

	public List<Collider> GetColliders() { return myColliders; }

	void Awake() {
	}

	/// <summary>
	/// These forwarders let child objects route their physics callbacks into this room's handlers.
	/// </summary>
	public void OnChildTriggerEnter(Collider coll) {
		OnTriggerEnter(coll);
	}

	public void OnChildTriggerExit(Collider coll) {
		OnTriggerExit(coll);
	}

	public void OnChildCollisionEnter(Collision coll) {
		OnCollisionEnter(coll);
	}

	public void OnChildCollisionExit(Collision coll) {
		OnCollisionExit(coll);
	}

	/// <summary>
	/// There is no duplicate check, so an enemy entering two child triggers is listed twice, while
	/// Remove drops only one occurrence.
	/// </summary>
	void OnTriggerEnter(Collider coll) {
		if (coll.CompareTag(Tags.Enemy)) {
			var enemy = coll.GetComponentInChildren<Enemy>();
			enemy.SetCurrentRoomInfo(this);
			enemies.Add(enemy);
		}
	}

	void OnTriggerExit(Collider coll) {
		if (coll.CompareTag(Tags.Enemy)) {
			var enemy = coll.GetComponentInChildren<Enemy>();
			enemies.Remove(enemy);
		}
	}

	void OnCollisionEnter(Collision coll) {
	}

	/// <summary>
	/// Collision enter adds nothing, but collision exit still removes a matching enemy.
	/// </summary>
	void OnCollisionExit(Collision coll) {
		if (coll.transform.CompareTag(Tags.Enemy)) {
			var enemy = coll.transform.GetComponentInChildren<Enemy>();
			enemies.Remove(enemy);
		}
	}
}
