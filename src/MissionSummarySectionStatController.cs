/*
 * Fills one title/value row. Any non-default color tints both texts and bolds the value, while the
 * default Color leaves the existing styling untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class MissionSummarySectionStatController : MonoBehaviour 
{
	public Text titleText;
	public Text valueText;

	public void Setup(string title, string value, Color negativeColor = default(Color))
	{
		titleText.text = title;
		valueText.text = value;

		if (!negativeColor.Equals(default(Color)))
		{
			titleText.color = negativeColor;
			valueText.color = negativeColor;
			valueText.fontStyle = FontStyle.Bold;
		}
	}
}
