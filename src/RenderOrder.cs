/*
 * Applies a fixed sorting order to this object's Renderer whenever the object is enabled.
 */
using UnityEngine;

public class RenderOrder : MonoBehaviour {

	public int order;

	private void OnEnable() {
    var renderer = GetComponent<Renderer>();
    renderer.sortingOrder = order;
	}
}
