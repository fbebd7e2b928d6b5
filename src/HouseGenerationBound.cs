using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Serializable so Unity shows and saves these fields in the Inspector.
/// </summary>
[System.Serializable]
public class HouseGenerationBound {
	public HouseGenerationBoundType houseGenerationBoundType;
	public Vector2 minRoomBounds;
	public Vector2 maxRoomBounds;

	/// <summary>
	/// The story's rooms, filled by ProceduralHouseLayout.CreateHouseBounds.
	/// </summary>
	public List<ProceduralRoom> AllRoomsInHouseGenerationBounds { get; set; } = new List<ProceduralRoom>();

	/// <summary>
	/// Plain evidence points (neither thought nor brain) are shown and become spots the clue setup
	/// can pick, each with an enabled PotentialClue. Of the thought points one per name is kept and
	/// shown and the rest are removed, and the same for brain points per kind.
	/// </summary>
	public IEnumerator GenerateEvidenceObjectSpawnsCo(EvidenceObjectSpawnPoint[] evidencePoints, List<EvidenceObjectSpawnPoint> thoughtPoints, EvidenceObjectSpawnPoint[] brainPoints) {
		foreach (EvidenceObjectSpawnPoint point in evidencePoints.Where(x => x != null && !thoughtPoints.Contains(x) && !brainPoints.Contains(x))) {
			point.gameObject.SetActive(true);
			point.gameObject.GetOrAddComponent<PotentialClue>().enabled = true;
		}
		yield return null;

		foreach (var group in thoughtPoints.Where(x => x != null).GroupBy(x => x.thoughtEvidenceName)) {
			KeepOne(group.ToList());
		}
		foreach (var group in brainPoints.Where(x => x != null).GroupBy(x => x.brainEvidenceType)) {
			KeepOne(group.ToList());
		}
		yield return null;
	}

	private static void KeepOne(List<EvidenceObjectSpawnPoint> points) {
		EvidenceObjectSpawnPoint kept = points.RandomElementAndRemove();
		kept.gameObject.SetActive(true);
		points.ForEach(x => Object.Destroy(x.gameObject));
	}

	/// <summary>
	/// Readies the enemy spawns of the story's rooms: each room's RoomInfo may spawn enemies unless
	/// the room is flagged CantSpawnEnemies, and its EnemySpawnBounds areas are calculated. A room
	/// holding one of spawnPoints (those already destroyed are skipped) is first flagged by
	/// canSpawnEnemies, and keeps that flag in later passes.
	/// </summary>
	public IEnumerator GenerateEnemySpawnsCo(EvidenceObjectSpawnPoint[] spawnPoints = null, bool canSpawnEnemies = true) {
		foreach (ProceduralRoom room in AllRoomsInHouseGenerationBounds.Where(x => x != null)) {
			if (spawnPoints != null && spawnPoints.Any(x => x != null && x.GetComponentInParent<ProceduralRoom>() == room)) {
				room.CantSpawnEnemies = !canSpawnEnemies;
			}

			RoomInfo roomInfo = room.GetComponentInChildren<RoomInfo>(true);
			if (roomInfo != null) {
				roomInfo.CanSpawnEnemies = !room.CantSpawnEnemies;
			}

			foreach (EnemySpawnBounds spawnBounds in room.GetComponentsInChildren<EnemySpawnBounds>(true)) {
				spawnBounds.customBounds.Where(x => x != null).ToList().ForEach(x => x.CalculateBounds());
			}
		}
		yield return null;
	}
}
