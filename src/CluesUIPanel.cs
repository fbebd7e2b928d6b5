/*
 * Shows a popup when a clue is picked up: it fills in the name and type, builds a layered icon
 * chosen by the detecting tool and the clue's family, records the pickup in the player's inventory
 * and the journal, and lights one rarity marker. Start caches the popup object from the UI
 * controller, so ShowClueFound works only after Start has run. Each showing first hides every
 * child of the popup's "composite" node and then enables just one background and one icon. Keys
 * add a locked-door key to the inventory, and Evidence counts as a fragment.
 */
using UnityEngine;
using UnityEngine.UI;

public class CluesUIPanel : UIPanel {

    /// <summary>
    /// Scene objects for the four rarity markers; ShowClueRarityGo turns them all off and then at
    /// most one back on.
    /// </summary>
    public GameObject rarityUselessGo, rarityCommonGo, rarityValuableGo, rarityRareGo;
    GameObject cluePopupGo;

    void Start(){
        // Looked up once here; cluePopupGo stays null until Start runs, so a clue shown earlier
        // would fail on the first FindChild.
        cluePopupGo = Singleton<UIController>.instance.GetElement<UIElement>(CluesElementEnum.GameObject.CluePopup).gameObject;
    }

    public void ShowClueFound(ClueMono clue) {
        // Public entry point; it only forwards to the popup routine.
        ShowCluePopup(clue);
    }

    void ShowCluePopup(ClueMono clue) {
        // reset and show proper composite
         foreach (Transform child in cluePopupGo.transform.FindChild("composite")){
            child.gameObject.SetActive(false);
        }

        // show popup
        cluePopupGo.SetActive(true);

        // clue name / clue type name
        cluePopupGo.transform.FindChild("name").GetComponent<Text>().SetText(clue.ClueStats.ClueType == ClueType.Clue ? clue.ClueStats.FamilyType.ToString() : clue.ClueStats.Name);
        // The type line always shows the ClueType as text, while the name line above shows the
        // family type instead of the name when the type is Clue.
        cluePopupGo.transform.FindChild("type").GetComponent<Text>().SetText(clue.ClueStats.ClueType.ToString());
        // icon
        if(clue.InvestigationClueType == InvestigationClueType.Emf || clue.InvestigationClueType == InvestigationClueType.ParabolicMic) {
            // bg
            cluePopupGo.transform.FindChild("composite/bg (torch)").gameObject.SetActive(true);
            // icon
            if(clue.ClueStats.FamilyType == ClueFamilyType.Symbol) {
                // Symbol and blood icons take the clue's RandomRotation on the z axis; item icons
                // keep whatever rotation they already have.
                cluePopupGo.transform.FindChild("composite/icon_symbol (torch)").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                cluePopupGo.transform.FindChild("composite/icon_symbol (torch)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_symbol (torch)").GetComponent<Image>().gameObject.SetActive(true);
            }
            else if(clue.ClueStats.FamilyType == ClueFamilyType.Blood){
                cluePopupGo.transform.FindChild("composite/icon_blood (torch)").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                cluePopupGo.transform.FindChild("composite/icon_blood (torch)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_blood (torch)").GetComponent<Image>().gameObject.SetActive(true);
            }
            else{
                // Any family other than Symbol or Blood falls through to the item icon, which is
                // not rotated.
                cluePopupGo.transform.FindChild("composite/icon_item (torch)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_item (torch)").GetComponent<Image>().gameObject.SetActive(true);
            }
        }
        else if(clue.InvestigationClueType == InvestigationClueType.UV) {
            // bg
            cluePopupGo.transform.FindChild("composite/bg (uv)").gameObject.SetActive(true);
            // icon
            if(clue.ClueStats.FamilyType == ClueFamilyType.Symbol || clue.ClueStats.FamilyType == ClueFamilyType.Blood) {
                // Under UV, and under thermal below, symbol and blood share one icon object; the
                // torch view for Emf and ParabolicMic has a separate object for each.
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (uv)").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (uv)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (uv)").GetComponent<Image>().gameObject.SetActive(true);
            }
            else{
                cluePopupGo.transform.FindChild("composite/icon_item (uv)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_item (uv)").GetComponent<Image>().gameObject.SetActive(true);
            }
        }
        else if(clue.InvestigationClueType == InvestigationClueType.ThermalScanner) {
            // bg
            cluePopupGo.transform.FindChild("composite/bg (thermal)").gameObject.SetActive(true);
            // icon
            if(clue.ClueStats.FamilyType == ClueFamilyType.Symbol || clue.ClueStats.FamilyType == ClueFamilyType.Blood) {
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (thermal)").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (thermal)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_symbol+blood (thermal)").GetComponent<Image>().gameObject.SetActive(true);
            }
            else{
                // If the clue's tool is none of Emf, ParabolicMic, UV or ThermalScanner, the
                // composite stays fully hidden and only the name and type text show.
                cluePopupGo.transform.FindChild("composite/icon_item (thermal)").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                cluePopupGo.transform.FindChild("composite/icon_item (thermal)").GetComponent<Image>().gameObject.SetActive(true);
            }
        }

        // evidence
        if(clue.ClueStats.ClueType == ClueType.Evidence) {
            // increase quantity
            Singleton<PlayerController>.instance.GetInventory().CollectedFragment();
        }
        // regular item
        else if(clue.ClueStats.ClueType == ClueType.Item && clue.ClueStats.ClueItemType == ClueItemType.Key){
            // increase quantity
            Singleton<PlayerController>.instance.GetInventory().CollectedLockedDoorKey(clue.LockedDoorKey);
        }

        // add discovered item list
        Singleton<UIController>.instance.GetPanel<JournalUIPanel>().AddClueItemToJournal(clue);

        // where are we showing the rarity go?
        ShowClueRarityGo(clue.clueRarity);
    }

    /// <summary>
    /// All four markers are switched off first, so only the one matching clueRarity ends up
    /// visible; any rarity value outside these four leaves them all hidden.
    /// </summary>
    void ShowClueRarityGo(ClueRarity clueRarity) {
        rarityUselessGo.SetActive(false);
        rarityCommonGo.SetActive(false);
        rarityValuableGo.SetActive(false);
        rarityRareGo.SetActive(false);

        if(clueRarity == ClueRarity.Useless) {
            rarityUselessGo.SetActive(true);
        }
        else if(clueRarity == ClueRarity.Common) {
            rarityCommonGo.SetActive(true);
        }
        else if(clueRarity == ClueRarity.Valuable) {
            rarityValuableGo.SetActive(true);
        }
        else if(clueRarity == ClueRarity.Rare) {
            rarityRareGo.SetActive(true);
        }
    }

}
