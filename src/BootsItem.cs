/*
 * Boots item that uses BaseItem's behaviour unchanged and adds no members.
 */
using UnityEngine;

public class BootsItem : BaseItem {
	
}
