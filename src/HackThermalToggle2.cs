/*
 * F2 toggles between the flashlight group and the thermal light group with its UI overlay,
 * enabling the main camera's CameraBlendShape while thermal is on; the first press turns thermal
 * on.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;


public class HackThermalToggle2 : MonoBehaviour {
	
	public GameObject flashlightGrp;
	public GameObject thermalLightGrp;
	public GameObject uiOverlay;

	private bool toggle;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.F2))
		{
			toggle = !toggle;
			
			flashlightGrp.SetActive(!toggle);
			thermalLightGrp.SetActive(toggle);
            uiOverlay.SetActive(toggle);
			
			Camera.main.GetComponent<CameraBlendShape>().enabled = toggle;
		}
	}
}
