/*
 * Pairs one action type with the key currently bound to it; the key can change.
 */
using UnityEngine;

public class PlayerKeyBinding {


	public KeyBindingType bindingType;
	public KeyCode keyCode;
	public PlayerKeyBinding(KeyBindingType bindingType, KeyCode keyCode){
		this.bindingType = bindingType;
		this.keyCode = keyCode;
	}
}
