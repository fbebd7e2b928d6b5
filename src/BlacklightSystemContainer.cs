/*
 * Serializable data holders: one pairs a clue prefab with a float range, a hint material and a
 * runtime id, the other pairs a GameObject with an id.
 */
using Pathfinding;
using UnityEngine;

[System.Serializable]
public class BlacklightClueCurvedPrefabContainer
{
	/// <summary>
	/// Unity does not serialize properties, so this id is only set at runtime, through SetId.
	/// </summary>
	public int id { get; private set; }

	public FloatRange range;
	public GameObject prefab;
	public Material hintMaterial;

	public void SetId(int id)
	{
		this.id = id;
	}
}


[System.Serializable]
public class BlacklightHintGameObjectContainer
{
	public int curvedPrefabContainerId;
	public GameObject go;
}
