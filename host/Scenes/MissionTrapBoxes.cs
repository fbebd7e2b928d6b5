// The trap boxes' scene values (the electrical, gas and storage box screens the mission scene holds): the text of
// the notice a box shows when it can't be worked, the boss traps each box works with (the traps of the item data), and what its switches and shelves load into the trap (the utility
// items of the item data): a switch button each on the electrical box, one shelf switch each on the storage box,
// shelf by the item's kind.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class MissionTrapBoxes
{
	public static void Set()
	{
		var traps = Resources.LoadAll<TrapStats>("Config/Items/Traps").Where(x => x.itemType == ItemType.BossTrap).ToList();
		var utilities = Resources.LoadAll<UtilityItemStats>("Config/Items/Utilities");

		foreach (var notice in new[] { Singleton<ElectricalBoxController>.instance.cantOperateGo, Singleton<GasBoxController>.instance.cantOperateGo, Singleton<StorageBoxController>.instance.cantOperateGo })
			Kit.Text(notice.transform, "Text");

		var electrical = Singleton<ElectricalBoxController>.instance;
		electrical.compatibleTrapStats = traps;
		var switches = electrical.electricalBoxSwitches;
		for (int i = 0; i < utilities.Length; i++)
		{
			switches.switches.Add(Kit.Button(switches.transform, "switch_" + i));
			switches.switchItemStats.Add(utilities[i]);
		}

		Singleton<GasBoxController>.instance.compatibleTrapStats = traps;

		var storage = Singleton<StorageBoxController>.instance;
		storage.compatibleTrapStats = traps;
		foreach (var utility in utilities)
		{
			var shelf = (int)(object)utility.utilityItemType % 2 == 0 ? storage.storageShelf1Switches : storage.storageShelf2Switches;
			var go = Kit.Path(shelf.transform, "switch_" + utility.id);
			go.AddComponent<Image>();
			go.AddComponent<Button>();
			Kit.Text(go.transform, "MouseOver/Text");
			var shelfSwitch = go.AddComponent<StorageBoxSwitch>();
			shelfSwitch.itemStats = utility;
			Kit.Fill(shelfSwitch);
			shelf.switches.Add(shelfSwitch);
		}
	}
}
