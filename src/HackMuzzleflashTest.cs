using UnityEngine;

public class HackMuzzleflashTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The light is on only while the left mouse button is held.
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			this.GetComponent<Light>().enabled = true;
		}

		if (Input.GetKeyUp(KeyCode.Mouse0))
		{
			this.GetComponent<Light>().enabled = false;
		}
	}
}
