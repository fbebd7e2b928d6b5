// The Tutorial3 creaking door (EnemySpawner spawns it onto a door of the house in scene Tutorial3, from
// "Prefabs/Enemies/Tutorial3CreakingDoorSpawner"): the dark smoke, the hider and the trigger at the doorway that
// takes the player who is pulled through it to the shadow room, and the shadow room prefab: a floor to stand on and
// the spawner that rings the player with spiderlings.
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;
using UnityStandIn;

public static class MissionShadowRoom
{
	public static void Register()
	{
		Engine.RegisterResource("Prefabs/Enemies/Tutorial3CreakingDoorSpawner", Engine.CreatePrefab("Tutorial3CreakingDoorSpawner", go =>
		{
			var spawner = go.AddComponent<CreakingDoorSpawner>();
			spawner.IsTutorial3CreakingDoor = true;
			spawner.sparkleParticlesGo = Particles(go.transform, "sparkle_particles");
			spawner.smokeDarkParticlesGo = Particles(go.transform, "smoke_dark_particles");
			spawner.smokeDarkParticlesGo.transform.localPosition = new Vector3(0f, 1f, 0.5f);
			spawner.smokeDarkParticlesGo.SetActive(false);
			spawner.shadowRoomHiderGo = Kit.Path(go.transform, "shadow_room_hider");
			spawner.shadowRoomHiderGo.SetActive(false);
			// The trigger fills the doorway, reaching a little into both rooms.
			var trigger = Kit.Path(go.transform, "shadow_room_collider");
			var box = trigger.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(1.5f, 2f, 0.4f);
			spawner.shadowRoomCollider = trigger.AddComponent<DynamicColliderEvent>();
			trigger.SetActive(false);
			spawner.shadowRoomPrefab = Engine.CreatePrefab("ShadowRoom", ShadowRoom);
			// The pull: from 2 to 8 units a second over a second, slowed to a stop past the door.
			spawner.minDragSpeed = 2f;
			spawner.maxDragSpeed = 8f;
			spawner.dragSpeedDuration = 1f;
			spawner.shadowRoomSuckDeceleration = 2f;
			// The torch dims to a third half a second after the door opens.
			spawner.lightFadeOutDelay = 0.5f;
			spawner.lightFadeOutTime = 1f;
			spawner.lightIntensityMultiplier = 0.3f;
			// Three spiderlings, the first a second after the player arrives, the next within a second each.
			spawner.enemySpawnDelay = 1f;
			spawner.enemySpawnCount = new IntRange(3, 3);
			spawner.enemySpawnRate = new FloatRange(0.5f, 1f);
			spawner.shadowRoomDoorCloseDelay = 1f;
			spawner.shadowRoomDoorCloseTime = 0.5f;
			spawner.shadowRoomCompleteLightFadeInTime = 1f;
		}));
	}

	// A particle effect the door leaves behind: removed by its destroyer once that is switched on.
	static GameObject Particles(Transform parent, string name)
	{
		var go = Kit.Path(parent, name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<ParticleSystemDestroyer>().enabled = false;
		return go;
	}

	// The shadow room: a dark floor far from the house, and the spawner that rings the player with spiderlings.
	static void ShadowRoom(GameObject go)
	{
		var floor = Kit.Path(go.transform, "floor");
		floor.layer = LayerMask.NameToLayer(Layers.Floor);
		var collider = floor.AddComponent<BoxCollider>();
		collider.center = new Vector3(0f, -0.1f, 0f);
		collider.size = new Vector3(24f, 0.2f, 24f);
		floor.AddComponent<MeshRenderer>();
		var spawner = go.AddComponent<ShadowRoomSpawner>();
		spawner.enemyPrefabs = new List<GameObject> { Resources.Load<GameObject>("Prefabs/Enemies/Spiderling") };
		spawner.radiusAroundPlayer = new FloatRange(4f, 6f);
	}
}
