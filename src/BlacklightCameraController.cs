/*
 * While enabled, hides the main camera and its post-processing object; disabling turns the post
 * object back on first and then the camera.
 */
using UnityEngine;

public class BlacklightCameraController : MonoBehaviour {
    public GameObject mainCamera;
    public GameObject mainPost;

    void OnEnable() {
        mainCamera.SetActive(false);
        mainPost.SetActive(false);
    }

    void OnDisable() {
        mainPost.SetActive(true);
        mainCamera.SetActive(true);
    }
}
