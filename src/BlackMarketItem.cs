/*
 * Represents one row in a black market list. The row keeps the store item data it shows, plays a
 * sound on hover and, when selected, shows its marker and asks BlackMarketController to fill the
 * stats window. Setting the data also checks the item's skill requirement, records the outcome in
 * itemRequirementState and tints the row, its marker and the requirement icon to match.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlackMarketItem : MonoBehaviour, IPointerEnterHandler
{
    public Text nameText;
    public Image iconImage;
    public Text costText;
    public Image lockedImage;
    public Image hasSeenImage;
    public Image skillRequirementImage;
    public GameObject selectedGo;
    public GameObject equippedGo;
    public Text itemLocationText;
    public MyAudioEventData selectedAudio;

    /// <summary>
    /// Set only through SetStoreItemData, which also reruns the requirement check.
    /// </summary>
    public StoreItemData storeItemData { get; private set; }
    public BlackMarketItemRequirementState itemRequirementState { get; private set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MyEventController.PlayAudioEvent(AudioEventData.instance.BlackmarketItemHover, Vector3.zero);
    }

    public void SetStoreItemData(StoreItemData storeItemData)
    {
        this.storeItemData = storeItemData;
        CheckSkillRequirements();
    }

    public void Select(bool state, bool isPlayerItem)
    {
        selectedGo.SetActive(state);

        // Deselecting only hides the marker; it leaves the stats window as it is.
        if (state)
        {
            if (selectedAudio)
            {
                MyEventController.PlayAudioEvent(selectedAudio, Vector3.zero);
            }

            BlackMarketController.instance.ShowItemStats(this, isPlayerItem);
        }
    }

    /// <summary>
    /// The state starts at None and changes only when a requirement fails. Gun attachments with a
    /// requirement pass when either the machine gun or the rifle attachment 2 skill is unlocked,
    /// whatever requiredSkill holds. Other items check requiredSkill: a missing skill means CantUse
    /// in red when the skill is needed to use the item, and Penalties in orange tones otherwise.
    /// </summary>
    private void CheckSkillRequirements()
    {
        itemRequirementState = BlackMarketItemRequirementState.None;

        if (storeItemData.itemStats.itemType == ItemType.GunAttachment)
        {
            if (storeItemData.itemStats.HasSkillRequirement())
            {
                if (GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill) || GameDataController.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill))
                {
                    skillRequirementImage.gameObject.SetActive(false);
                }
                else
                {
                    itemRequirementState = BlackMarketItemRequirementState.CantUse;
                    skillRequirementImage.gameObject.SetActive(true);
                    GetComponent<Image>().color = Color.red;
                    selectedGo.GetComponent<Image>().color = Color.red;
                    skillRequirementImage.color = Color.red;
                }
            }
            else
            {
                skillRequirementImage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (storeItemData.itemStats.HasSkillRequirement() && !GameDataController.instance.IsSkillUnlocked(storeItemData.itemStats.requiredSkill))
            {
                skillRequirementImage.gameObject.SetActive(true);

                if (storeItemData.itemStats.HasSkillRequirementToUse())
                {
                    itemRequirementState = BlackMarketItemRequirementState.CantUse;
                    GetComponent<Image>().color = Color.red;
                    selectedGo.GetComponent<Image>().color = Color.red;
                    skillRequirementImage.color = Color.red;
                }
                else
                {
                    itemRequirementState = BlackMarketItemRequirementState.Penalties;
                    GetComponent<Image>().color = new Color(1.0f, 0.86f, 0.72f);
                    selectedGo.GetComponent<Image>().color = new Color(1.0f, 0.93f, 0.86f);
                    skillRequirementImage.color = new Color(1.0f, 0.5f, 0.0f);
                }
            }
            else
            {
                skillRequirementImage.gameObject.SetActive(false);
            }
        }
    }

    private void Awake()
    {
        // Turns off raycasts on the name, icon, cost and selection graphics, so these child
        // graphics don't catch pointer events themselves.
        nameText.raycastTarget = false;
        iconImage.raycastTarget = false;
        costText.raycastTarget = false;
        selectedGo.GetComponent<Image>().raycastTarget = false;
    }
}
