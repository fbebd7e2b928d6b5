/*
 * A kitchen theme: structure stats plus the kitchen material presets to draw from.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Procedural/Procedural Kitchen Theme")]
[Serializable]
public class ProceduralKitchenStats : ProceduralStructureStats
{
	public ProceduralKitchenPresetsStats proceduralKitchenPresetsStats;
}
