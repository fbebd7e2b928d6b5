/*
 * Plays visual effects keyed by FxEvent assets on this object or its children. Each Effect entry
 * either switches a prepared GameObject on and off, or spawns a prefab at a named child transform,
 * the attacher. Awake resolves attachers by name once, and FxTrigger retries any that are still
 * missing. FxTrigger and FxStop both use EventMatch to select entries whose event asset is the
 * same reference as the one passed in. Only the most recent spawn of each entry is remembered in
 * spawnedObj, so that is the only one FxStop can destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxController : MonoBehaviour {

  [System.Serializable]
  public class Effect {
    public FxEvent fxEvent;
    public GameObject prefab;

    [HideInInspector]
    public GameObject spawnedObj;

    public string attacherName;

    [HideInInspector]
    public Transform attacherObj;
    public GameObject toggleObj;
    public bool detachOnSpawn;
  }

  public List<Effect> effects;

  public void Awake() {
    foreach(var e in effects) {
      e.attacherObj = FindAttacher(e.attacherName);
    }
  }

  public void Start() {
    foreach(var e in effects) {
      // Matches by asset name rather than reference, so any FxEvent asset named Startup fires when
      // the game starts.
      if(e.fxEvent.name == "Startup")
        FxTrigger(e.fxEvent);
    }
  }

  public void FxTrigger(FxEvent fxEvent) {
    // The check matters because other scripts can call this public method while the component is
    // disabled.
    if(!enabled)
      return;

    var fxEntries = EventMatch(fxEvent);
    foreach(var fxEntry in fxEntries) {
      if(fxEntry.toggleObj != null) {
        fxEntry.toggleObj.SetActive(true);
        continue;
      }

      if(fxEntry.attacherObj == null) {
        fxEntry.attacherObj = FindAttacher(fxEntry.attacherName);
        if(fxEntry.attacherObj == null) {
          Debug.LogError("Could not find attacher named " + fxEntry.attacherName);
          // Returns instead of continuing, so any matching entries after the failing one are
          // skipped for this trigger.
          return;
        }
      }

      // Treats the prefab's own local position as an offset in the attacher's space; a prefab at
      // (0,1,0) spawns one unit along the attacher's local up axis.
      var pos = fxEntry.attacherObj.transform.TransformPoint(fxEntry.prefab.transform.localPosition);
      // Overwrites any earlier spawn reference, so repeated triggers leave older instances
      // untracked by FxStop.
      fxEntry.spawnedObj = Instantiate(fxEntry.prefab, pos, fxEntry.attacherObj.transform.rotation);
      if(!fxEntry.detachOnSpawn) {
        fxEntry.spawnedObj.transform.parent = fxEntry.attacherObj;
      } else {
        LocalSettings.instance.PutObjectInGarbage(fxEntry.spawnedObj.transform);
      }
    }
  }

  public void FxStop(FxEvent fxEvent) {
    var fxEntries = EventMatch(fxEvent);
    foreach(var fxEntry in fxEntries) {
      if(fxEntry.spawnedObj != null) {
        // Destroys the spawned object but leaves the stale reference in place; after destruction,
        // Unity's null check treats it as null.
        Destroy(fxEntry.spawnedObj);
        continue;
      }

      if(fxEntry.toggleObj != null) {
        fxEntry.toggleObj.SetActive(false);
        continue;
      }
    }
  }

  /// <summary>
  /// Compares FxEvent references, so two distinct assets with the same name do not match; returns
  /// an empty list when nothing matches.
  /// </summary>
  public List<Effect> EventMatch(FxEvent fxEvent) {
    var fxs = new List<Effect>();
    foreach(var entry in effects) {
      if(entry.fxEvent == fxEvent)
        fxs.Add(entry);
    }

    return fxs;
  }

  /// <summary>
  /// Searches this object and all descendants, inactive ones included; with duplicate names, the
  /// last one in traversal order wins, and it returns null if there is no match.
  /// </summary>
  public Transform FindAttacher(string attacherName) {
    Transform ret = null;
    var trans = GetComponentsInChildren<Transform>(true);

    foreach(var t in trans)
      if(t.name == attacherName)
        ret = t;

    return ret;
  }
} //End of class
