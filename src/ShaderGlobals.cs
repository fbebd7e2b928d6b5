using UnityEngine;

/// <summary>
/// On the "_GAME" object: holds the values the game's shaders share, such as the hue of the UI
/// (0 for the torch, 1 for the other light modes).
/// </summary>
public class ShaderGlobals : MonoBehaviour
{
	private float uiHue;

	public void UiHue(float hue)
	{
		uiHue = hue;
	}
}
