using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a layout changes from one cycle on: the swappers run for that cycle, and a theme that
/// replaces the layout's own theme when set.
/// </summary>
public class LevelSceneSpecificStats : MonoBehaviour
{
	public int cycle = 1;

	public List<PrefabSwapper> prefabSwappers = new List<PrefabSwapper>();

	public ProceduralLevelStats proceduralLevelTheme;
}
