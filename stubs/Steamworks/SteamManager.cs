// Stand-in for SteamManager, the sample script that sits beside Steamworks.NET: says the (offline) Steam stand-in is ready.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	// The offline stand-in is always ready; the host or a test may turn it off.
	public static bool Initialized { get; set; } = true;
}
