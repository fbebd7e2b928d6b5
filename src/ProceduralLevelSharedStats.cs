/*
 * Lists of furniture prefabs by kind, used by a level theme through its sharedStats field. It has
 * no selection logic of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Procedural/Procedural Level Shared Theme")]
[Serializable]
public class ProceduralLevelSharedStats : ScriptableObject
{
	public List<GameObject> chairThemePrefabs;

	public List<GameObject> tableThemePrefabs;

	public List<GameObject> armChairThemePrefabs;

	public List<GameObject> doubleCouchThemePrefabs;

	public List<GameObject> cabinetThemePrefabs;

	public List<GameObject> bedsideTableThemePrefabs;
}
