/*
 * On Awake, disables every listed component before any Start in the scene runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtDirDisableComponents : MonoBehaviour
{
    public List<MonoBehaviour> disableComponents;
    // Use this for initialization
    void Awake ()
    {
		foreach(MonoBehaviour mb in disableComponents)
        {
            mb.enabled = false;
        }
	}
	void Start ()
    {
	
	}
}
