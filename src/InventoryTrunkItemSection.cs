/*
 * Marks an inventory trunk section with its section type, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTrunkItemSection : MonoBehaviour
{
	public InventoryTrunkItemSectionType sectionType;
}
