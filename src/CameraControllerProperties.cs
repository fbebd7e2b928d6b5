/*
 * Marks a camera rig as greybox or final and holds references to its effect cameras, which
 * CameraController copies after choosing a rig.
 */
using UnityEngine;

public class CameraControllerProperties : MonoBehaviour
{
    /// <summary>
    /// SetupCamera uses the first child rig with each value of this flag.
    /// </summary>
    public bool isGreybox;
    public Camera CursedClockCamera;

    public GameObject highlighterCamera;
    public GameObject blacklightCamera;
    public GameObject glitchCamera;
    public GameObject thermalCamera;
    public GameObject nightvisionCamera;
    public GameObject nightmareCamera;
    
    public GameObject postEdgeDarkness;
}
