using UnityEngine;

/// <summary>
/// Keeps the pillars under this object in step with their walls: a pillar whose connecting walls
/// are all turned off is turned off too, and on again when one is on. A pillar without connecting
/// walls is left as it is.
/// </summary>
public class PillarControlledByWalls : MonoBehaviour
{
	public void UpdatePillarStates()
	{
		foreach (ProceduralPillar pillar in GetComponentsInChildren<ProceduralPillar>(true))
		{
			var connectingWalls = pillar.GetConnectingWalls();
			if (connectingWalls.Count > 0)
			{
				pillar.gameObject.SetActive(connectingWalls.Exists(x => x.gameObject.activeInHierarchy));
			}
		}
	}
}
