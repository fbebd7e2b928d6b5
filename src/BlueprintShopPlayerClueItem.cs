/*
 * Represents one stored clue in the shop's player list. Setup keeps the data for click handling
 * and sets a background by clue type, the icon and a quantity badge.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class BlueprintShopPlayerClueItem : MonoBehaviour
{
	public Image iconImage;
	public Text quantityText;

	public JournalItemData journalItemData { get; private set; }

	public void Setup(JournalItemData journalItemData)
	{
		this.journalItemData = journalItemData;

		// First throws if GameSettings defines no background for this clue type.
		GetComponent<Image>().sprite = Singleton<GameSettings>.instance.JournalItemSlotBgSprites.First(x => x.clueType == journalItemData.clueStats.ClueType).sprite;
		iconImage.sprite = journalItemData.clueStats.IconSprite;
		// The badge is visible only for stacks above one, though its text is always set.
		quantityText.gameObject.SetActive(journalItemData.quantity > 1);
		quantityText.text = string.Format("x{0}", journalItemData.quantity);
	}

	public void ShowSelected(bool state)
	{
		// Expects a child named "Highlight".
		transform.FindChild("Highlight").gameObject.SetActive(state);
	}
}
