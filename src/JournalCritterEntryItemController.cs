/*
 * Displays a single creature entry. Setup copies the name, species, abilities, preface,
 * description and image from a JournalCritterStats into the assigned UI fields, so every field
 * must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalCritterEntryItemController : MonoBehaviour
{
    public Text nameText;
    public Text speciesText;
    public Text abilitiesText;
    public Text prefaceText;
    public Text bodyText;
    public Image enemyImage;

    public void Setup(JournalCritterStats journalCritterStats)
    {
        nameText.text = journalCritterStats.name;
        speciesText.text = journalCritterStats.species;
        abilitiesText.text = journalCritterStats.abilities;
        prefaceText.text = journalCritterStats.preface;
        bodyText.text = journalCritterStats.description;

        this.enemyImage.sprite = journalCritterStats.image;

    }

    
}
