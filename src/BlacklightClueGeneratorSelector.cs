using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the blacklight clue generator prefab a corpse spawns. It holds one or more
/// BlacklightClueGenerator children (one per kind of trail), picks one at random to lay the trail,
/// and keeps the settings of the first blood mark next to the corpse, which every generator reads
/// from here.
/// </summary>
public class BlacklightClueGeneratorSelector : MonoBehaviour
{
	[Tooltip("Draws the generated path's points")]
	public bool debugMode;

	[Header("Initial blood")]
	[Tooltip("How far along the path the first blood mark sits")]
	public float initialBloodDistanceOffset;

	[Tooltip("How far ahead and behind the mark the path is sampled to pick the mark's shape")]
	public float initialBloodDotDistanceSearch;

	public List<BlacklightClueCurvedPrefabContainer> initialBloodPrefabs = new List<BlacklightClueCurvedPrefabContainer>();

	public GameObject initialBloodDefault;

	public Material initialBloodDefaultUvMaterial;

	/// <summary>
	/// Lets a random generator lay a trail to one of the available clues; result gets the outcome.
	/// Without a generator the result is a failure.
	/// </summary>
	public IEnumerator GenerateRandom(List<Transform> availableClues, List<ClueMono> allClues,
		List<BlacklightClueMono> allBlacklightClues, Action<GenerateUvClueResult> result)
	{
		BlacklightClueGenerator generator = GetRandomGenerator();
		if (generator == null)
		{
			var resultData = new GenerateUvClueResult();
			resultData.success = false;
			resultData.clueMono = null;
			result.Invoke(resultData);
			yield break;
		}

		yield return Singleton<ClueController>.instance.StartCoroutine(
			generator.GenerateBlacklightClue(availableClues, allClues, allBlacklightClues, result));
	}

	/// <summary>
	/// Lets a random generator lay a trail to the given target.
	/// </summary>
	public IEnumerator Hack_GenerateClue(GameObject targetGo)
	{
		BlacklightClueGenerator generator = GetRandomGenerator();
		if (generator == null)
		{
			yield break;
		}

		yield return Singleton<ClueController>.instance.StartCoroutine(generator.Hack_GenerateBlacklightClue(targetGo));
	}

	private BlacklightClueGenerator GetRandomGenerator()
	{
		BlacklightClueGenerator[] generators = GetComponentsInChildren<BlacklightClueGenerator>(true);
		if (generators.Length == 0)
		{
			return null;
		}

		return generators[UnityEngine.Random.Range(0, generators.Length)];
	}
}
