using UnityEngine;

/// <summary>
/// Sizes this RectTransform to another element plus padding, e.g. a background behind a text
/// whose length changes. Execute runs once, after the element has its final size.
/// </summary>
public class UIRectTransformSizerBasedOnElement : MonoBehaviour
{
	public RectTransform element;
	public Vector2 padding;
	public bool matchWidth = true;
	public bool matchHeight = true;

	public void Execute()
	{
		if (element == null)
		{
			return;
		}
		RectTransform rectTransform = GetComponent<RectTransform>();
		Vector2 size = rectTransform.sizeDelta;
		if (matchWidth)
		{
			size.x = element.sizeDelta.x + padding.x;
		}
		if (matchHeight)
		{
			size.y = element.sizeDelta.y + padding.y;
		}
		rectTransform.sizeDelta = size;
	}
}
