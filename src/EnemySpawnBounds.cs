using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The areas of a room where enemies may spawn. Without a list set, the areas are taken from the
/// children.
/// </summary>
public class EnemySpawnBounds : MonoBehaviour
{
	public List<EnemySpawnCustomBound> customBounds = new List<EnemySpawnCustomBound>();

	private void Awake()
	{
		if (customBounds.Count == 0)
		{
			customBounds.AddRange(GetComponentsInChildren<EnemySpawnCustomBound>(true));
		}
	}
}
