/*
 * On equip, instantiates the item's hand model prefab when one is set, then runs the base equip
 * logic.
 */
using UnityEngine;

public class HeadgearItem : BaseItem {
	public override void Equipped()
	{
		if (inventoryItem.itemStats.handModelPrefab)
		{
			go = Object.Instantiate(inventoryItem.itemStats.handModelPrefab);
		}

		base.Equipped();
	}
}
