/*
 * Circles a RectTransform around its parent's local origin. When gravity is on, it shrinks the
 * circle to nothing over 1.5 seconds.
 */
using UnityEngine;

public class UiClueTextRadial : MonoBehaviour
{
    public float speed = 3f;
    public float radius = 150f;
    public Vector2 direction;

    public bool gravity;
    public float gravityElapsed;
    public float gravityMulti = 1f;

    float timeOffset;

    RectTransform rectTransform;

    void Start()
    {
        // The random offset puts each instance at a different point of its orbit.
        timeOffset = Time.time + Random.Range( 0, 100f );
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        // Gravity
        ApplyGravity();

        // Orbit
        var newPos = ( Vector2 )rectTransform.position;

        var timeElapsed = Time.time - timeOffset;
        // At speed 3, one orbit takes 2π/3, about 2.1 seconds, and the radius is scaled by
        // gravityMulti.
        newPos.y = radius * Mathf.Sin( timeElapsed * speed ) * gravityMulti;
        newPos.x = radius * Mathf.Cos( timeElapsed * speed ) * gravityMulti;

        rectTransform.localPosition = newPos;
    }

    void ApplyGravity()
    {
        if ( !gravity )
            return;

        gravityElapsed += Time.deltaTime;

        // Interpolate
        float t = gravityElapsed / 1.5f;
        // Example: at 0.75 s, t is 0.5 and stays 0.5 after the inversion and smoothstep, so a
        // radius of 150 becomes 75; from 1.5 s on it is 0. While gravity is on, this overwrites
        // any gravityMulti set in the Inspector.
        t = 1f - Mathf.Clamp01( t );
        t = Mathf.SmoothStep( 0, 1, t );

        // Set multi
        gravityMulti = t;
    }
}
