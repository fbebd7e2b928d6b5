using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One boss weakness on the journal's weakness pages: icon, title and description. In a mission
/// the description is a JournalSelectableText; in the overworld journal it is plain text.
/// </summary>
public class JournalWeaknessDisplay : MonoBehaviour
{
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;

	public void Setup(BossEnemyStats enemyStats, BossWeaknessStats weaknessStats, int level, bool isOverworldJournal)
	{
		if (icon != null)
		{
			icon.sprite = weaknessStats.Icon;
		}

		title.text = weaknessStats.Title;

		JournalSelectableText selectableText = description.GetComponent<JournalSelectableText>();
		if (!isOverworldJournal && selectableText != null)
		{
			selectableText.Setup(enemyStats, weaknessStats.Description, level);
		}
		else
		{
			description.text = weaknessStats.Description;
		}
	}
}
