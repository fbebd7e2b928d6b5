/*
 * When the object wakes, instantiates each listed prefab at a named attacher transform and parents
 * it there. FindAttacher turns the name into a transform found among this object's hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabAttacher : MonoBehaviour {

  [System.Serializable]
  public class PrefabAttach {
    public GameObject prefab;
    public string attacherName;
  }

  public List<PrefabAttach> prefabs;

  private void Awake() {
    // Awake runs even when the component starts disabled, so this check stops disabled attachers
    // from spawning.
    if(!enabled)
      return;

    foreach(var p in prefabs) {
      var attacher = FindAttacher(p.attacherName);
      // Uses the attacher's world position and rotation, so the prefab's own local offset is
      // ignored.
      var newObj = Instantiate(p.prefab, attacher.transform.position, attacher.transform.rotation);
      newObj.transform.parent = attacher.transform;
    }
  }

  private void Start() {
    
  }

  public Transform FindAttacher(string attacherName) {
    Transform ret = null;
    // An empty name means to attach to this object itself.
    if(attacherName == string.Empty) {
      return this.transform;
    }

    var trans = GetComponentsInChildren<Transform>(true);

    // Includes inactive children; with duplicate names, the last one in traversal order is used,
    // and null is returned when nothing matches.
    foreach(var t in trans) {

      if(t.name == attacherName) {
        ret = t;
      }
    }
    return ret;
  }
}
