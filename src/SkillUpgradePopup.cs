/*
 * Fills and positions the hover panel that describes a skill tree node. ShowHover activates the
 * panel at the node's position, nudges it sideways according to the screen side, and fills its
 * text from the node's SkillUpgradeStats. PopuplateUpgradeStats also greys the icon for unlearned
 * skills and shows at most one requirement line. Hide deselects the recorded node, if there is
 * one, and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillUpgradePopup : MonoBehaviour
{
    public Text skillNameText;
    public Text skillDescriptionText;
    public Image skillIconImage;
    public Text skillLevelRequiredText;
    public Text skillPointsRequiredText;

    public bool canUpgradeSkills;

    private SkillUpgradeItem currentSkillUpgradeItem;

    public void ShowHover(Vector3 position, SkillUpgradeItem skillUpgradeItem)
    {
        this.gameObject.SetActive(true);
        this.transform.position = position;

        var posX = position.x / Screen.width;
        var posY = position.y / Screen.height;
        var screenPosition = new Vector3(posX, posY, 0);
        // The shift runs from +200 at the left screen edge to -200 at the right. For example, a
        // node at x 480 on a 1920-wide screen gives 0.25 and a shift of +100.
        this.transform.position += Vector3.right * Mathf.Lerp(200, -200, screenPosition.x);


        PopuplateUpgradeStats(skillUpgradeItem);
    }

    public void Hide()
    {
        if (currentSkillUpgradeItem != null)
        {
            currentSkillUpgradeItem.ShowSelected(false);
        }
        currentSkillUpgradeItem = null;
        this.gameObject.SetActive(false);
    }

    public void PopuplateUpgradeStats(SkillUpgradeItem skillUpgradeItem)
    {
        this.skillNameText.text = skillUpgradeItem.skillUpgradeStats.name;
        this.skillDescriptionText.text = skillUpgradeItem.skillUpgradeStats.GetDescription();
        this.skillIconImage.sprite = skillUpgradeItem.skillUpgradeStats.icon;
        this.skillPointsRequiredText.text = string.Format("Skill Points Needed: {0}",skillUpgradeItem.skillUpgradeStats.pointsRequired);

        bool hasRequiredSkill = skillUpgradeItem.requiredSkillUpgrades.Count == 0 || skillUpgradeItem.requiredSkillUpgrades.Exists(x => GameDataController.instance.gameData.playerData.IsSkillUnlocked(x.skillUpgradeStats));
        bool hasRequiredLevel = GameDataController.instance.gameData.playerData.level >= skillUpgradeItem.skillUpgradeStats.levelRequired;
        bool hasLearnedAlready = GameDataController.instance.gameData.playerData.IsSkillUnlocked(skillUpgradeItem.skillUpgradeStats);
        var skillPointsRequired = skillUpgradeItem.skillUpgradeStats.pointsRequired;

        // A null material falls back to the Image's default, so a learned skill's icon shows in
        // colour.
        this.skillIconImage.material = hasLearnedAlready ? null : Resources.Load<Material>("Materials/GreyscaleUI");
        // One text line serves three messages, shown in priority order: missing level, then
        // missing prerequisite, then a cost above one point. A 1-point skill that meets both needs
        // hides the line.
        this.skillLevelRequiredText.gameObject.SetActive(!hasRequiredLevel || !hasRequiredSkill ||  skillPointsRequired > 1);
        if (!hasRequiredLevel)
        {
            this.skillLevelRequiredText.text = string.Format("Level {0} Required", skillUpgradeItem.skillUpgradeStats.levelRequired);
        }
        else if (!hasRequiredSkill)
        {
            this.skillLevelRequiredText.text = string.Format("Must unlock previous skill first");
        }
        else if (skillPointsRequired > 1)
            this.skillLevelRequiredText.text = string.Format("Costs {0} skill points", skillPointsRequired);
    }
}
