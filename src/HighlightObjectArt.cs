/*
 * Each frame casts a ray from the main camera through the mouse. If any hit is this object's own
 * collider, the object and its direct children move to layer 11; otherwise they return to the
 * layer saved in Awake.
 */
using UnityEngine;

public class HighlightObjectArt : MonoBehaviour {

    private int orgLayer;
    private bool mouseOver;

    private void Awake() {
        orgLayer = gameObject.layer;
    }

    // Update is called once per frame
    void Update () {
        CheckMouseOver();
	}

    private void CheckMouseOver() {
		bool isHover = false;
        RaycastHit[] _hits;
        Ray landingRay = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        _hits = Physics.RaycastAll(landingRay, 100f);

        Transform mTransform = gameObject.transform;

        for (int i = 0; i < _hits.Length; i++)
        {
            RaycastHit h = _hits[i];

            // Hits behind other colliders count too, since RaycastAll returns all of them.
            if (h.collider == mTransform.GetComponent<Collider>()) isHover = true;
        }

        // Highlight if mouse is over the object
        if (isHover) {
            ToggleLayer(11);
        } else {
            ToggleLayer(orgLayer);
        }

        mouseOver = isHover;
    }

    private void ToggleLayer(int layer) {
        gameObject.layer = layer;
        foreach (Transform t in transform) {
            t.gameObject.layer = layer;
        }
    }
}
