/*
 * Armor item that adds nothing to BaseItem's shared equip handling.
 */
using UnityEngine;

public class ArmorItem : BaseItem {

	public override void Equipped() {
		base.Equipped();
	}
}
