/*
 * Shows a string of decimal digits on a row of LED images. It hides every image, then lights one
 * image per digit, using the sprite at that digit's position in numberSprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ElectricalBoxLedDisplay : MonoBehaviour 
{
	public List<Sprite> numberSprites;
	public List<Image> displayLedImages;

	public void ClearDisplay()
	{
		this.displayLedImages.ForEach(x => x.gameObject.SetActive(false));
	}

	public void SetDisplay(int value)
	{
		this.SetDisplay(value.ToString());
	}

	public void SetDisplay(string value)
	{
		this.ClearDisplay();

		int digits = value.Length;
		// Sets the first slot by digit count: one or two digits start at slot 2, three or four at
		// slot 1, and five at slot 0. For example, "42" lights slots 2 and 3.
		int startIndex = 2;

		if(digits == 3 || digits == 4)
		{
			startIndex = 1;
		}
		else if(digits == 5)
		{
			startIndex = 0;
		}

		int index = 0;
		var valueDigits = new List<int>();
		foreach(var c in value)
		{
			// Each character must be a digit from 0 to 9. Any other character makes int.Parse
			// throw.
			valueDigits.Add(int.Parse(c.ToString()));
		}

		for(int i = startIndex; i < (startIndex + digits); ++i)
		{
			this.displayLedImages[i].gameObject.SetActive(true);
			this.displayLedImages[i].sprite = this.numberSprites[valueDigits[index++]];
		}
	}
}
