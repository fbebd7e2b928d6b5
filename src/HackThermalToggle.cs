/*
 * F2 switches between the flashlight group and the thermal group, enabling the camera's thermal
 * vision effect and hiding the torch object if it was found. Every frame, staticOverride and
 * useSpotLight pick which of the three thermal lights is active. Unless static, the light moves to
 * the ground point under the mouse and fades with horizontal distance from the player. Start saves
 * the lights' base intensities, which the fade scales.
 */
using UnityEngine;
using TOZ.ImageEffects;

public class HackThermalToggle : MonoBehaviour {
	
	public GameObject flashlightGrp;
	public GameObject thermallightGrp;
    public GameObject thermalLight;
    public GameObject thermalLightSpot;
    public GameObject thermalLightStatic;
    
    private float thermalLightIntensity;
    private float thermalLightSpotIntensity;
	private GameObject torch;

    public float rangeMin, rangeMax;
    public bool useSpotLight, staticOverride;

	private bool toggle;
	
	// Use this for initialization
	void Start () {
        thermalLightIntensity = thermalLight.GetComponent<Light>().intensity;
        thermalLightSpotIntensity = thermalLightSpot.GetComponent<Light>().intensity;
	}
	
	// Update is called once per frame
	void Update ()
	{
		thermalLightStatic.SetActive(staticOverride);
        thermalLight.SetActive(!useSpotLight && !staticOverride);
        thermalLightSpot.SetActive(useSpotLight && !staticOverride);
		
		// Searched by name each frame until found, then cached.
		if (torch == null)
            torch = GameObject.Find("TorchItem_Hand(Clone)");
		
        if (Input.GetKeyDown(KeyCode.F2))
        {
			toggle = !toggle;
			
			flashlightGrp.SetActive(!toggle);
			thermallightGrp.SetActive(toggle);

			Camera.main.GetComponent<TOZ_ThermalVisionV3>().enabled = toggle;

			if (torch != null)
			{
				torch.SetActive(!toggle);
			}
        }

        if (!staticOverride)
            LightFollowMouse();

    }

    public void LightFollowMouse()
    {

        RaycastHit[] _hits;
        Ray landingRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        _hits = Physics.RaycastAll(landingRay, 100f);

        Vector3 pos = Vector3.zero;

        // The last qualifying layer-8 hit in the array wins.
        for (int i = 0; i < _hits.Length; i++)
        {
            RaycastHit h = _hits[i];

            int layer = h.collider.gameObject.layer;

            if (layer == 8)
            {
                var y = h.collider.transform.position;

                if (y.y >= 0) // last chunk is sub-zero
                {
                    pos = h.point;
                }
            }
        }

        if (pos == Vector3.zero)
            return;

        // Keeps the light's own height and moves only x and z.
        Vector3 dyPos = pos;
        dyPos.y = thermalLight.transform.position.y;
        thermalLight.transform.position = dyPos;

        Vector3 playerPos = Singleton<PlayerController>.instance.transform.position;
        // Flattening to the player's height makes the distance horizontal.
        pos.y = playerPos.y;
        var featherDist = Vector3.Distance(playerPos, pos);

        // With rangeMin 2 and rangeMax 10, a distance of 6 gives .5 and half intensity; 2 or less
        // keeps full intensity, and 10 or more turns the light off.
        var lightIntensityVal = (featherDist - rangeMin) / (rangeMax - rangeMin);
        lightIntensityVal = Mathf.Clamp01(lightIntensityVal);
        thermalLight.GetComponent<Light>().intensity = thermalLightIntensity * (1 - lightIntensityVal);
        thermalLightSpot.GetComponent<Light>().intensity = thermalLightSpotIntensity * (1 - lightIntensityVal);

        thermalLightSpot.transform.LookAt(pos);
    }
}
