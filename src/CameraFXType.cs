/*
 * Tags an fx camera object with its CameraFXEnum, so CameraController can find, count and toggle
 * it.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFXType : MonoBehaviour
{
    public CameraFXEnum fxType;
    /// <summary>
    /// Read only by DisableCameraFX with ignoreCounter, which switches off just the flagged
    /// cameras.
    /// </summary>
    public bool disableBeforeEnable;
}
