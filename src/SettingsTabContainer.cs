using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Serializable so tab entries can be set up in the Inspector.
/// </summary>
[Serializable]
public class SettingsTabContainer 
{
	public Button tabButton;
	public GameObject tabButtonSelectedGo;
	public SettingsTabTypes tabType;
	public GameObject tabGo;

	/// <summary>
	/// Requires an Image on tabButton; both the selected-state marker and tab content are shown.
	/// </summary>
	public void Select(Sprite tabSelectedStateSprite)
	{
		tabButton.GetComponent<Image> ().sprite = tabSelectedStateSprite;
		tabButtonSelectedGo.SetActive (true);

		// show the game object for this settings menu
		tabGo.SetActive (true);
	}

	public void Deselect(Sprite tabNormalStateSprite)
	{
		tabButton.GetComponent<Image> ().sprite = tabNormalStateSprite;
		tabButtonSelectedGo.SetActive (false);

		// hide the game object for this settings menu
		tabGo.SetActive (false);
	}
}
