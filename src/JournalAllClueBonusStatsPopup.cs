/*
 * Builds and shows a popup listing the combined bonus stats of every clue in the journal tree.
 * Show destroys the rows from the previous showing, copies the tree's stats, merges entries that
 * share a stat type and minion type by summing their values, then clones one row per merged stat
 * from a template object. Hide only toggles the popup root, so the rows stay until the next Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class JournalAllClueBonusStatsPopup : MonoBehaviour
{
    /// <summary>
    /// Rows spawned by the last Show, kept so the next Show can destroy them instead of stacking
    /// duplicates.
    /// </summary>
    List<GameObject> currentBonusStatsGos = new List<GameObject>();
    public GameObject popupGo;

    public GameObject bonusStatPrefab;

    public void Show()
    {
        currentBonusStatsGos.ForEach(x => Destroy(x));
        currentBonusStatsGos.Clear();

        List<BonusStat> allBonusStats = new List<BonusStat>();

        foreach (BonusStat bonusStat in Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.GetAllClueBonusStats())
        {
            // Stats are copied field by field so the summing below changes the copies, not the
            // tree's own objects.
            BonusStat newBonusStat = new BonusStat();
            newBonusStat.bonusStatType = bonusStat.bonusStatType;
            newBonusStat.affectAllGunTypes = bonusStat.affectAllGunTypes;
            newBonusStat.gunType = bonusStat.gunType;
            newBonusStat.minionType = bonusStat.minionType;
            newBonusStat.value = bonusStat.value;
            allBonusStats.Add(newBonusStat);
        }

        // The merge key is bonusStatType plus minionType; gunType and affectAllGunTypes are not
        // compared, so the surviving entry keeps its own values for those. Example: three matching
        // stats valued 1, 2 and 3 end as one entry valued 6.
        for (int i = allBonusStats.Count - 1; i >= 0; i--)
        {
            for (int j = allBonusStats.Count - 1; j >= 0; j--)
            {
                // RemoveAt(j) shrinks the list, so i or j can fall past the end mid-loop; those
                // pairs are skipped and merged on a later i.
                if (i == j || i >= allBonusStats.Count || j >= allBonusStats.Count)
                {
                    continue;
                }

                if (allBonusStats[i].bonusStatType == allBonusStats[j].bonusStatType && allBonusStats[i].minionType == allBonusStats[j].minionType)
                {
                    allBonusStats[i].value += allBonusStats[j].value;
                    allBonusStats.RemoveAt(j);
                }
            }
        }

        foreach (BonusStat bonusStat in allBonusStats)
        {
            // Clones are parented beside the template prefab and activated explicitly.
            GameObject go = GameObject.Instantiate(bonusStatPrefab, bonusStatPrefab.transform.parent);
            go.SetActive(true);
            go.GetComponent<Text>().text = bonusStat.GetPrettyBuffStringForClueBonuses();
			currentBonusStatsGos.Add(go);
        }

        popupGo.SetActive(true);
    }

    public void Hide()
    {
        popupGo.SetActive(false);

    }

    /// <summary>
    /// Starts hidden, so the popup appears only once Show is called.
    /// </summary>
    void Awake()
    {
        this.Hide();
    }
}
