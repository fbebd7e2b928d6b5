/*
 * A button slot that shows a clue's keyword and passes itself to onClick when pressed. Reset
 * clears IsSetup but leaves ClueStats and the text as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalClueSelector : MonoBehaviour
{
    public delegate void OnClickEvent(JournalClueSelector clueSelector);
    /// <summary>
    /// A no-op default lets Awake's listener invoke it safely.
    /// </summary>
    public OnClickEvent onClick = (clueSelector) => { };

    public ClueStats ClueStats { get; private set; }

    public bool IsSetup { get; private set; }

    public void Setup(ClueStats clueStats)
    {
        IsSetup = true;
        this.ClueStats = clueStats;
        transform.FindChild("Text").GetComponent<Text>().text = clueStats.Keyword;

    }

    public void Reset()
    {
        IsSetup = false;
    }

    

    private void Awake()
    {
        
        GetComponent<Button>().onClick.AddListener(() => onClick(this));
    }
}
