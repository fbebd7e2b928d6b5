using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base for all item assets. The id is the identity used by IsEqualTo and the uniqueness check in
/// ItemConfigs.
/// </summary>
[Serializable]
public abstract class ItemStats : ScriptableObject
{
    public string id;
    public ItemType itemType;
    public string myName;

    [Multiline] public string description;
    public Sprite icon;
    public Sprite hudIcon;

    //Prefabs
    public bool isArtifact;

    public GameObject handModelPrefab;
    public GameObject levelModelPrefab;
    public GameObject placingModelPrefab;

    //Buffs and Debuffs
    public System.Collections.Generic.List<BonusStat> buffs;

    public System.Collections.Generic.List<BonusStat> debuffs;
    public SkillUpgradeStats requiredSkill;

    //Skill requirement to use the item for debuffs
    public System.Collections.Generic.List<BonusStat> requiredSkillDebuffs;

    /// <summary>
    /// May return null for items that have no runtime item class.
    /// </summary>
    public abstract Type GetItemType();

    /// <summary>
    /// Determines whether this item is effective against the specified enemy.
    /// </summary>
    /// <param name="enemyStats">The enemy stats.</param>
    /// <returns>
    ///   <c>true</c> if this instance is effective against the specified enemy; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsEffectiveAgainst(EnemyStats enemyStats)
    {
        return false;
    }

    /// <summary>
    /// Throws if buffs is null.
    /// </summary>
    public bool HasWeaponryAttachment()
    {
        return buffs.Exists(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);
    }

    /// <summary>
    /// FirstOrDefault returns null when there is no such buff, and reading gunStats then throws.
    /// Check HasWeaponryAttachment first.
    /// </summary>
    public GunStats GetWeaponryAttachmentGunStats()
    {
        BonusStat bonusStat =
            buffs.FirstOrDefault(buff => buff.bonusStatType == BonusStatType.WeaponryAttachment);

        return bonusStat.gunStats;
    }

    public bool IsAttachmentItemType()
    {
        return itemType == ItemType.GunAttachment ||
               itemType == ItemType.GunSight ||
               itemType == ItemType.ArmourAttachment ||
               itemType == ItemType.BootsAttachment ||
               itemType == ItemType.Lense;
    }

    public bool IsBulletItemType()
    {
        return itemType == ItemType.NailGunAmmo ||
               itemType == ItemType.CarbineAmmo ||
               itemType == ItemType.FlameThrowerAmmo ||
               itemType == ItemType.GrenadeLauncherAmmo ||
               itemType == ItemType.PocketHandgunAmmo ||
               itemType == ItemType.PistolAmmo ||
               itemType == ItemType.RevolverAmmo ||
               itemType == ItemType.RocketLauncherAmmo ||
               itemType == ItemType.ShotgunAmmo ||
               itemType == ItemType.SmgAmmo ||
               itemType == ItemType.HighCaliberRifleAmmo ||
               itemType == ItemType.MinigunAmmo;
    }

    /// <summary>
    /// Determines whether this item has a required skill.
    /// </summary>
    public bool HasSkillRequirement()
    {
        return requiredSkill != null;
    }

    /// <summary>
    /// Determines whether this item has no debuffs tied to its skill requirement.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if there are no skill requirement debuffs; otherwise, <c>false</c>.
    /// </returns>
    public bool HasSkillRequirementToUse()
    {
        return requiredSkillDebuffs == null || requiredSkillDebuffs.Count == 0;
    }

    /// <summary>
    /// Stackable item types. Any new ammo type must be listed here as well as in IsBulletItemType.
    /// </summary>
    public bool HasQuantity()
    {
        switch (itemType)
        {
            case ItemType.Countermeasure:
            case ItemType.PistolAmmo:
            case ItemType.RevolverAmmo:
            case ItemType.SmgAmmo:
            case ItemType.CarbineAmmo:
            case ItemType.ShotgunAmmo:
            case ItemType.RocketLauncherAmmo:
            case ItemType.GrenadeLauncherAmmo:
            case ItemType.FlameThrowerAmmo:
            case ItemType.HighCaliberRifleAmmo:
            case ItemType.MinigunAmmo:
            case ItemType.NailGunAmmo:
            case ItemType.PocketHandgunAmmo:
            case ItemType.ExtraGear:
            case ItemType.BossTrap:
            case ItemType.Misc:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Compares by id only, so two distinct assets with the same id count as equal.
    /// </summary>
    public bool IsEqualTo(ItemStats itemStats)
    {
        return id == itemStats.id;
    }
}
