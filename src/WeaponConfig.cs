/*
 * Loads every ItemStats asset under Config/Items at construction, refills each medkit's juiceLeft,
 * and keeps the items in allStats for lookups by bullet or trap type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponConfig
{
    public List<ItemStats> allStats { get; private set; }

    public WeaponConfig()
    {
        //load the item stats
        allStats = new List<ItemStats>();

        var arr = Resources.LoadAll<ItemStats>("Config/Items");
        foreach (var i in arr)
        {
            // Exact type comparison, so only objects whose runtime type is MedkitStats itself are
            // refilled.
            if (i.GetType() == typeof (MedkitStats))
            {
                MedkitStats m = (MedkitStats)i;
                // Stimpacks are refilled to their number of uses, other medkits to their total
                // percentage.
                if (m.medkitType == MedkitType.Stimpack)
                {
                    m.juiceLeft = m.stimpackNumberUses;
                }
                else
                {
                    m.juiceLeft = m.totalPercentage;
                }
            }

            allStats.Add(i);
        }
    }

    public List<ItemStats> GetBulletStats(BulletType bulletType)
    {
        // Returns a new list, which is empty when nothing matches.
        return allStats.Where(stat => stat.IsBulletItemType() && ((BulletStats) stat).bulletType == bulletType).ToList();
    }

    public ItemStats GetTrapStats(TrapType trapType)
    {
        return allStats.FirstOrDefault(stat => stat is TrapStats && ((TrapStats) stat).trapType == trapType);
    }
}
