/*
 * Sets a constant emission rate each time the object is enabled, then restarts the system.
 */
using UnityEngine;

public class ParticleSystemRateTest : MonoBehaviour {

  public float rate = 10;

	// Use this for initialization
	void OnEnable () {
    var system = GetComponent<ParticleSystem>();
    var emission = system.emission;
    // The cast turns the float into a constant MinMaxCurve, replacing any curve set in the
    // inspector.
    emission.rateOverTime = (ParticleSystem.MinMaxCurve) rate;
    system.Clear();
    system.Play();
	}
}
