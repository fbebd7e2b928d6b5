/*
 * Fills a journal clue entry with the clue's sketch sprite and keyword, sizing the icon by clue
 * family.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalClueInformation : MonoBehaviour {
    public void Setup(ClueStats clueStats)
    {
        // Ectoplasm sketches get a larger icon scale (0.8) than every other family (0.58145).
        if (clueStats.FamilyType == ClueFamilyType.Ectoplasm)
        {
            transform.FindChild("Icon").transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        else
        {
			transform.FindChild("Icon").transform.localScale = new Vector3(0.58145f, 0.58145f, 1f);
        }

        transform.FindChild("Icon").GetComponent<Image>().sprite = clueStats.SketchSprite;

        transform.FindChild("TextPanel/Text").GetComponent<Text>().SetText(string.Format("{0}", clueStats.Keyword));
    }
}
