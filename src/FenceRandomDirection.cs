/*
 * Turns the object 180 degrees about its local y axis on Awake, roughly half the time.
 */
using UnityEngine;

public class FenceRandomDirection : MonoBehaviour {
	void Awake () {

        if(Random.Range(1f, 100f) >= 50f) {
            Vector3 localRotation = transform.localEulerAngles;
            localRotation.y += 180f;
            transform.localEulerAngles = localRotation;
        }
        
	}
}
