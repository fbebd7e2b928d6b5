using UnityEngine;

public class EmfScannerLights : MonoBehaviour
{
    private float intensityIncrement;

    public GameObject[] onLights;
    public float intensity;

    private void Awake()
    {
        // Needs at least one light, since an empty array makes onLights[0] throw.
        intensityIncrement = 1f/(float)onLights.Length;

        // Sets the lightbar back to 1-lit light
        onLights[0].SetActive(true);
    }

}
