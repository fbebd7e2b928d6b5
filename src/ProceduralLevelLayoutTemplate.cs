using UnityEngine;

/// <summary>
/// One template of a level layout; the active one tells the house its exterior type. Its
/// onlyOnExteriorRoof pieces are moved under the final layout once generated.
/// </summary>
public class ProceduralLevelLayoutTemplate : MonoBehaviour
{
	public GameObject onlyOnExteriorRoof;

	public ExteriorStructureType ExteriorStructureType;
}
