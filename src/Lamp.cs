/*
 * Sets a lamp's emissive glow and halo opacity, but only while the line from the lamp to the
 * player is not blocked by walls, doors, highlighted objects or floor. When it is blocked, both
 * are set to zero.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
    public Renderer renderer;
    public LampHaloController haloController;
    public Transform overloadEffectAttacher;
    private Color startEmissionColor;
    private float emissiveStrength;

    private void Awake()
    {
        emissiveStrength = 0f;
    }

    /// <summary>
    /// A haloOverride of -9999 means no override, and any greater value sets the halo on its own.
    /// For example, value 2 with override 0.5 gives emission 2 and a halo of 0.5, while override 0
    /// hides the halo.
    /// </summary>
    public void SetMaterialEmission(float value, float haloOverride = -9999f)
    {
        if (Physics.Linecast(transform.position + transform.forward * 0.25f, Singleton<PlayerController>.instance.transform.position + Vector3.up
        , LayerMask.GetMask(new string [] {Layers.Walls, Layers.Doors, Layers.Highlight, Layers.Floor})))
        {
            value = 0f;
            haloOverride = -9999f;
        }
        emissiveStrength = value;
        // Reading renderer.material gives this renderer its own material instance, so other
        // renderers sharing the material are not changed.
        renderer.material.SetColor("_EmissionColor", Color.white * emissiveStrength);
        if (haloController != null)
        {
            float newHaloValue = value;
            if (haloOverride > -9999f)
            {
                newHaloValue = haloOverride;
            }
            haloController.opacity = newHaloValue;
            haloController.gameObject.SetActive(newHaloValue > 0f);
        }
    }
}
