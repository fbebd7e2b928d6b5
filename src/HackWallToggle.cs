using UnityEngine;

/// <summary>
/// Art direction test: shows or hides a set of wall pieces.
/// </summary>
public class HackWallToggle : MonoBehaviour
{
	public GameObject[] walls = new GameObject[0];

	public void Toggle(bool state)
	{
		foreach (GameObject wall in walls)
		{
			if (wall != null)
			{
				wall.SetActive(state);
			}
		}
	}
}
