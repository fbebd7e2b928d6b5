/*
 * Shows one of the player's journal clues: its name, rarity in its rarity colour, level, computed
 * sell price, icon and description. The sell button raises OnSellButtonClicked with that clue.
 * counterfeitClueCanvasGroup is only exposed here; the shop controller drives its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueprintShopClueStatsWindow : MonoBehaviour
{
	public delegate void OnSellButtonClickedEvent(JournalItemData journalItemData);
	/// <summary>
	/// Starts as an empty delegate, so the button handler can invoke it without any subscriber.
	/// </summary>
	public OnSellButtonClickedEvent OnSellButtonClicked = delegate { };
	public Text nameText;
	public Text rarityText;
	public Text levelText;
	public Text sellPriceText;
	public Image iconImage;
	public Text descriptionText;
	public Button sellButton;

	public CanvasGroup counterfeitClueCanvasGroup;

	// Cache
	private JournalItemData journalItemData;

	public void Show(JournalItemData journalItemData)
	{
		this.journalItemData = journalItemData;

		gameObject.SetActive(true);

		nameText.text = journalItemData.clueStats.Name;
		rarityText.text = string.Format("{0}", journalItemData.clueRarity.ToString().ToUpper());
		rarityText.color = Singleton<GameSettings>.instance.GetClueRarityColor(journalItemData.clueRarity);
		levelText.text = string.Format("Level {0}", Singleton<GameSettings>.instance.GetClueLevelFromMissionType(journalItemData.missionTypeClueIsFrom));
		// Price = SellValue × rarity multiplier × mission-type multiplier, floored. For example, 7
		// × 1.5 × 1 = 10.5 shows $10.
		sellPriceText.text = string.Format("${0}", Mathf.FloorToInt(journalItemData.clueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(journalItemData.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(journalItemData.missionTypeClueIsFrom)));
		iconImage.sprite = journalItemData.clueStats.PickupSprite;
		iconImage.SetNativeSize();
		descriptionText.text = journalItemData.clueStats.Description;

		// Removing old listeners first leaves exactly one handler after each Show.
		sellButton.onClick.RemoveAllListeners();
		sellButton.onClick.AddListener(() =>
		{
			// The lambda captures the method parameter, not the cached field, so it sells the clue
			// that was passed to this Show call.
			OnSellButtonClicked(journalItemData);
		});
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
