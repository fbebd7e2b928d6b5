/*
 * Polls by name each frame for TorchLightbeam, enables its TorchSetFloorHeight, then disables
 * itself.
 */
using UnityEngine;

public class ArtDirEnableTorchBeam : MonoBehaviour
{
	void Start ()
    {
	
	}
    void Update ()
    {
        GameObject go = GameObject.Find("TorchLightbeam");
        if (go != null)
        {
            go.GetComponent<TorchSetFloorHeight>().enabled = true;
            this.enabled = false;
        }
	}
}
