using UnityEngine;

/// <summary>
/// On the torch model under the player. Holds the blacklight's wall point light, which
/// BlacklightController pulls in front of walls and sends back to its rest position, and switches
/// the blacklight cathode's lights off during a blackout.
/// </summary>
public class TorchItemController : MonoBehaviour
{
	public GameObject blacklightPointLight;

	/// <summary>
	/// An empty sibling of the point light at its rest position, made in Awake.
	/// </summary>
	[HideInInspector]
	public GameObject blacklightPointLightStartingPosition;

	void Awake()
	{
		blacklightPointLightStartingPosition = new GameObject("blacklight_point_light (starting pos)");
		blacklightPointLightStartingPosition.transform.SetParent(blacklightPointLight.transform.parent);
		blacklightPointLightStartingPosition.transform.localPosition = blacklightPointLight.transform.localPosition;
	}

	public void BlacklightCathodeToggle(bool state)
	{
		foreach (Light light in blacklightPointLight.GetComponentsInChildren<Light>(true))
		{
			light.enabled = state;
		}
	}

	public void ResetBlacklightPointLightPosition()
	{
		blacklightPointLight.transform.localPosition = blacklightPointLightStartingPosition.transform.localPosition;
	}
}
