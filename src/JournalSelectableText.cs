using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A journal text the player can mark words in. Setup fills the Text on this object and records
/// which boss and journal level the text belongs to.
/// </summary>
[RequireComponent(typeof(Text))]
public class JournalSelectableText : MonoBehaviour
{
	private BossEnemyStats enemyStats;
	private int level;

	public void Setup(BossEnemyStats enemyStats, string text, int level)
	{
		this.enemyStats = enemyStats;
		this.level = level;
		GetComponent<Text>().text = text;
	}
}
