/*
 * Keeps one note per highlight level in step with the static list of text highlights. Initialize
 * subscribes to the add and remove events and hides every note. Each event rebuilds the whole note
 * for the affected level from the full list, so adds and removes share one path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JournalNotesController : MonoBehaviour
{
    [SerializeField()]
    private GameObject[] notes;

    public void Initialize()
    {
        JournalSelectableTextHighlight.OnAddedHighlight += OnAddedHighlight;
        JournalSelectableTextHighlight.OnRemovedHighlight += OnRemovedHighlight;
        foreach (GameObject go in notes)
        {
            go.SetActive(false);
        }
    }

    void OnAddedHighlight(JournalSelectableTextHighlight highlight)
    {
        UpdateNote(highlight.level);
    }

    void OnRemovedHighlight(JournalSelectableTextHighlight highlight)
    {
        UpdateNote(highlight.level);
    }

    void UpdateNote(int level)
    {
        var text = string.Empty;
        // The note is rebuilt from every current highlight at this level, not patched.
        var highlights = JournalSelectableTextHighlight.Highlights.Where(X => X.level == level).ToList();
        for (var i = 0; i < highlights.Count; i++)
        {
            text += "• ";
            // Each entry is cut to JournalMarkerMaxCharsPerLine and upper-cased. With a limit of
            // 10, "old house" and "the basement door" give "• OLD HOUSE\n• THE BASEME".
            text += highlights[i].words.Substring(0, Mathf.Min(highlights[i].words.Length, Singleton<GameSettings>.instance.JournalMarkerMaxCharsPerLine)).ToUpper();
            if (i < highlights.Count - 1)
            {
                text += "\n";
            }
        }
        // Levels start at 1, so level 1 maps to notes[0]; a level above notes.Length would be out
        // of range.
        notes[level - 1].transform.FindChild("Text").GetComponent<Text>().text = text;
        notes[level - 1].gameObject.SetActive(highlights.Count > 0);
    }
}
