/*
 * Serializable data for one tutorial checklist page: a title, its items, a display delay, an
 * object activated on display, and a continue flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialChecklistContainer
{
   public bool continuesToNextChecklist;
   public string title;
   public GameObject activatedOnDisplay;

   public float delayBeforeDisplaying = 0;

   public List<TutorialChecklistItem> tutorialChecklistItems;
}
