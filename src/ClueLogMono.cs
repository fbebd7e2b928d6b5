/*
 * Shows one clue's entry in a log: SetClue keeps the clue, sets the label to question marks and
 * hides the checkbox.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClueLogMono : MonoBehaviour
{
    [SerializeField] Text text;
    [SerializeField] Image checkbox;
    [SerializeField] Image tickbox;

    public ClueMono clue { get; private set; }

    public void SetClue(ClueMono clue)
    {
        this.clue = clue;

        text.text = string.Format("{0}", "????");

        checkbox.gameObject.SetActive(false);
    }

    void CompletedWholeClue()
    {
    }
}
