/*
 * A quick menu button that passes its own type to OnClicked when clicked and shows a helper label
 * only while hovered. Awake fills the label once and appends the current key binding for
 * Inventory, Journal and Skills, so later rebinds are not reflected. Jobs gets "World Map", while
 * None and Quit get an empty label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuickMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public QuickMenuButtonType buttonType;
	public Text helperText;

	private Button button;

	private void Awake()
	{
		button = this.GetComponent<Button> ();

		button.onClick.AddListener (() =>
		{
			this.OnClicked(buttonType);
		});

		string text = string.Empty;
		if (buttonType == QuickMenuButtonType.Jobs)
		{
			text = "World Map";
		}
		else if (buttonType == QuickMenuButtonType.Inventory)
		{
			text = string.Format("Inventory ({0})", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Inventory).ToPrettyString());
		}
		else if (buttonType == QuickMenuButtonType.Journal)
		{
			text = string.Format("Cryptonomicon ({0})", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Journal).ToPrettyString());
		}
		else if (buttonType == QuickMenuButtonType.Skills)
		{
			text = string.Format("Skills ({0})", Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Skills).ToPrettyString());
		}

		helperText.text = text;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		helperText.gameObject.SetActive (true);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		HideHelperText ();
	}

	public void HideHelperText()
	{
		helperText.gameObject.SetActive (false);
	}

	public delegate void OnClickedEvent(QuickMenuButtonType buttonType);
	/// <summary>
	/// Starts as an empty delegate, so invoking it with no subscribers does nothing. Listeners
	/// attach with +=.
	/// </summary>
	public OnClickedEvent OnClicked = delegate {};

	[Serializable]
	public enum QuickMenuButtonType
	{
		None,
		Jobs,
		Journal,
		Inventory,
		Skills,
		Quit
	}
}
