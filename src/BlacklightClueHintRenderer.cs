/*
 * Pairs a renderer with the alpha value it started from.
 */
using UnityEngine;

internal struct BlacklightClueHintRenderer
{
    public Renderer rend;

    public float startAlpha;
}
