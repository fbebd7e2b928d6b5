using UnityEngine;

/// <summary>
/// Marks a mark of a blacklight trail. The marks are made hidden and only show while the torch is
/// in blacklight mode.
/// </summary>
public class BlacklightClueMono : MonoBehaviour
{
	public void Show(bool state)
	{
		// A trail that was rebuilt leaves destroyed marks in the clue list.
		if (this == null)
		{
			return;
		}

		gameObject.SetActive(state);
	}
}
