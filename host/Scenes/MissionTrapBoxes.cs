// The trap boxes' scene values (the electrical, gas and storage box screens the mission scene holds): the text of
// the notice a box shows when it can't be worked, the boss traps each box works with (the traps of the item data), and what its switches and shelves load into the trap (the utility
// items of the item data): a switch button each on the electrical box, one shelf switch each on the storage box,
// shelf by the item's kind; the stops of the electrical box's dial and of the gas box's two dials (a number and a utility item each,
// the number marked on the dial's face at the stop), and the electrical box's LED digits.
using System.Collections.Generic;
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

		// The dial rests on each 45-degree step but 4 (8 is 0 once round): a wattage each, the utility items in turn.
		var dial = electrical.electricalBoxDial.gameObject.AddComponent<ElectricalBoxDialController>();
		dial.electricalBoxDial = electrical.electricalBoxDial;
		dial.dialItemStats = new List<ElectricalBoxDialItemStats>();
		for (int i = 0; i <= 8; i++)
			if (i != 4)
				dial.dialItemStats.Add(new ElectricalBoxDialItemStats { index = i, displayText = (i % 8 * 50).ToString(), itemStats = utilities[i % 8 % utilities.Length] });
		foreach (var stop in dial.dialItemStats.Where(x => x.index < 8))
			Mark(dial.transform, stop.index * 45f, stop.displayText);
		var led = electrical.ledDisplay;
		for (int i = 0; i < 10; i++)
			led.numberSprites.Add(Kit.Asset<Sprite>(i.ToString()));
		for (int i = 0; i < 5; i++)
		{
			led.displayLedImages.Add(Kit.Add<Image>(led.transform, "led_" + i));
			led.displayLedImages[i].gameObject.SetActive(false);
		}

		var gas = Singleton<GasBoxController>.instance;
		gas.compatibleTrapStats = traps;
		// A gas dial's stops: one a quarter turn apart for each utility item, 10 PSI more each.
		foreach (var gasDial in new[] { gas.gasBoxDial1, gas.gasBoxDial2 })
		{
			var stops = gasDial.gameObject.AddComponent<GasBoxDialController>();
			stops.gasBoxDial = gasDial;
			stops.dialItemStats = utilities.Select((x, i) => new GasBoxDialItemStats { targetAngle = i * 90f, displayText = (i * 10 + 10).ToString(), itemStats = x,
				targetText = Mark(gasDial.transform, i * 90f, "") }).ToList();
		}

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

	// A number on a dial's face beside the stop at that angle, where the dial's top points turned that far.
	static Text Mark(Transform dial, float angle, string text)
	{
		var mark = Kit.Text(dial, "stop_" + angle, text);
		mark.transform.localPosition = Quaternion.Euler(0f, 0f, angle) * Vector3.up * 100f;
		return mark;
	}
}
