/*
 * After delay seconds, removes this object's Rigidbody if it has one, then removes this component
 * so the check does not run again.
 */
using UnityEngine;

public class RigidbodyCleaner : MonoBehaviour {

  public float timeLapsed;
  public float delay = 2;

	void Update () {
    timeLapsed += Time.deltaTime;

    if(timeLapsed >= delay) {
      var rb = GetComponent<Rigidbody>();
      if(rb != null)
        Destroy(rb);

      Destroy(this);
    }
	}
}
