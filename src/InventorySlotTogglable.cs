using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory slot that can be shown or hidden by a toggle button; showing one hides the other slots
/// in its group.
/// </summary>
public class InventorySlotTogglable : InventorySlot
{
	[SerializeField] private Button button_toggle;
	[SerializeField] private InventorySlotTogglable[] togglableObjects;

	public void Show()
	{
		gameObject.SetActive(true);
		button_toggle.image.color = Color.white;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		button_toggle.image.color = Color.grey;
	}

	public override void Initialize()
	{
		base.Initialize();

		button_toggle.AddEvent(OnToggleClicked);

		// Hack - this gameObject apparently is required to be active on at least one item slot for all of them to get initialized
		if (!button_toggle.gameObject.activeSelf) {
			button_toggle.gameObject.SetActive(true);
			Hide();
		}
	}

	/// <summary>
	/// togglableObjects should not list this slot, or it would be hidden straight after being
	/// shown.
	/// </summary>
	private void OnToggleClicked()
	{
		Show();
		foreach (var togglableObject in togglableObjects) {
			togglableObject.Hide();
		}
	}
}
