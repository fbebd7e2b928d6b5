/*
 * Builds one section of a mission summary. Ordinary stat rows are cloned from a template row into
 * that row's parent and tracked so ClearItems can destroy them. The total row is one existing
 * object that is only refilled and moved to the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class MissionSummarySectionController : MonoBehaviour 
{
	public MissionSummarySectionStatController itemPrefab;
	public MissionSummarySectionStatTotalController totalItem;

	private List<MissionSummarySectionStatController> itemStats = new List<MissionSummarySectionStatController>();

	public void ClearItems()
	{
		itemStats.ForEach(x => { Destroy(x.gameObject); });
		itemStats.Clear();
	}
	public void AddItem(string title, string value, bool isTotal = false, Color negativeColor = default(Color))
	{
		if (isTotal)
		{
			if (totalItem != null)
			{
				totalItem.Setup (title, value);
				// Instantiate with a parent appends the clone as last sibling, so a row added
				// after this call lands beneath the total.
				totalItem.transform.SetAsLastSibling ();
			}
		}
		else
		{
			MissionSummarySectionStatController newStat = Instantiate (itemPrefab, itemPrefab.transform.parent);
			newStat.gameObject.SetActive (true);

			newStat.Setup (title, value, negativeColor);
			itemStats.Add (newStat);
		}
	}
}
