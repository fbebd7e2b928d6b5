// The hint prompts TutorialPromptController held in scene "Start": one TutorialDisplayer per TutorialConditionType, each
// a window under the controller's canvas with its message (the player's key bindings put in where it says {0}) and
// an Okay button. Each shows at most once; the jammed door's hides when the door is unjammed.
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Build only appends to c.tutorials and never clears it, so calling it twice on one controller
/// lists every prompt twice.
/// </summary>
public static class TutorialPrompts
{
	/// <summary>
	/// Each message has one numbered placeholder per entry in its keys array, in the same order:
	/// three for the gadget prompt and none for the jammed door. The order of this array also fixes
	/// each prompt's displayOrder.
	/// </summary>
	static readonly (TutorialConditionType type, string message, KeyBindingType[] keys)[] Prompts =
	{
		(TutorialConditionType.EnemyMeleeAttackHappened, "An enemy is about to strike. Dodge with [{0}]!", new[] { KeyBindingType.Dodge }),
		(TutorialConditionType.HasLostHealthAndHasStimpack, "You are hurt. Use a stimpack with [{0}].", new[] { KeyBindingType.Stimpack }),
		(TutorialConditionType.HasLostHealthAndHasMedkit, "You are hurt. Use a medkit with [{0}].", new[] { KeyBindingType.Medkit }),
		(TutorialConditionType.ReloadGun, "Out of ammo. Reload with [{0}].", new[] { KeyBindingType.Reload }),
		(TutorialConditionType.ActivateTraps, "Trap placed. Set it off with [{0}].", new[] { KeyBindingType.RemoteTrapDetonator }),
		(TutorialConditionType.PlaceGhastTrap, "A ghast is near. Equip a trap with [{0}] and place it.", new[] { KeyBindingType.BossTrap }),
		(TutorialConditionType.ThrowingThrowable, "Throw your gear with [{0}].", new[] { KeyBindingType.ThrowExtraGearItem }),
		(TutorialConditionType.ToggleNightvision, "Turn your night vision on and off with [{0}].", new[] { KeyBindingType.ToggleHeadgearItem }),
		(TutorialConditionType.ToggleGadgets, "Switch gadgets: EMF [{0}], parabolic mic [{1}], thermal scanner [{2}].",
			new[] { KeyBindingType.Emf, KeyBindingType.ParabolicMic, KeyBindingType.ThermalScanner }),
		(TutorialConditionType.FireGunAttachment, "Fire your gun's attachment with [{0}].", new[] { KeyBindingType.SecondaryFire }),
		(TutorialConditionType.UpgradeSkill, "Level up! Spend your skill point in the skills menu [{0}].", new[] { KeyBindingType.Skills }),
		(TutorialConditionType.ShootJammedDoor, "This door is jammed. Shoot it or kick it open.", new KeyBindingType[0]),
	};

	/// <summary>
	/// c.canvasGo and c.tutorials are used without null checks, so both must be set before this
	/// runs. For each entry, the window comes from Kit.Path with the condition's name. Its Message
	/// text and OkayButton are fetched under it, and the finished displayer is appended.
	/// </summary>
	public static void Build(TutorialPromptController c)
	{
		// This is pre-incremented below, so orders run from 1 to 12 in table order: the dodge
		// prompt gets 1 and the jammed-door prompt gets 12.
		int order = 0;
		foreach (var (type, message, keys) in Prompts)
		{
			// The path is the enum member's name, such as "ReloadGun", so each window must be
			// named exactly after its condition.
			var window = Kit.Path(c.canvasGo.transform, type.ToString());
			// Every window starts inactive, whatever state Kit.Path hands it back in.
			window.SetActive(false);
			// Only ShootJammedDoor gets a hide condition; all other prompts use None. The keys
			// array is copied into a new list, so the displayer never shares the table's arrays.
			c.tutorials.Add(new TutorialDisplayer
			{
				displayOrder = ++order,
				showCount = 1,
				tutorialCondition = new TutorialCondition { conditionType = type,
					hideConditionType = type == TutorialConditionType.ShootJammedDoor ? TutorialHideConditionType.UnlockJammedDoor : TutorialHideConditionType.None },
				objectToEnable = window,
				message = message,
				messageText = Kit.Text(window.transform, "Message"),
				okayButton = Kit.Button(window.transform, "OkayButton", "Okay"),
				keyBindingsToHide = new List<KeyBindingType>(keys),
			});
		}
	}
}
