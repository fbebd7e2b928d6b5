/*
 * Randomizes the particle cap once at start, then restarts the system so the new cap applies.
 */
using UnityEngine;

public class ParticleSystemRandomCount : MonoBehaviour {

  public int minCount;

  void Start() {
    var system = GetComponent<ParticleSystem>();
    var main = system.main;
    // The integer Range excludes its maximum; with minCount 5 and maxParticles 10, the new cap is
    // 5 to 9.
    main.maxParticles = UnityEngine.Random.Range(minCount, main.maxParticles);
    system.Clear();
    system.Play();
  }
}
