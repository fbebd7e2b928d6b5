/*
 * A level theme asset. It links the shared prefab lists, holds flag enums marked for multi-select
 * so that several furniture theme types can be allowed at once, and lists the structural themes
 * for general, bathroom, kitchen and exterior areas. ProceduralHouseLayout holds one, which can be
 * replaced per cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Procedural/Procedural Level Theme")]
[Serializable]
public class ProceduralLevelStats : ScriptableObject
{
	[Header("Shared Level Stats")]
	public ProceduralLevelSharedStats sharedStats;

	[EnumMultiSelectFlags]
	[Header("Furniture Themes")]
	public ProceduralKitchenSittingThemeType kitchenSittingThemeTypes;

	[EnumMultiSelectFlags]
	public ProceduralDiningSittingThemeType diningSittingThemeTypes;

	[EnumMultiSelectFlags]
	public ProceduralCouchThemeType couchThemeTypes;

	[EnumMultiSelectFlags]
	public ProceduralCabinetThemeType cabinetThemeTypes;

	/// <summary>
	/// Uses the same enum type as cabinetThemeTypes but is a separate set, for bedrooms.
	/// </summary>
	[EnumMultiSelectFlags]
	public ProceduralCabinetThemeType bedroomCabinetThemeTypes;

	[EnumMultiSelectFlags]
	public ProceduralOutdoorSittingThemeType outdoorSittingThemeTypes;

	[Header("Structural Themes")]
	public List<ProceduralStructureStats> structureThemes;

	public List<ProceduralBathroomStats> bathroomThemes;

	public List<ProceduralKitchenStats> kitchenThemes;

	public List<ProceduralExteriorStats> exteriorThemes;
}
