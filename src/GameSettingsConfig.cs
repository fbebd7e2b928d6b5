using System;
using UnityEngine;

/// <summary>
/// Build-wide settings: the version shown in the main menu and used in analytics file names, the
/// splash screen, analytics logging and editor gizmos. Not the GameSettings singleton, which
/// holds gameplay tuning.
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "Game/Game Settings Config")]
public class GameSettingsConfig : ScriptableObject
{
	/// <summary>
	/// Set only by Init; reading it before Init has run gives null.
	/// </summary>
	public static GameSettingsConfig so { get; private set; }

	public string versionNumber = "0.0.0";
	public bool showBallisticSplashScreen;
	public bool logAnalyticsLocally;
	public bool logAnalyticsToServer;
	public bool isTreeGeneratorAreaGizmosEnabled;

	/// <summary>
	/// Sets the static so from the resource asset rather than from this instance.
	/// </summary>
	public void Init()
	{
		so = Resources.Load<GameSettingsConfig>("Config/Game/GameSettingsConfig");
	}
}
