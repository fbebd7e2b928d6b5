/*
 * Fills the summary's total row with a title and value, and shows or hides its optional circle
 * image from the showCircle inspector flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class MissionSummarySectionStatTotalController : MonoBehaviour 
{
	public Text titleText;
	public Text valueText;
	public bool showCircle;
	public Image circleImage;

	public void Setup(string title, string value)
	{
		titleText.text = title;
		valueText.text = value;

		if (circleImage != null)
		{
			circleImage.gameObject.SetActive (showCircle);
		}
	}
}
