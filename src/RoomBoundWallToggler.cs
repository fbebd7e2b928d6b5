using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A room's trigger that shows the walls, pillars and pieces under another object only while the
/// player is inside it.
/// </summary>
[DisallowMultipleComponent]
public class RoomBoundWallToggler : MonoBehaviour
{
	private List<ProceduralWall> walls = new List<ProceduralWall>();
	private List<ProceduralPillar> pillars = new List<ProceduralPillar>();
	private List<GameObject> gos = new List<GameObject>();

	/// <summary>
	/// Everything under controlledParent is taken over, marked as controlled by this toggler and
	/// hidden until the player enters.
	/// </summary>
	public void SetControlledBy(Transform controlledParent)
	{
		walls.AddRange(controlledParent.GetComponentsInChildren<ProceduralWall>(true));
		pillars.AddRange(controlledParent.GetComponentsInChildren<ProceduralPillar>(true));
		gos.AddRange(controlledParent.GetComponentsInChildren<ControlledByWallToggler>(true).Select(x => x.gameObject));
		walls.ForEach(x => x.SetControlledBySpecificWallToggle());
		pillars.ForEach(x => x.SetControlledBySpecificWallToggle());
		Show(false);
	}

	private void Show(bool state)
	{
		walls.RemoveAll(x => x == null);
		pillars.RemoveAll(x => x == null);
		gos.RemoveAll(x => x == null);
		walls.ForEach(x => x.Show(state, false));
		pillars.ForEach(x => x.Show(state));
		gos.ForEach(x => x.SetActive(state));
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag(Tags.Player))
		{
			Show(true);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.CompareTag(Tags.Player))
		{
			Show(false);
		}
	}
}
