using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ShopData
{
    //storing seen items by something unique to the item itself should make the shop save more robust to versioning, maybe? no idea if this ends up working
    public List<StoreItemDataSeenContainer> storeItemsSeenContainers; //if this is null when saving we can ascertain that this a pre version save

    public ShopData()
    {
        // Starts empty so a fresh game has seen nothing and the list is never null during use.
        this.storeItemsSeenContainers = new List<StoreItemDataSeenContainer>();
    }

    public void SaveAllScriptableObjectIds()
    {
        // Must run before writing to file, since only the id survives serialization; every
        // container needs a non-null itemStats here.
        this.storeItemsSeenContainers.ForEach(x => x.SetItemStatsId(x.itemStats.id));
    }

    public void LoadAllScriptableObjectIds()
    {
        // Rebuilds the item reference from the stored id; an id with no matching item leaves
        // itemStats null.
        this.storeItemsSeenContainers.ForEach(container => container.itemStats = ItemConfigs.so.allItemStats.FirstOrNull(x => x.id == container.itemStatsId));
        // Drops entries whose item no longer exists so HasSeenItem never calls IsEqualTo on a null
        // itemStats.
        this.storeItemsSeenContainers.RemoveAll(container => container.itemStats == null); // this means the id wasn't found
    }

    /// <summary>
    /// Adds a new entry on every call without checking for an existing one, so seeing the same item
    /// twice stores it twice.
    /// </summary>
    public void DidSeeItem(ItemStats itemStats)
    {
        var container = new StoreItemDataSeenContainer();
        container.itemStats = itemStats;
        container.hasSeen = true;
        this.storeItemsSeenContainers.Add(container);
    }

    public bool HasSeenItem(ItemStats itemStats)
    {
        // Relies on LoadAllScriptableObjectIds having removed null itemStats entries first.
        return storeItemsSeenContainers.Exists(x => x.itemStats.IsEqualTo(itemStats));
    }
}
