/*
 * Backs the small button that lets a learned skill be unlearned for gold, up to a limited number
 * of unlearns. SkillUpgradeItem creates it and calls Setup, which binds the click handler and adds
 * a hover popup whose text reports the remaining unlearns. UpdateUnlearnState later refreshes that
 * text and the canUnlearn flag, and also blocks unlearning when a child skill is learned. A click
 * passes through guards in this order: the flag, the safehouse location, IsAllowedToUnlearnSkill
 * and gold. Each failure after the flag shows a popup. If all pass, a confirmation appears whose
 * Unlearn action calls GameDataController.UnlearnSkill and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillUpgradeItemUnlearnButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public SkillUpgradeItem skillUpgradeItem { get; private set; }
    private GenericHoverPopup unlearnHoverPopup;
    /// <summary>
    /// The gate read by the click handler. Setup sets it and UpdateUnlearnState recomputes it.
    /// </summary>
    private bool canUnlearn;

    public void Setup(SkillUpgradeItem skillUpgradeItem)
    {
        this.skillUpgradeItem = skillUpgradeItem;
           this.GetComponent<Button>().onClick.AddListener(this.OnUnlearnButtonClicked);

        this.unlearnHoverPopup = this.gameObject.AddComponent<GenericHoverPopup>();
        // Remaining unlearns are unlearnSkillMaxAllowed minus numSkillPointsRedistributed, so 3
        // allowed with 1 used reads "2/3 left". At or past the limit, the button is marked
        // unusable.
        if (GameDataController.instance.gameData.playerData.numSkillPointsRedistributed >= RpgDataConfigs.so.unlearnSkillMaxAllowed)
        {
            this.unlearnHoverPopup.body = string.Format("can't unlearn this skill, \nno unlearns left ({0}/{1} left)", RpgDataConfigs.so.unlearnSkillMaxAllowed - GameDataController.instance.gameData.playerData.numSkillPointsRedistributed, RpgDataConfigs.so.unlearnSkillMaxAllowed);
            this.canUnlearn = false;
        }
        else
        {
            this.unlearnHoverPopup.body = string.Format("unlearn this skill, and regain it's \nskill points (costs ${0}, {1}/{2} left)", RpgDataConfigs.so.GetRedistributeSkillPointsCost(), RpgDataConfigs.so.unlearnSkillMaxAllowed - GameDataController.instance.gameData.playerData.numSkillPointsRedistributed, RpgDataConfigs.so.unlearnSkillMaxAllowed);
            this.canUnlearn = true;

        }
        this.unlearnHoverPopup.offset = new Vector3(0, 30.0f, 0);
    }

    public void UpdateUnlearnState()
    {
        // Learned child skills take priority: when there are any, the limit text is skipped and
        // the body only says the linked skills must go first.
        this.canUnlearn = !skillUpgradeItem.HasChildrenSkillsThatAreLeant();

        if (this.canUnlearn)
        {
            if (GameDataController.instance.gameData.playerData.numSkillPointsRedistributed >= RpgDataConfigs.so.unlearnSkillMaxAllowed)
            {
                this.unlearnHoverPopup.body = string.Format("can't unlearn this skill, \nno unlearns left ({0}/{1} left)", RpgDataConfigs.so.unlearnSkillMaxAllowed - GameDataController.instance.gameData.playerData.numSkillPointsRedistributed, RpgDataConfigs.so.unlearnSkillMaxAllowed);
                this.canUnlearn = false;
            }
            else
            {
                this.unlearnHoverPopup.body = string.Format("unlearn this skill, and regain it's \nskill points (costs ${0}, {1}/{2} left)", RpgDataConfigs.so.GetRedistributeSkillPointsCost(), RpgDataConfigs.so.unlearnSkillMaxAllowed - GameDataController.instance.gameData.playerData.numSkillPointsRedistributed, RpgDataConfigs.so.unlearnSkillMaxAllowed);
                this.canUnlearn = true;
            }
        }
        else
        {
            this.unlearnHoverPopup.body = "must unlearn linked skills first";
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Refreshes on every hover, so the text and the flag reflect unlearns and child skills
        // that changed after Start.
        this.UpdateUnlearnState();
        // Keeps the parent node highlighted while the pointer rests on the button.
        this.skillUpgradeItem.ShowSelected(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.skillUpgradeItem.ShowSelected(false);
        // The button hides itself once the pointer leaves it. SkillUpgradeItem shows it again on
        // the next hover over a learned skill.
        this.gameObject.SetActive(false);
    }


    private void OnUnlearnButtonClicked()
    {
        if (!this.canUnlearn)
        {
            // Returns without a popup; the hover text already explains why unlearning is blocked.
            return;
        }

        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        var isInSafehouse = !MainMenuController.IsInMission() && Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse;
        // Uses the same location rule as learning: only the main menu's Safehouse location
        // qualifies, never a mission.
        if (!isInSafehouse)
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction cancelAction = new PopupWindowAction("Okay");
            choices.Add(cancelAction);
            if (MainMenuController.isInMission)
            {
                UIController.instance.popupController.Show("Not Allowed", "You can only learn/unlearn skills in your safehouse", choices);

            }
            else
            {
                Singleton<MainMenuController>.instance.popupController.Show("Not Allowed", "You can only learn/unlearn skills in your safehouse", choices);
            }
            return;
        }



        // Holds the bool returned by IsAllowedToUnlearnSkill; false shows the basic-skill refusal.
        var costToUnlearnSkill = this.skillUpgradeItem.skillUpgradeStats.IsAllowedToUnlearnSkill();
        if (!costToUnlearnSkill)
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction cancelAction = new PopupWindowAction("Okay");
            choices.Add(cancelAction);
            if (MainMenuController.isInMission)
            {
                UIController.instance.popupController.Show("Not Allowed", "You can't unlearn basic skills", choices);

            }
            else
            {
                Singleton<MainMenuController>.instance.popupController.Show("Not Allowed", "You can't unlearn basic skills", choices);
            }
            return;
        }

        // The cost is read once here and captured by the confirm action, so the amount charged
        // matches this gold check. The dialog text calls GetRedistributeSkillPointsCost again.
        var unlearnCost = RpgDataConfigs.so.GetRedistributeSkillPointsCost();
        if (GameDataController.instance.gameData.playerData.gold < unlearnCost)
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction cancelAction = new PopupWindowAction("Okay");
            choices.Add(cancelAction);
            if (MainMenuController.isInMission)
            {
                UIController.instance.popupController.Show("Not Enough Gold", "You don't have enough gold to unlearn this skill", choices);

            }
            else
            {
                Singleton<MainMenuController>.instance.popupController.Show("Not Enough Gold", "You don't have enough gold to unlearn this skill", choices);
            }
            return;
        }
        else
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction yesAction = new PopupWindowAction("Unlearn");
            yesAction.action = () =>
            {
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

                GameDataController.instance.UnlearnSkill(this.skillUpgradeItem.skillUpgradeStats, unlearnCost);
                // Greys the node's icon as soon as the skill is removed.
                skillUpgradeItem.iconImage.material = Resources.Load<Material>("Materials/GreyscaleUI");
                Singleton<GameDataController>.instance.SaveGame();
            };
            choices.Add(yesAction);
            // The left count is computed when the dialog opens, before the confirm action runs.
            Singleton<MainMenuController>.instance.popupController.Show("Unlearn Skill?", string.Format("Are you sure you want to unlearn {0} for ${1}? You can only unlearn a limited number of times ({2}/{3} left)", this.skillUpgradeItem.skillUpgradeStats.name, RpgDataConfigs.so.GetRedistributeSkillPointsCost(), RpgDataConfigs.so.unlearnSkillMaxAllowed - GameDataController.instance.gameData.playerData.numSkillPointsRedistributed, RpgDataConfigs.so.unlearnSkillMaxAllowed), choices, false);
        }
    }
}
