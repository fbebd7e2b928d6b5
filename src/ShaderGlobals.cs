using UnityEngine;

/// <summary>
/// On the "_GAME" object: sets shader values that every material reads, such as the hue of the
/// UI (0 for the torch, 1 for the other light modes).
/// </summary>
public class ShaderGlobals : MonoBehaviour
{
	private const string UiHueProperty = "_UiHue";

	public void UiHue(float hue)
	{
		Shader.SetGlobalFloat(UiHueProperty, hue);
	}
}
