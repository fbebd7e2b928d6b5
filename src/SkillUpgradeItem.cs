/*
 * Drives one clickable node of a skill tree: it shows the skill as learned, locked or out of
 * reach, and on click leads the player through learning it with popups. Awake caches the icon's
 * original material and the Selected child. Start then spawns an unlearn button under the node and
 * calls UpdateItem, which refreshes the icon, the connecting lines and the unlearn button's state.
 * Hovering shows a shared details popup, taken from the mission UI or the main menu according to
 * MainMenuController.isInMission, and reveals the unlearn button for learned skills. Child nodes
 * registered through AddChildSkillItem let the unlearn button refuse while any child skill is
 * learned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillUpgradeItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Prerequisite nodes. The skill counts as reachable when this list is empty or when at least
    /// one of these nodes is unlocked; they do not all need to be.
    /// </summary>
    public List<SkillUpgradeItem> requiredSkillUpgrades;
    public SkillUpgradeStats skillUpgradeStats;
    public Image iconImage;
    /// <summary>
    /// Line objects drawn to this node. UpdateItem fades them to 25% alpha while the skill is
    /// locked.
    /// </summary>
    public List<GameObject> skillLines = new List<GameObject>();

    /// <summary>
    /// Captured in Awake, before UpdateItem can swap in the greyscale material, so a learned skill
    /// gets its original look back.
    /// </summary>
    private Material startMaterial;
    private Color startColor;
    private List<SkillUpgradeItem> oldRequiredSkillUpgrades;
    private GameObject selectedGo;
    /// <summary>
    /// Nodes registered through AddChildSkillItem and checked by HasChildrenSkillsThatAreLeant.
    /// </summary>
    private List<SkillUpgradeItem> childrenSkillItems = new List<SkillUpgradeItem>();
    private SkillUpgradeItemUnlearnButton unlearnButton;

    public void UpdateTree()
    {
        var skillUpgradeTree = this.gameObject.GetComponentInParentRecursive<SkillUpgradeTree>();
        skillUpgradeTree.UpdateTree();
    }

    public void AddUpgradeLineGo(GameObject lineGo)
    {
        skillLines.Add(lineGo);
    }

    public bool HasChildrenSkillsThatAreLeant()
    {
        // True when any registered child skill is unlocked. The unlearn button uses it to refuse
        // unlearning a skill that other learned skills build on.
        return childrenSkillItems.Exists(x => GameDataController.instance.IsSkillUnlocked(x.skillUpgradeStats));
    }

    public void UpdateItem()
    {
        var isUnlocked = GameDataController.instance.gameData.playerData.IsSkillUnlocked(this.skillUpgradeStats);
        iconImage.sprite = skillUpgradeStats.icon;
        iconImage.material = isUnlocked ? startMaterial : Resources.Load<Material>("Materials/GreyscaleUI");
        skillLines.ForEach(x => { x.GetOrAddComponent<CanvasGroup>().alpha = isUnlocked ? 1 : 0.25f; });

        // The icon turns dark grey (0.2) when the list is non-empty and none of its skills is
        // unlocked.
        bool hasRequiredSkill = this.requiredSkillUpgrades.Count == 0 || this.requiredSkillUpgrades.Exists(x => GameDataController.instance.gameData.playerData.IsSkillUnlocked(x.skillUpgradeStats));
        iconImage.color = hasRequiredSkill ? Color.white : new Color(0.2f, 0.2f, 0.2f);

        // Needs Start to have created the unlearn button first.
        unlearnButton.UpdateUnlearnState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

        // Skill points are not part of isAllowedToPickSkill. They only choose between the learn
        // prompt and the not-enough-points message below.
        var hasRequiredSkill = this.requiredSkillUpgrades.Count == 0 || this.requiredSkillUpgrades.Exists(x => GameDataController.instance.gameData.playerData.IsSkillUnlocked(x.skillUpgradeStats));
        var hasRequiredLevel = GameDataController.instance.gameData.playerData.level >= this.skillUpgradeStats.levelRequired;
        var hasLearnedAlready = GameDataController.instance.IsSkillUnlocked(this.skillUpgradeStats);
        var hasRequiredSkillPoints = GameDataController.instance.gameData.playerData.skillPoints >= this.skillUpgradeStats.pointsRequired;
        var isInSafehouse = !MainMenuController.IsInMission() && Singleton<MainMenuController>.instance.currentMainMenuLocation == MainMenuLocationType.Safehouse;
        var isAllowedToPickSkill = isInSafehouse && hasRequiredLevel && hasRequiredSkill && !hasLearnedAlready;

        // Branches are checked in this order: the safehouse rule, which applies only to skills not
        // yet learned, then the level rule, then the learn path. A learned skill with the required
        // level matches none of them, and neither does an unlearned one in the safehouse whose
        // prerequisites are missing, so the click only plays the sound.
        if (!hasLearnedAlready && !isInSafehouse)
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction cancelAction = new PopupWindowAction("Okay");
            choices.Add(cancelAction);
            if(MainMenuController.isInMission)
            {
                UIController.instance.popupController.Show("Not Allowed", "You can only learn/unlearn skills in your safehouse", choices);
            }
            else
            {
                Singleton<MainMenuController>.instance.popupController.Show("Not Allowed", "You can only learn/unlearn skills in your safehouse", choices);
            }
        }
        else if (!hasRequiredLevel)
        {
            List<PopupWindowAction> choices = new List<PopupWindowAction>();
            PopupWindowAction cancelAction = new PopupWindowAction("Okay");
            choices.Add(cancelAction);
            if(MainMenuController.isInMission)
            {
                UIController.instance.popupController.Show("Not Allowed", string.Format("Requires level {0} to learn this skill", this.skillUpgradeStats.levelRequired), choices);

            }
            else
            {
                Singleton<MainMenuController>.instance.popupController.Show("Not Allowed", string.Format("Requires level {0} to learn this skill", this.skillUpgradeStats.levelRequired), choices);
            }
        }
        else if (isAllowedToPickSkill)
        {
            // allowed
            if (hasRequiredSkillPoints)
            {
                List<PopupWindowAction> choices = new List<PopupWindowAction>();
                PopupWindowAction yesAction = new PopupWindowAction("Learn");
                // Runs only when the player confirms. The unlock, the material restore and the
                // save happen in that order, so the save follows the unlock.
                yesAction.action = () =>
                {
                    MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked);

                    GameDataController.instance.UnlockSkill(this.skillUpgradeStats);
                    iconImage.material = startMaterial;
                    Singleton<GameDataController>.instance.SaveGame();
                };
                choices.Add(yesAction);
                Singleton<MainMenuController>.instance.popupController.Show("Learn Skill?", string.Format("Do you want to learn {0}? (cost {1} skill points)", this.skillUpgradeStats.name, this.skillUpgradeStats.pointsRequired), choices, false);
            }
            else
            {
                List<PopupWindowAction> choices = new List<PopupWindowAction>();
                PopupWindowAction cancelAction = new PopupWindowAction("Okay");
                choices.Add(cancelAction);
                // The cost suffix appears only above one point: pointsRequired 3 adds " (costs 3
                // skill points)", while 1 adds nothing.
                Singleton<MainMenuController>.instance.popupController.Show("Not Enough Skill Points", string.Format("You don't have enough skill points to learn {0}{1}", this.skillUpgradeStats.name, this.skillUpgradeStats.pointsRequired <= 1 ? string.Empty : string.Format(" (costs {0} skill points)", this.skillUpgradeStats.pointsRequired)), choices);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowSelected(true);
        if (MainMenuController.isInMission)
        {
            UIController.instance.skillUpgradeTable.ShowSkillPopupHover(this.transform.position, this);
        }
        else
        {
            Singleton<MainMenuController>.instance.skillUpgradeTable.ShowSkillPopupHover(this.transform.position, this);
        }

        // The unlearn button is offered only for skills already learned.
        if (Singleton<GameDataController>.instance.IsSkillUnlocked(skillUpgradeStats))
        {
            this.unlearnButton.gameObject.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ShowSelected(false);
        if (MainMenuController.isInMission)
        {
            UIController.instance.skillUpgradeTable.HideSkillPopupHover();
        }
        else
        {
            Singleton<MainMenuController>.instance.skillUpgradeTable.HideSkillPopupHover();
        }
        this.unlearnButton.gameObject.SetActive(false);
    }

    public void ShowSelected(bool state)
    {
        selectedGo.SetActive(state);

        // Deselecting also hides the unlearn button, so the button disappears along with the
        // highlight.
        if (!state)
            this.unlearnButton.gameObject.SetActive(false);
    }

    public void AddChildSkillItem(SkillUpgradeItem childSkillItem)
    {
        this.childrenSkillItems.Add(childSkillItem);
    }

    private void Awake()
    {
        startMaterial = iconImage.material;
        startColor = iconImage.color;

        // Needs a child named Selected; without one, this line throws.
        selectedGo = this.transform.FindChild("Selected").gameObject;
    }

    // Use this for initialization
    void Start()
    {
        // The button must exist before UpdateItem runs, because UpdateItem calls its
        // UpdateUnlearnState.
        this.SetupUnlearnButton();
        UpdateItem();        
    }

    private void SetupUnlearnButton()
    {
        var unlearnButtonGo = Object.Instantiate<GameObject>(Prefabs.instance.UnlearnSkillButton, this.transform);
        unlearnButtonGo.transform.SetAsLastSibling();
        // Placed last among its siblings so it draws over the node, 70 units below the node's
        // centre.
        unlearnButtonGo.transform.localPosition = new Vector3(0, -70.0f, 0);
        unlearnButton = unlearnButtonGo.GetComponent<SkillUpgradeItemUnlearnButton>();
        this.unlearnButton.Setup(this);
    }
}
