/// <summary>
/// Mouse sensitivity for pointer-driven controls. Init runs from LocalSettings.Awake, before the
/// settings are loaded. The game has no sensitivity setting of its own, so the pointer moves at
/// the system speed and Init has nothing to change; calling it again does nothing.
/// </summary>
public static class MouseSensitivityManager
{
	private static bool isInitialized;

	public static void Init()
	{
		if (isInitialized)
		{
			return;
		}
		isInitialized = true;
	}
}
