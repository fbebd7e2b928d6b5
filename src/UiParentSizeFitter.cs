/*
 * Sizes the parent RectTransform, or customParentRect if it is set, to this element's size times
 * its local scale plus padding. It recomputes on enable and whenever this element's rect
 * dimensions change, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UiParentSizeFitter : MonoBehaviour {
	public RectTransform customParentRect;
	public Vector2 padding;
	private RectTransform childRect;
	private RectTransform parentRect;

	void OnEnable() {
		childRect = GetComponent<RectTransform>();
		parentRect = transform.parent.GetComponent<RectTransform>();
		if (customParentRect != null) parentRect = customParentRect.GetComponent<RectTransform>();
		UpdateSize();
	}
	
	void OnRectTransformDimensionsChange() {
		UpdateSize();
	}

	void UpdateSize() {
		// The dimension callback can arrive while disabled or before OnEnable has set parentRect;
		// both cases return without resizing.
		if (!enabled) return;
		if (parentRect == null) return;
		Vector2 newSize = childRect.sizeDelta;
		newSize.x *= childRect.localScale.x;
		newSize.y *= childRect.localScale.y;
		// Size (100, 40) at scale (2, 1) with padding (10, 10) gives the parent (210, 50).
		parentRect.sizeDelta = newSize + padding;
	}
}
