using UnityEngine;

/// <summary>
/// Tells house generation how hard the current mission is. The cycle is the mission's risk (1 to
/// 8), and 1 when no mission config is loaded.
/// </summary>
public class DifficultyController
{
	private static DifficultyController instance = new DifficultyController();

	public static DifficultyController Get()
	{
		return instance;
	}

	public int GetCycle()
	{
		if (GameController.Config == null)
		{
			return 1;
		}
		return Mathf.Max(1, GameController.Config.risk);
	}
}
