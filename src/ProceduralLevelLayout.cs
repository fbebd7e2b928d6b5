using System.Collections;
using UnityEngine;

/// <summary>
/// Base of a level layout. A layout can point at a debugLayout; the generator follows that chain to
/// its end and loads the props of the last layout.
/// </summary>
public class ProceduralLevelLayout : MonoBehaviour
{
	public ProceduralLevelLayout debugLayout;

	/// <summary>
	/// Restores the saved object states (furniture placement, visibility, wall and pillar types) of
	/// every room in this layout, one room per frame.
	/// </summary>
	public IEnumerator LoadProps()
	{
		foreach (ProceduralRoom proceduralRoom in base.GetComponentsInChildren<ProceduralRoom>())
		{
			proceduralRoom.LoadObjectStates(null);
			yield return null;
		}
	}
}
