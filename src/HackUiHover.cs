/*
 * Shows the listed objects while the pointer is over this UI element and hides them on exit; an
 * EventSystem is needed for these callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HackUiHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public List<GameObject> objects;
	
	void Start ()
	{
	
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		ToggleObject(true);
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		ToggleObject(false);
	}
	
	void ToggleObject(bool state)
	{
		foreach (GameObject o in objects)
		{
			o.SetActive(state);
		}
	}
}
