using UnityEngine;

public class HackShadowOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The renderer still casts shadows but is not drawn.
		GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
	}
}
