/*
 * Carries one flag that tells whether a window faces the exterior.
 */
using UnityEngine;

public class ProceduralWallWindow : MonoBehaviour {

    public bool IsExternalWindow;
    
}
