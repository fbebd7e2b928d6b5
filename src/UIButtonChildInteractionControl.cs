/*
 * Each frame, tints this object's Text and Image with one of two colors, depending on whether the
 * Button found on it or an ancestor is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonChildInteractionControl : MonoBehaviour
{
	public Color interactableColor;
	public Color disabledColor;

	Button parentButton;
	Text text;
	Image image;
	Color startColor;


	void Awake()
	{
		// The search checks this GameObject first, then its ancestors; Update needs a Button to be
		// found.
		this.parentButton = GetComponentInParent<Button>();
		this.text = GetComponent<Text>();
		this.image = GetComponent<Image>();
		if (this.text != null)
		{
			this.startColor = this.text.color;
		}
		if (this.image != null)
		{
			// When both a Text and an Image are present, the Image color overwrites the Text color
			// here.
			this.startColor = this.image.color;
		}
	}


	void Update()
	{
		if (this.text != null)
		{
			this.text.color = this.parentButton.interactable ? this.interactableColor : this.disabledColor;
		}
		if (this.image != null)
		{
			this.image.color = this.parentButton.interactable ? this.interactableColor : this.disabledColor;
		}
	}
}
