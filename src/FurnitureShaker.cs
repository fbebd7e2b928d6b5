/*
 * For effectDuration seconds of updates, finds furniture colliders within effectRadius every frame
 * and attaches a FurnitureShakerEffect to each one that is not already shaking, then disables
 * itself.
 */
using UnityEngine;

public class FurnitureShaker : MonoBehaviour
{
    [SerializeField] private float effectDuration = 5f;
    [SerializeField] private float effectRadius;
    [SerializeField] private float shakeStrength = 1f;
    [SerializeField] private float shakeDuration = 2f;
    [SerializeField] private MyAudioEventData shakeSound;


    private float elapsedTime;

    void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= effectDuration)
        {
            enabled = false;
            return;
        }

        var colliders = Physics.OverlapSphere(transform.position, effectRadius, LayerMask.GetMask(Layers.Furniture));
        foreach (var col in colliders)
        {
            // This check stops a second effect while an object shakes. Each effect removes itself
            // after shakeDuration, so with the defaults of 5 and 2 an object still in range can be
            // shaken again from about 2 seconds on.
            if (col.gameObject.GetComponent<FurnitureShakerEffect>() != null)
                continue;

            var component = col.gameObject.AddComponent<FurnitureShakerEffect>();
            // Wall paintings shake only around their facing axis.
            if (col.GetComponent<WallPainting>())
                component.Shake(true, shakeStrength, shakeDuration, shakeSound);
            else
                component.Shake(false, shakeStrength, shakeDuration, shakeSound);
        }
    }


    void DrawGizmo(bool selected)
    {
        var col = new Color(0f, 0.7f, 1f, 0.15f);
        if (!selected)
            return;

        Gizmos.color = col;
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawSphere(Vector3.zero, effectRadius);
        col.a = 0.5f;
        Gizmos.DrawWireSphere(Vector3.zero, effectRadius);
        Gizmos.color = col;
    }

    void OnDrawGizmos()
    {
        DrawGizmo(false);
    }

    void OnDrawGizmosSelected()
    {

        DrawGizmo(true);
    }
}
