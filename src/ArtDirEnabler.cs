/*
 * Each time this object is enabled, activates enableObj and deactivates disableObj, skipping
 * unassigned ones.
 */
using UnityEngine;

public class ArtDirEnabler : MonoBehaviour {

    public GameObject enableObj;
    public GameObject disableObj;
    void OnEnable()
    {
        if(enableObj != null)
            enableObj.SetActive(true);
        if(disableObj != null)
            disableObj.SetActive(false);
    }
    void OnDisable()
    {
    }
}
