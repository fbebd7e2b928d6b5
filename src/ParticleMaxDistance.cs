/*
 * Every frame, deletes particles that have moved too far from where this object stood at Start. It
 * reads all live particles, filters them, and writes the survivors back. Moving the object later
 * does not move the reference point.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleMaxDistance : MonoBehaviour {

  public float distanceToDestroy;
  /// <summary>
  /// In this mode, a particle survives if either its x or its z offset is under the distance; with
  /// distance 5, an offset of (8, 0, 3) is kept because z is 3.
  /// </summary>
  public bool squareDistance;

  private ParticleSystem cachedSystem;
  private Vector3 staticPosition;

  private void Start() {
    cachedSystem = GetComponent<ParticleSystem>();
    staticPosition = transform.position;
  }

  private void Update() {
    // Sized to the current particle count, so GetParticles fills the whole array.
    ParticleSystem.Particle[] particlesArr = new ParticleSystem.Particle[cachedSystem.particleCount];
    cachedSystem.GetParticles(particlesArr);


    if(squareDistance) {
      ParticleSystem.Particle[] newParticlesArray = particlesArr.Where(p => (Mathf.Abs(staticPosition.x - p.position.x) < distanceToDestroy) || (Mathf.Abs(staticPosition.z - p.position.z) < distanceToDestroy)).ToArray();
      cachedSystem.SetParticles(newParticlesArray, newParticlesArray.Length);
    } else {
      // True 3D distance; with distance 5, an offset of (3, 0, 4) is exactly 5 and is removed,
      // because the comparison is strict.
      ParticleSystem.Particle[] newParticlesArray = particlesArr.Where(p => Vector3.Distance(staticPosition, p.position) < distanceToDestroy).ToArray();
      cachedSystem.SetParticles(newParticlesArray, newParticlesArray.Length);
    }
  }
}
