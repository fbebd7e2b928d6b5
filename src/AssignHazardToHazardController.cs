/*
 * Registers this GameObject with the HazardController singleton when Start runs.
 */
using UnityEngine;

public class AssignHazardToHazardController : MonoBehaviour {
    void Start() {
        HazardController.instance.AddHazardControllerGameObject(this.gameObject);
    }
}
