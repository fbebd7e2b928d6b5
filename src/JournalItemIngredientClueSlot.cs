/*
 * A slot type that adds nothing to JournalItemSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class JournalItemIngredientClueSlot : JournalItemSlot
{
	
}
