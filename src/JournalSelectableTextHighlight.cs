using System;
using System.Collections.Generic;

/// <summary>
/// Words the player marked in the journal's text, at the journal level the text belongs to.
/// Highlights holds every mark of the mission, and the two callbacks tell listeners (the journal
/// notes) when one is added or removed. GameController resets all three when a mission starts.
/// </summary>
public class JournalSelectableTextHighlight
{
	public static List<JournalSelectableTextHighlight> Highlights = new List<JournalSelectableTextHighlight>();
	public static Action<JournalSelectableTextHighlight> OnAddedHighlight = (a) => {};
	public static Action<JournalSelectableTextHighlight> OnRemovedHighlight = (a) => {};

	public int level;
	public string words;
}
