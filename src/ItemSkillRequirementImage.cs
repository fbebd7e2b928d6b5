/*
 * Shows an overlay on an item slot that marks whether the player's skills allow an item. It is
 * hidden when there is no issue, uses one sprite when the item cannot be used and another when the
 * item only brings debuffs. UpdateStateCharacterCreation checks a given list of starting skills,
 * while UpdateState checks the skills unlocked in GameDataController. Both walk the same decision
 * tree and end in SetGraphicsBasedOnState, which records the state, resizes the image to its
 * parent slot and picks the sprite. Component references are fetched lazily, so any public method
 * can be called first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSkillRequirementImage : MonoBehaviour
{
    /// <summary>
    /// State of skill requirements for equipment that player is trying to pick up
    /// </summary>
    public ItemSkillRequirementsState skillRequirementState { get; private set; }

    public Sprite CantUseSprite;
    public Sprite HasDebuffsSprite;

    Image image;
    RectTransform imageRectTransform;
    /// <summary>
    /// Remembers which parent slot type to size to, so the resize inside SetGraphicsBasedOnState
    /// reuses the last explicit choice; it starts as InventorySlot sizing.
    /// </summary>
    bool usingItemDataUiSlot;

    /// <summary>
    /// Copies the size of the nearest parent ItemDataUiSlot or InventorySlot onto this image. If no
    /// such parent is found, or there is no RectTransform, the size is left as it is. Calling with
    /// the default argument switches back to InventorySlot sizing.
    /// </summary>
    public void UpdateItemSkillRequirementImageSize(bool usingItemDataUiSlot = false)
    {
        AssignVariables();

        this.usingItemDataUiSlot = usingItemDataUiSlot;
        if (imageRectTransform != null)
        {
            if (usingItemDataUiSlot)
            {
                var itemDataUiSlot = gameObject.GetComponentInParentRecursive<ItemDataUiSlot>(false);
                if (itemDataUiSlot != null)
                {
                    imageRectTransform.sizeDelta = itemDataUiSlot.GetComponent<RectTransform>().sizeDelta;
                }
            }
            else
            {
                var inventorySlot = gameObject.GetComponentInParentRecursive<InventorySlot>(false);
                if (inventorySlot != null)
                {
                    imageRectTransform.sizeDelta = inventorySlot.GetComponent<RectTransform>().sizeDelta;
                }
            }
        }   
    }
    /// <summary>
    /// For gun attachments that are not weaponry attachments, a skill-requiring item is flagged
    /// when neither attachment-2 skill is among the starting skills. When one of those skills is
    /// present, a null gun gives no flag, and a machine gun or rifle is flagged only if its own
    /// attachment-2 skill is missing. Other items are flagged only when requiredSkill is absent.
    /// For example, a rifle with only the machine-gun skill is flagged.
    /// </summary>
    public void UpdateStateCharacterCreation(ItemStats itemStats, GunStats gunStats, System.Collections.Generic.List<SkillUpgradeStats> startingSkills)
    {
        if (itemStats.itemType == ItemType.GunAttachment && !itemStats.HasWeaponryAttachment())
        {
            if (itemStats.HasSkillRequirement())
            {
                if (!startingSkills.Exists((s) => s == SkillUpgradeConfigs.so.machineGunAttachment2Skill) 
                    && !startingSkills.Exists((s) => s == SkillUpgradeConfigs.so.rifleAttachment2Skill))
                {
                    // In each flagged case, HasSkillRequirementToUse chooses CantUse over
                    // HasDebuffs.
                    SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                }
                else 
                {
                    if(gunStats == null)
                    {
                        SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                    }
                    else if (gunStats.IsMachineGun())
                    {
                        if (startingSkills.Exists((s) => s == SkillUpgradeConfigs.so.machineGunAttachment2Skill))
                        {
                            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                        }
                        else
                        {
                            SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                        }
                    }
                    else if (gunStats.IsRifle())
                    {
                        if (startingSkills.Exists((s) => s == SkillUpgradeConfigs.so.rifleAttachment2Skill))
                        {
                            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                        }
                        else
                        {
                            SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                        }
                    }
                }
            }
            else
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
            }
        }
        else if (itemStats.HasSkillRequirement() && !startingSkills.Exists((s) => s == itemStats.requiredSkill))
        {
            if (itemStats.HasSkillRequirementToUse())
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.CantUse);
            }
            else
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.HasDebuffs);
            }
        }
        else
        {
            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
        }
    }
    /// <summary>
    /// Follows the same tree as UpdateStateCharacterCreation, but each skill check asks
    /// GameDataController whether the skill is unlocked instead of searching a list.
    /// </summary>
    public void UpdateState(ItemStats itemStats, GunStats gunStats)
    {
        if(itemStats.itemType == ItemType.GunAttachment && !itemStats.HasWeaponryAttachment())
        {
            if (itemStats.HasSkillRequirement())
            {
                if (!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill) 
                    && !Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill))
                {
                    SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                }
                else
                {
                    if (gunStats == null)
                    {
                        SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                    }
                    else if (gunStats.IsMachineGun())
                    {
                        if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.machineGunAttachment2Skill))
                        {
                            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                        }
                        else
                        {
                            SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                        }
                    }
                    else if (gunStats.IsRifle())
                    {
                        if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.rifleAttachment2Skill))
                        {
                            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
                        }
                        else
                        {
                            SetGraphicsBasedOnState(itemStats.HasSkillRequirementToUse() ? ItemSkillRequirementsState.CantUse : ItemSkillRequirementsState.HasDebuffs);
                        }
                    }
                }
            }
            else
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
            }
        }
        else if (itemStats.HasSkillRequirement() && !Singleton<GameDataController>.instance.IsSkillUnlocked(itemStats.requiredSkill))
        {
            if (itemStats.HasSkillRequirementToUse())
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.CantUse);
            }
            else
            {
                SetGraphicsBasedOnState(ItemSkillRequirementsState.HasDebuffs);
            }
        }
        else
        {
            SetGraphicsBasedOnState(ItemSkillRequirementsState.None);
        }
    }
    public void SetGraphicsBasedOnState(ItemSkillRequirementsState itemSkillRequirementsState)
    {
        skillRequirementState = itemSkillRequirementsState;
        AssignVariables();

        // Resizing on every state change keeps the overlay matched to its slot, using the slot
        // type from the last explicit resize.
        UpdateItemSkillRequirementImageSize(usingItemDataUiSlot);
        if (itemSkillRequirementsState == ItemSkillRequirementsState.None)
        {
            image.gameObject.SetActive(false);
        }
        else
        {
            image.gameObject.SetActive(true);
            // A state other than the three handled here shows the image but keeps whatever sprite
            // it already had.
            if (itemSkillRequirementsState == ItemSkillRequirementsState.CantUse)
            {
                image.sprite = CantUseSprite;
            }
            else if (itemSkillRequirementsState == ItemSkillRequirementsState.HasDebuffs)
            {
                image.sprite = HasDebuffsSprite;
            }
        }
    }
    void AssignVariables()
    {
        // Both references are filled together and keyed on image alone, so both components must
        // sit on this same object.
        if (image == null)
        {
            image = GetComponent<Image>();
            imageRectTransform = GetComponent<RectTransform>();
        }
    }
}
