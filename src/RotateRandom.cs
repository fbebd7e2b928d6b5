/*
 * Gives the object a random local rotation at start, drawing each Euler axis from its own range;
 * by default y spans a full turn.
 */
using UnityEngine;

public class RotateRandom : MonoBehaviour {

  public FloatRange rangeX;
  public FloatRange rangeY = new FloatRange(0,360);
  public FloatRange rangeZ;

  void Start() {
    var euler = Vector3.zero;
    euler.x = UnityEngine.Random.Range(rangeX.min, rangeX.max);
    euler.y = UnityEngine.Random.Range(rangeY.min, rangeY.max);
    euler.z = UnityEngine.Random.Range(rangeZ.min, rangeZ.max);
    // Sets local angles, so the rotation is relative to the parent.
    transform.localEulerAngles = euler;
  }
}
