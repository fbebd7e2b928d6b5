/*
 * Asset type for a bathroom theme that adds nothing to ProceduralStructureStats.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Procedural/Procedural Bathroom Theme")]
public class ProceduralBathroomStats : ProceduralStructureStats
{ }
