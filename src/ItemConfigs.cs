/*
 * Item config asset. Init sets the static so from Resources, gathers every ItemStats asset under
 * Config/Items into allItemStats, and then checks ids. Every id must be non-empty and unique, or
 * Init throws UnityException and stops at the first bad asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Items/Item Config")]
public class ItemConfigs : ScriptableObject
{
    public static ItemConfigs so { get; private set; }
    public ItemStats magicalTalismanItem;
    public FakeItemStats toolboxFakeItem;
    public FakeItemStats blackmarketStoreUnlock1;
    public List<ItemStats> allItemStats { get; private set; }

    public void Init()
    {
        ItemConfigs.so = Resources.Load<ItemConfigs>("Config/Items/ItemConfig");
        allItemStats = Resources.LoadAll<ItemStats>("Config/Items").ToList();

        foreach (ItemStats itemStat in allItemStats)
        {
            // A null or empty id is rejected before the duplicate search, so blank ids never count
            // as duplicates of each other.
            if (itemStat.id == null || itemStat.id.Length == 0)
            {
                throw new UnityException("Found Skill Upgrade Stat SO with blank id: " + itemStat.name);
            }

            // The search covers the whole list, including the item itself. One match is therefore
            // expected and a second means a duplicate. The cost grows with the square of the item
            // count.
            int found = 0;

            foreach (ItemStats itemStatSearch in allItemStats)
            {
                if (itemStat.id == itemStatSearch.id)
                {
                    found++;
                    if (found > 1)
                    {
                        throw new UnityException("You have a duplicate Item Stat SO id: " + itemStat.name + " = " +
                                                 itemStatSearch.name);
                    }
                }
            }
        }
    }
}
