/*
 * A single popup that describes a hovered clue, reached through the static Instance that Awake
 * sets before hiding the object. Show ignores null, hides all three icon variants, then fills the
 * name, rarity, level, type, description, sell price, bonus lines and one icon, all found by child
 * paths under "Info". Each bonus line is dimmed and prefixed with the required skill's name until
 * that skill is unlocked. Hide only deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalHoverItemPopup : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so the last popup to wake is the one referenced.
    /// </summary>
    public static JournalHoverItemPopup Instance;

    public void Show(ClueMono clue)
    {
        if (clue == null) { return; }

        this.gameObject.SetActive(true);
        // All three icons are turned off first, so only the variant chosen below is visible.
        transform.FindChild("Info/clue_icon").gameObject.SetActive(false);
        transform.FindChild("Info/clue_icon_blood").gameObject.SetActive(false);
        transform.FindChild("Info/clue_icon_symbol").gameObject.SetActive(false);

        // Item clues show their own name; every other type shows its family name.
        transform.FindChild("Info/Name").GetComponent<Text>().SetText(clue.ClueStats.ClueType == ClueType.Item ? clue.ClueStats.Name : clue.ClueStats.FamilyType.ToString());
        Text rarityText = transform.FindChild("Info/Rarity").GetComponent<Text>();
        rarityText.SetText(string.Format("{0}", clue.clueRarity.ToString().ToUpper()));
        rarityText.color = Singleton<GameSettings>.instance.GetClueRarityColor(clue.clueRarity);
        // The level comes from the mission type the clue was found in.
        transform.FindChild("Info/Rarity/Level").GetComponent<Text>().SetText(string.Format("Level {0}", Singleton<GameSettings>.instance.GetClueLevelFromMissionType(clue.missionTypeClueIsFrom)));
            
        // For example, ClueType.Item gives "Item Sign".
        transform.FindChild("Info/Type").GetComponent<Text>().SetText(string.Format("{0} {1}", clue.ClueStats.ClueType.ToString(), "Sign"));
        transform.FindChild("Info/Description").GetComponent<Text>().SetText(clue.ClueStats.Description);
        {
            // The price is the floor of sell value × rarity multiplier × mission multiplier. For
            // example, 100 × 1.5 × 1.25 = 187.5, which is shown as 187.
            int price = Mathf.FloorToInt(clue.ClueStats.SellValue * RpgDataConfigs.so.GetClueRarityGoldMulti(clue.clueRarity) * RpgDataConfigs.so.GetClueMultiFromMissionType(clue.missionTypeClueIsFrom));

            // n0 adds group separators, so 1234 prints as "$1,234" in cultures that use commas.
            transform.FindChild("Info/Price").GetComponent<Text>().text = string.Format("${0:n0}", price);



            // The bonus block is visible only while in a mission.
            transform.FindChild("Info/Bonuses/BonusStats").gameObject.SetActive(MainMenuController.IsInMission());
            // When the skill is unlocked, any dimming CanvasGroup added by an earlier locked view
            // is destroyed, so the text returns to full opacity.
            if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationAudioSkill1))
            {
                if (transform.FindChild("Info/Bonuses/BonusStats/General").GetComponent<CanvasGroup>() != null)
                {
                    Destroy(transform.FindChild("Info/Bonuses/BonusStats/General").GetComponent<CanvasGroup>());
                }
                transform.FindChild("Info/Bonuses/BonusStats/General").GetComponent<Text>().SetText(clue.GetGeneralBonusStatWithRarity().GetPrettyBuffStringForClueBonuses());
            }
            else
            {
                // When the skill is locked, the line is dimmed to half opacity and its text is
                // prefixed with the skill it needs.
                transform.FindChild("Info/Bonuses/BonusStats/General").gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0.5f;
                transform.FindChild("Info/Bonuses/BonusStats/General").GetComponent<Text>().SetText(string.Format("(requires {0}) {1}", SkillUpgradeConfigs.so.investigationAudioSkill1.name, clue.GetGeneralBonusStatWithRarity().GetPrettyBuffStringForClueBonuses()));
            }

            if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationVisualSkill1))
            {
                if (transform.FindChild("Info/Bonuses/BonusStats/Specific").GetComponent<CanvasGroup>() != null)
                {
                    Destroy(transform.FindChild("Info/Bonuses/BonusStats/Specific").GetComponent<CanvasGroup>());
                }
                // The specific bonus is computed with EnemyMinionType.None.
                transform.FindChild("Info/Bonuses/BonusStats/Specific").GetComponent<Text>().SetText(clue.GetSpecificBonusStatWithRarity(EnemyMinionType.None).GetPrettyBuffStringForClueBonuses());
            }
            else
            {
                transform.FindChild("Info/Bonuses/BonusStats/Specific").gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0.5f;
                transform.FindChild("Info/Bonuses/BonusStats/Specific").GetComponent<Text>().SetText(string.Format("(requires {0}) {1}", SkillUpgradeConfigs.so.investigationVisualSkill1.name, clue.GetSpecificBonusStatWithRarity(EnemyMinionType.None).GetPrettyBuffStringForClueBonuses()));
            }

            // Blood and Symbol clues use their own icon objects, rotated by the clue's
            // RandomRotation. Other families use the general icon, with its rotation reset to
            // zero.
            if (clue.ClueStats.FamilyType == ClueFamilyType.Blood || clue.ClueStats.FamilyType == ClueFamilyType.Symbol)
            {
                if (clue.ClueStats.FamilyType == ClueFamilyType.Blood)
                {
                    transform.FindChild("Info/clue_icon_blood").gameObject.SetActive(true);
                    transform.FindChild("Info/clue_icon_blood").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                    transform.FindChild("Info/clue_icon_blood").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                }
                else if (clue.ClueStats.FamilyType == ClueFamilyType.Symbol)
                {
                    transform.FindChild("Info/clue_icon_symbol").gameObject.SetActive(true);
                    transform.FindChild("Info/clue_icon_symbol").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                    transform.FindChild("Info/clue_icon_symbol").localEulerAngles = new Vector3(0, 0, clue.ClueStats.RandomRotation);
                }
            }
            else
            {
                transform.FindChild("Info/clue_icon").gameObject.SetActive(true);
                transform.FindChild("Info/clue_icon").GetComponent<Image>().sprite = clue.ClueStats.PickupSprite;
                transform.FindChild("Info/clue_icon").localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void Awake()
    {
        // The popup starts hidden until the first Show.
        Instance = this;
        this.Hide();
    }
}
