/*
 * Moves a UI element by translateOffset while the pointer is over it and puts it back on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiHighlightMove : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler{

	public Vector2 translateOffset;

	private RectTransform rectTransform;
	private Vector2 posOrg;

	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		posOrg = rectTransform.anchoredPosition;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Always starts from the position stored in Awake, so repeated enter events do not add up.
		Vector2 newPos = posOrg + translateOffset;
		rectTransform.anchoredPosition = newPos;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		rectTransform.anchoredPosition = posOrg;
	}
}
