using UnityEngine;

public class HackDeactivateOnStartup : MonoBehaviour
{
	public GameObject obj;
	public float delay;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Once the delay runs out the object is deactivated; obj falls back to this object itself.
		delay -= Time.deltaTime;
		
		if (delay > 0)
		return;
		
		if (obj == null)
			obj = this.gameObject;
		
		obj.SetActive(false);
	}
}
