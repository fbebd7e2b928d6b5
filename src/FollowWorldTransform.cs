/*
 * Each frame, places this object at the followed transform's screen position in the main camera.
 */
using UnityEngine;

public class FollowWorldTransform : MonoBehaviour {
    public Transform objectToFollow;

    private void Update() {
        if(objectToFollow) {
            transform.position = Camera.main.WorldToScreenPoint(objectToFollow.position);
        }
    }
}
