/*
 * Holds the player's current key for each action, built from a fixed default table with per-action
 * overrides. At construction each default action is resolved in priority order: a caller-supplied
 * custom list, then the custom bindings saved in LocalSettings, then the default key. After that,
 * callers read and change keys by action type, compare two sets with HasChangesTo, and check
 * candidate keys and actions against the forbidden and unchangeable lists. The copy constructor
 * gives an independent set, so edits to a copy leave the original as it was.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerKeyBindings {

	/// <summary>
	/// Only actions listed here get an entry, so looking up or changing any other KeyBindingType
	/// throws KeyNotFoundException. An action listed twice here would make Add throw in
	/// LoadKeyBindings.
	/// </summary>
	private readonly PlayerKeyBinding[] defaultKeyBindings = {
		new PlayerKeyBinding(KeyBindingType.Forward, KeyCode.W),
		new PlayerKeyBinding(KeyBindingType.Backward, KeyCode.S),
		new PlayerKeyBinding(KeyBindingType.Left, KeyCode.A),
		new PlayerKeyBinding(KeyBindingType.Right, KeyCode.D),
        new PlayerKeyBinding(KeyBindingType.Dodge, KeyCode.Space),
		new PlayerKeyBinding(KeyBindingType.Sprint, KeyCode.LeftShift),
        new PlayerKeyBinding(KeyBindingType.Reload, KeyCode.R),
        new PlayerKeyBinding(KeyBindingType.Torch, KeyCode.F),
        new PlayerKeyBinding(KeyBindingType.MainFire, KeyCode.Mouse0),
        new PlayerKeyBinding(KeyBindingType.SecondaryFire, KeyCode.Mouse1),
        new PlayerKeyBinding(KeyBindingType.ThirdFire, KeyCode.Mouse2),
		new PlayerKeyBinding(KeyBindingType.Gun, KeyCode.Alpha1),
		new PlayerKeyBinding(KeyBindingType.Sidearm, KeyCode.Alpha2),
		new PlayerKeyBinding(KeyBindingType.Emf, KeyCode.Alpha3),
		new PlayerKeyBinding(KeyBindingType.ParabolicMic, KeyCode.Alpha4),
		new PlayerKeyBinding(KeyBindingType.ThermalScanner, KeyCode.Alpha5),
		new PlayerKeyBinding(KeyBindingType.BossTrap, KeyCode.Alpha6),
        new PlayerKeyBinding(KeyBindingType.ExtraGear1, KeyCode.Alpha7),
        new PlayerKeyBinding(KeyBindingType.ExtraGear2, KeyCode.Alpha8),
        new PlayerKeyBinding(KeyBindingType.Coutermeasure, KeyCode.Alpha9),
		new PlayerKeyBinding(KeyBindingType.Medkit, KeyCode.M),
        new PlayerKeyBinding(KeyBindingType.Journal, KeyCode.J),
        new PlayerKeyBinding(KeyBindingType.Inventory, KeyCode.I),
        new PlayerKeyBinding(KeyBindingType.Escape, KeyCode.Escape),
        new PlayerKeyBinding(KeyBindingType.RemoteTrapDetonator, KeyCode.G),
        new PlayerKeyBinding(KeyBindingType.ToggleHeadgearItem, KeyCode.N),
        new PlayerKeyBinding(KeyBindingType.ThrowExtraGearItem, KeyCode.Q),
        new PlayerKeyBinding(KeyBindingType.Skills, KeyCode.U),
        new PlayerKeyBinding(KeyBindingType.Stimpack, KeyCode.V),
        new PlayerKeyBinding(KeyBindingType.UnequipAllItems, KeyCode.Tab)
    };

	/// <summary>
	/// GetForbiddenKeyCodes hands out this list itself, so a caller that adds to it changes what
	/// IsForbiddenKeyCode reports for this instance.
	/// </summary>
	private readonly List<KeyCode> forbiddenKeyCodes = new List<KeyCode>(){
        KeyCode.Escape
	};

	private readonly List<KeyBindingType> unchangableKeyBindings = new List<KeyBindingType>(){
        KeyBindingType.Escape
    };

	private Dictionary<KeyBindingType, PlayerKeyBinding> keyBindings = new Dictionary<KeyBindingType, PlayerKeyBinding>();

	public PlayerKeyBindings(){
		// Needs a LocalSettings singleton in the scene, because its getter throws UnityException
		// when none is found.
		LoadKeyBindings();
	}

	public PlayerKeyBindings(List<CustomKeyBindingData> customKeys){
		// A null list behaves like the parameterless constructor.
		LoadKeyBindings(customKeys);
	}

	/// <summary>
	/// The copy gets its own dictionary and its own PlayerKeyBinding objects, with the same key
	/// codes as the source.
	/// </summary>
	public PlayerKeyBindings(PlayerKeyBindings playerKeyBindings){
		// Reads the source's private dictionary directly and does not consult LocalSettings, so
		// the copy keeps any unsaved changes made to the source.
		keyBindings = playerKeyBindings.keyBindings.ToDictionary(x => x.Key, x => new PlayerKeyBinding(x.Value.bindingType, x.Value.keyCode));
	}

	public List<PlayerKeyBinding> GetAllKeyBindings(){
		// The list is new, but its elements are the stored binding objects, so setting keyCode on
		// one changes this set.
		return keyBindings.Values.ToList();
	}

	public bool IsUnchangableKeyBinding(KeyBindingType keyBindingType){
		return unchangableKeyBindings.Exists(x => x == keyBindingType);
	}

	public bool IsForbiddenKeyCode(KeyCode keyCode){
		return forbiddenKeyCodes.Exists(x => x == keyCode);
	}

	public List<KeyCode> GetForbiddenKeyCodes(){
		return forbiddenKeyCodes;
	}

	/// <summary>
	/// Compares bindings by key code. Actions present in only one of the
	/// two sets are ignored.
	/// </summary>
	public bool HasChangesTo(PlayerKeyBindings playerKeyBindings){
		// Example: this set has Reload on R and the other has Reload on T, so the inner loop finds
		// the matching action and returns true at once. When every shared action has equal keys,
		// it returns false.
		foreach(var keyBinding in this.keyBindings){
			foreach(var playerKeyBinding in playerKeyBindings.keyBindings){
				if(keyBinding.Key == playerKeyBinding.Key){
					if(keyBinding.Value.keyCode != playerKeyBinding.Value.keyCode){
						return true;
					}
				}
			}
		}
		return false;
	}

	public KeyCode GetKeycodeFromBinding(KeyBindingType keyBindingType){
		return keyBindings[keyBindingType].keyCode;
	}

	public void ChangeKeyBinding(KeyBindingType keyBindingType, KeyCode newKeyCode){
		// Changes the stored object in place without checking the forbidden or unchangeable lists;
		// callers use IsForbiddenKeyCode and IsUnchangableKeyBinding for that. Nothing is saved to
		// LocalSettings here.
		keyBindings[keyBindingType].keyCode = newKeyCode;
	}

	private void LoadKeyBindings(List<CustomKeyBindingData> customKeys = null){
		foreach(PlayerKeyBinding binding in defaultKeyBindings){
			// Example: if customKeys maps Reload to T and LocalSettings maps Reload to Y, Reload
			// gets T, and an action found in neither list keeps its default. When a list holds the
			// same action twice, First takes the earlier entry.
			if(customKeys != null && customKeys.Exists(x => x.keyBindingType == binding.bindingType)){
				keyBindings.Add(binding.bindingType, new PlayerKeyBinding(binding.bindingType, customKeys.First(x => x.keyBindingType == binding.bindingType).customKeyCode));
				continue;
			}else if(Singleton<LocalSettings>.instance.localSettingsData.customKeyBindings.Exists(x => x.keyBindingType == binding.bindingType)){
				keyBindings.Add(binding.bindingType, new PlayerKeyBinding(binding.bindingType, Singleton<LocalSettings>.instance.localSettingsData.customKeyBindings.First(x => x.keyBindingType == binding.bindingType).customKeyCode));
				continue;
			}

			// Each default gets a new binding object, so later changes never alter the default
			// table.
			keyBindings.Add(binding.bindingType, new PlayerKeyBinding(binding.bindingType, binding.keyCode));
			
		}
	}
}
