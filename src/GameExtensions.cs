/*
 * Static extension helpers that turn game enums and stat records into text for the player, convert
 * between related enums, pick inventory drop sounds and find components on GameObjects. Most
 * methods are a switch over their input with a fallback for values that are not listed. The text
 * helpers read shared settings, such as the minion word, the profanity list and the job infos,
 * through Singleton<GameSettings>. Several formatters call each other: the buff descriptions use
 * the gun and minion ToPrettyString overloads, and the item-type text hands ammo to the magazine
 * helper. The GameObject lookups all search in the same order (the object itself, then its
 * ancestors, then its descendants), and GetObjectType builds on GetClueMono.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

public static class GameExtensions
{
    /// <summary>
    /// Groups the plain and the x1 variant of the furniture thrower, so callers can test for the
    /// family with one call instead of comparing against both enum values.
    /// </summary>
    public static bool IsFurnitureThrower(this EnemyMinionType enemyMinionType)
    {
        if (enemyMinionType == EnemyMinionType.FurnitureThrower || enemyMinionType == EnemyMinionType.FurnitureThrowerx1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Treats Tentacle and Tentaclex2 as one family. Every other minion type returns false.
    /// </summary>
    public static bool IsTentacle(this EnemyMinionType enemyMinionType)
    {
        if (enemyMinionType == EnemyMinionType.Tentacle || enemyMinionType == EnemyMinionType.Tentaclex2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for either of the two scouting mission values. Every other mission type returns false.
    /// </summary>
    public static bool IsScoutingMission(this MissionType missionType)
    {
        if (missionType == MissionType.Scouting || missionType == MissionType.Scouting2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the object that carries the player's CharacterController rather than the tagged
    /// root, because the tag may sit on a parent of the controller. If nothing has the Player tag,
    /// the result is null. If the tagged object has no CharacterController on itself or below, the
    /// tagged object is returned unchanged.
    /// </summary>
    public static GameObject GetPlayerGameObject()
    {
        GameObject playerGO = null;

        playerGO = GameObject.FindGameObjectWithTag(Tags.Player);
        if (playerGO != null) 
        {
            // GetComponentInChildren also checks playerGO itself, so a controller on the root
            // leaves playerGO as it is.
            CharacterController characterController = playerGO.GetComponentInChildren<CharacterController>();
            if (characterController != null)
            {
                playerGO = characterController.gameObject;
            }
        }

        return playerGO;
    }

    /// <summary>
    /// Runs every profanity entry from the game settings over the text in list order, and each pass
    /// works on the output of the previous one. A later entry can therefore match text that an
    /// earlier replacement produced.
    /// </summary>
    public static string FilterMatureLanguage(this string text)
    {
        string fixedText = text;

        foreach (DialogueProfanityContainer profanityContainer in Singleton<GameSettings>.instance.DialogueProfanityWords)
        {
            // The profanity field is used as a regular expression pattern, not as a literal word,
            // and matching ignores case. So an entry of "darn" also rewrites "DARN" and any
            // substring match. Regex.Replace throws if the text is null.
            fixedText = Regex.Replace(fixedText, profanityContainer.profanity, profanityContainer.replacement, RegexOptions.IgnoreCase);
        }
        return fixedText;
    }

    /// <summary>
    /// Only Symbol gets a custom plural. Every other family returns its enum name, for example
    /// Blood gives "Blood".
    /// </summary>
    public static string ToPrettyString(this ClueFamilyType clueFamilyType)
    {
        switch (clueFamilyType)
        {
            case ClueFamilyType.Symbol:
                return "Symbols";
            default:
                return clueFamilyType.ToString();
        }
    }

    /// <summary>
    /// Maps minion types to the plural group name shown to the player. Several types share one
    /// label: CreakingDoor, CursedTv and CursedLightsShadowBeast all read "Shadow Beasts". Any type
    /// that is not listed, None included, yields the text "None".
    /// </summary>
    public static string ToPrettyString(this EnemyMinionType minionType)
    {
        switch (minionType)
        {
            case EnemyMinionType.CreakingDoor:
            case EnemyMinionType.CursedTv:
            case EnemyMinionType.ShadowBeast:
            case EnemyMinionType.CursedLightsShadowBeast:
                return "Shadow Beasts";

            case EnemyMinionType.BloodCrawler:
            case EnemyMinionType.CursedClock:
            case EnemyMinionType.InfestedCorpse:
                return "Blood Crawlers";

            case EnemyMinionType.Ghoul:
                return "Ghouls";

            case EnemyMinionType.ParasiticCorpse:
            case EnemyMinionType.ParasiticCorpsex1:
                return "Corpse Parasites";

            case EnemyMinionType.Spider:
                return "Spiders";

            case EnemyMinionType.Spiderling:
                return "Spiderlings";

            case EnemyMinionType.Tentacle:
            case EnemyMinionType.Tentaclex2:
                return "Hellbound Tentacles";

            case EnemyMinionType.WallPainting:
                return "Cursed Paintings";

            default:
                return "None";
        }
    }
    


    /// <summary>
    /// Builds the tooltip text for one bonus stat. Most cases put a "+" in front only when the
    /// value is above zero. A value of 15 becomes "+15%", -10 becomes "-10%" through the number's
    /// own sign, and 0 becomes "0%". Gun-specific wording lowercases the gun name and appends "s",
    /// so Shotgun reads "shotguns". Stat types without a case return an empty string.
    /// </summary>
    public static string GetPrettyBuffString(this BonusStat buff)
    {
        switch (buff.bonusStatType)
        {
            case BonusStatType.BaitBonusAttackDamage:
                // No sign prefix here: the value is always written as an increase.
                return string.Format("When an enemy has been baited, the next bullet to hit them will deal {0}% increased damage", buff.value);

            case BonusStatType.BaitLength:
                return string.Format("{0}{1}% feast duration for baits", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.BaitRange:
                return string.Format("{0}{1}% attraction strength for baits", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.BaitAliveDuration:
                return string.Format("{0}{1}% attraction duration for baits", buff.value > 0 ? "+" : string.Empty, buff.value);

            // affectAllGunTypes picks between the "ALL guns" wording and naming the single gun
            // type held in buff.gunType.
            case BonusStatType.BonusDamage:
                if (buff.affectAllGunTypes)
                   return string.Format("{0}{1}% damage increase to ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);
                else
                   return string.Format("{0}{1}% damage increase to {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());

            // Reads slowReductionPercentage, not buff.value, for both the sign test and the number
            // shown.
            case BonusStatType.GunSlowEnemy:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% knockback to enemies with ALL guns", buff.slowReductionPercentage > 0 ? "+" : string.Empty, buff.slowReductionPercentage);
                else
                    return string.Format("{0}{1}% knockback to enemies with {2}s", buff.slowReductionPercentage > 0 ? "+" : string.Empty, buff.slowReductionPercentage, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.GunRecoil:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% reduced recoil to with ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);
                else
                    return string.Format("{0}{1}% reduced recoil with {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.OverheatingBonus:
                return string.Format("{0}{1}% reduced overheating rate with {2}s"
                                        , buff.value > 0 ? "+" : string.Empty
                                        , buff.value, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.Accuracy:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% accuracy increase with ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);
                else
                    return string.Format("{0}{1}% accuracy increase with {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.CriticalHit:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% critical hit chance with ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);

                else
                    return string.Format("{0}{1}% critical hit chance with {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());

            // When minionType is None, the label becomes "deducted " followed by the settings'
            // minion word. Otherwise it becomes the plural group name from the minion
            // ToPrettyString, for example "+20% damage against Spiders". The same fallback repeats
            // in the other SpecificMinion cases below.
            case BonusStatType.SpecificMinionBonusDamage:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% damage against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));
                else
                    return string.Format("{0}{1}% damage against {2} with {3}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion), buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.SpecificMinionBonusArmor:
                return string.Format("{0}{1}% physical damage resistance against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusEvasion:
                return string.Format("{0}{1}% evasion against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusExpGain:
                return string.Format("{0}{1}% xp bonus against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusCriticalHit:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% critical hit chance against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));
                else
                    return string.Format("{0}{1}% critical hit chance against {2} with {3}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion), buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.Evasion:
                return string.Format("{0}{1}% chance to evade incoming damage", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.Armor:
                return string.Format("{0}{1}% physical damage resistance", buff.value > 0 ? "+" : string.Empty, buff.value);

            // Health is written as a flat amount with no percent or sign, so a value of 25 reads
            // "Increases your max health by 25".
            case BonusStatType.Health:
                return string.Format("Increases your max health by {0}", buff.value);

            case BonusStatType.TrapDamage_absolute:
                return string.Format("{0}{1}% damage increases to all traps", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.LootFind:
                return string.Format("{0}{1}% increased chance to discover rarer signs when investigating", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.GrenadeDamage:
                return string.Format("{0}{1}% damage increase to all grenades", buff.value > 0 ? "+" : string.Empty, buff.value);

            // This case and the stim penalty case below print the value without a sign prefix.
            case BonusStatType.HeavyArmorReducedEvasionPenalty:
                return string.Format("When wearing heavy armor, reduces the dodge window penalty by {0}%", buff.value);

            case BonusStatType.MedkitHealSpeed:
                return string.Format("{0}{1}% increase to medkits heal speed", buff.value > 0 ? "+" : string.Empty, buff.value);

            // Unlike the other per-gun cases, this one writes "{gun} guns" rather than appending
            // "s", for example "pistol guns".
            case BonusStatType.ReloadRate:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% reduced reload rate with ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);
                else
                    return string.Format("{0}{1}% reduced reload rate with {2} guns", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.StimpackMaxHealthReduction:
                return string.Format("When using a stim, this reduces the max health penalty by {0}%", buff.value);

            case BonusStatType.AudioGadgetBonus:
                return string.Format("{0}{1}% range increase to EMF detectors and Parabolic microphones", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.VisualGadgetBonus:
                return string.Format("{0}{1}% range increase to Blacklight cathodes and Thermal scanners", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.AudioGadgetReliability:
                return string.Format("{0}{1}% increased reliability to  EMF detectors and Parabolic microphones", buff.value > 0 ? "+" : string.Empty, buff.value);

            case BonusStatType.VisualGadgetReliability:
                return string.Format("{0}{1}% increased reliability to Blacklight cathodes and Thermal scanners", buff.value > 0 ? "+" : string.Empty, buff.value);
        }
        // Reached by every stat type that the switch does not list, so callers get an empty string
        // for those.
        return string.Empty;
    }

    /// <summary>
    /// Text for bonuses granted by clues. Evasion, Armor and BonusDamage are worded as applying
    /// against all minions, using the settings' minion word plus "s". The minion-specific cases
    /// match GetPrettyBuffString. Any other stat type returns an empty string.
    /// </summary>
    public static string GetPrettyBuffStringForClueBonuses(this BonusStat buff)
    {
        switch (buff.bonusStatType)
        {
            case BonusStatType.Evasion:
                return string.Format("{0}{1}% evasion against all {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, Singleton<GameSettings>.instance.WordForMinion);

            case BonusStatType.Armor:
                return string.Format("{0}{1}% physical damage resistance against all {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, Singleton<GameSettings>.instance.WordForMinion);

            case BonusStatType.LootFind:
                return string.Format("{0}{1}% increased chance to discover rarer signs when investigating", buff.value > 0 ? "+" : string.Empty, buff.value);

            // With affectAllGunTypes false, both the minion word and the gun name get an "s"
            // appended, for example "against all ghouls with pistols" when the minion word is
            // "ghoul".
            case BonusStatType.BonusDamage:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% damage against all {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, Singleton<GameSettings>.instance.WordForMinion);
                else
                    return string.Format("{0}{1}% damage against all {2}s with {3}s", buff.value > 0 ? "+" : string.Empty, buff.value, Singleton<GameSettings>.instance.WordForMinion, buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.SpecificMinionBonusDamage:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% damage against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " +Singleton<GameSettings>.instance.WordForMinion));
                else
                    return string.Format("{0}{1}% damage against {2} with {3}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " +Singleton<GameSettings>.instance.WordForMinion), buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.SpecificMinionBonusArmor:
                return string.Format("{0}{1}% physical damage resistance against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusEvasion:
                return string.Format("{0}{1}% evasion against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusExpGain:
                return string.Format("{0}{1}% xp bonus against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " + Singleton<GameSettings>.instance.WordForMinion));

            case BonusStatType.SpecificMinionBonusCriticalHit:
                if (buff.affectAllGunTypes)
                    return string.Format("{0}{1}% critical hit chance against {2}", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " +Singleton<GameSettings>.instance.WordForMinion));
                else
                    return string.Format("{0}{1}% critical hit chance against {2} with {3}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.minionType != EnemyMinionType.None ? buff.minionType.ToPrettyString() : ("deducted " +Singleton<GameSettings>.instance.WordForMinion), buff.gunType.ToPrettyString().ToLower());

            case BonusStatType.CriticalHit:
                if(buff.affectAllGunTypes)
                    return string.Format("{0}{1}% critical hit chance with ALL guns", buff.value > 0 ? "+" : string.Empty, buff.value);
                
                else
                    return string.Format("{0}{1}% critical hit chance with {2}s", buff.value > 0 ? "+" : string.Empty, buff.value, buff.gunType.ToPrettyString().ToLower());
        }
        return string.Empty;
    }

    /// <summary>
    /// Two ranks only. Reputation up to 10, negatives included, reads "Scout", and 11 or more reads
    /// "Rookie Hunter". For example, 10 gives Scout and 11 gives Rookie Hunter.
    /// </summary>
    public static string ToPrettyRank(this int reputation)
    {
        if (reputation < 11)
        {
            return "Scout";
        }

        return "Rookie Hunter";
    }

    /// <summary>
    /// Lists the twelve ammo item types. ToPrettyString(ItemType) relies on this check to send ammo
    /// to the magazine names before its own switch runs.
    /// </summary>
    public static bool IsAmmo(this ItemType itemType)
    {
        return itemType == ItemType.NailGunAmmo ||
                        itemType == ItemType.PocketHandgunAmmo ||
                        itemType == ItemType.PistolAmmo ||
                        itemType == ItemType.RevolverAmmo ||
                        itemType == ItemType.SmgAmmo ||
                        itemType == ItemType.ShotgunAmmo ||
                        itemType == ItemType.CarbineAmmo ||
                        itemType == ItemType.FlameThrowerAmmo ||
                        itemType == ItemType.GrenadeLauncherAmmo ||
                        itemType == ItemType.RocketLauncherAmmo ||
                        itemType == ItemType.HighCaliberRifleAmmo ||
                        itemType == ItemType.MinigunAmmo;
    }

    /// <summary>
    /// Display names for guns. Minigun is shown as "Microgun", and any gun type not listed falls
    /// back to "Gun". Buff text lowercases this result, so "High Calibre Rifle" appears there as
    /// "high calibre rifle".
    /// </summary>
    public static string ToPrettyString(this GunType gunType)
    {
        switch (gunType)
        {
            case GunType.NailGun:
                return "Nail Gun";
            case GunType.Revolver:
                return "Revolver";
            case GunType.Pistol:
                return "Pistol";
            case GunType.Smg:
                return "Smg";
            case GunType.Shotgun:
                return "Shotgun";
            case GunType.CombatShotgun:
                return "Combat Shotgun";
            case GunType.Carbine:
                return "Carbine";
            case GunType.GrenadeLauncher:
                return "Grenade Launcher";
            case GunType.HighCaliberRifle:
                return "High Calibre Rifle";
            case GunType.Minigun:
                return "Microgun";
            case GunType.FlameThrower:
                return "Flamethrower";
        }
        return "Gun";
    }

    /// <summary>
    /// Names the magazine or pack for nine of the ammo types. FlameThrowerAmmo,
    /// HighCaliberRifleAmmo and MinigunAmmo, which IsAmmo also counts as ammo, fall through to
    /// "Generic Mag", as does any non-ammo type.
    /// </summary>
    public static string ToPrettyBulletAmmoType(this ItemType bulletItemType)
    {
        switch (bulletItemType)
        {
            case ItemType.NailGunAmmo:
                return "Nail Gun Magazine";
            case ItemType.PocketHandgunAmmo:
                return "Pocket Handgun Ammo";
            case ItemType.RevolverAmmo:
                return "Revolver Moon Clip";
            case ItemType.PistolAmmo:
                return "Pistol Magazine";
            case ItemType.SmgAmmo:
                return "Smg Magazine";
            case ItemType.ShotgunAmmo:
                return "Shotgun Shells";
            case ItemType.CarbineAmmo:
                return "Carbine Magazine";
            case ItemType.GrenadeLauncherAmmo:
                return "AA Shells";
            case ItemType.RocketLauncherAmmo:
                return "Rocket Propelled Grenades";
        }
        return "Generic Mag";
    }

    /// <summary>
    /// Calibre labels for the same nine ammo types. Every other value returns "Generic Mag", the
    /// same fallback as the magazine names.
    /// </summary>
    public static string ToPrettyBulletAmmoTypeName(this ItemType bulletItemType)
    {
        switch (bulletItemType)
        {
            case ItemType.NailGunAmmo:
                return "Nail";
            case ItemType.PocketHandgunAmmo:
                return ".22";
            case ItemType.RevolverAmmo:
                return ".357";
            case ItemType.PistolAmmo:
                return "9mm";
            case ItemType.SmgAmmo:
                return "9x19";
            case ItemType.ShotgunAmmo:
                return "12ga";
            case ItemType.CarbineAmmo:
                return "5.56";
            case ItemType.GrenadeLauncherAmmo:
                return "40mm";
            case ItemType.RocketLauncherAmmo:
                return "93mm";
        }
        return "Generic Mag";
    }

    /// <summary>
    /// Ammo is handled first, so an ammo type never reaches the switch below. For example,
    /// ShotgunAmmo returns "Shotgun Shells", not its enum name.
    /// </summary>
    public static string ToPrettyString(this ItemType itemType)
    {
        //Ammo
        if (itemType.IsAmmo())
        {
            return itemType.ToPrettyBulletAmmoType();
        }

        switch (itemType)
        {
            case ItemType.GunAttachment:
                return "Gun Barrel Attachment";
            case ItemType.GunSight:
                return "Gun Sight";
            case ItemType.Gun:
                return "Primary Gun";

            case ItemType.Parabolic:
                return "Parabolic Microphone";
            case ItemType.Thermal:
                return "Thermal Scanner";

            case ItemType.ArmourAttachment:
                return "Armour Attachment";
            case ItemType.BootsAttachment:
                return "Boots Attachment";
            case ItemType.Lense:
                return "Headgear Attachment";

            case ItemType.FakeItem:
                return "Misc";
            case ItemType.BossTrap:
                return "Large Trap";

            case ItemType.ExtraGear:
                return "Extra Gear";
            case ItemType.Stimpack:
                return "Stim";

            // Any item type without a custom label shows its raw enum name.
            default:
                return itemType.ToString();
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry whose surfaceInfoEvent matches, in list order, so
    /// with duplicates the earlier entry wins. Returns null when nothing matches; a null list
    /// throws when foreach starts.
    /// </summary>
    public static SurfaceInfoEventData FindSurfaceInfoEventData(this List<SurfaceInfoEventData> surfaceInfoEventDatas, SurfaceInfoEvents surfaceInfoEvent)
    {
        foreach (SurfaceInfoEventData eventData in surfaceInfoEventDatas)
        {
            if (eventData.surfaceInfoEvent == surfaceInfoEvent)
            {
                return eventData;
            }
        }
        return null;
    }


    /// <summary>
    /// Chooses the sound played when an item is dropped into the inventory. It first tests the item
    /// type and then, for guns, armour and bullets, the subtype on the concrete stats class. Guns
    /// and bullets share one mapping: Pistol and NailGun share the pistol sound, and any gun type
    /// not listed also uses the pistol sound.
    /// </summary>
    public static MyAudioEventData GetInventoryDropSound(this ItemStats itemStats)
    {
        if (itemStats.itemType == ItemType.Gun || itemStats.itemType == ItemType.Sidearm)
        {
            // Both Gun and Sidearm items are cast to GunStats, so items of these types must be
            // GunStats instances or the cast throws InvalidCastException.
            GunStats gunStats = (GunStats)itemStats;
            if (gunStats.gunType == GunType.Pistol || gunStats.gunType == GunType.NailGun)
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventoryPistol;
            }
            else if (gunStats.gunType == GunType.Revolver)
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventoryRevolver;
            }
            else if (gunStats.gunType == GunType.Smg)
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventorySmg;
            }
            else if (gunStats.gunType == GunType.Shotgun)
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventoryShotgun;
            }
            else if (gunStats.gunType == GunType.Carbine)
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventoryCarbine;
            }
            else
            {
                return Singleton<AudioEventData>.instance.DroppedGunInInventoryPistol;
            }
        }
        else if (itemStats.itemType == ItemType.Headgear)
        {
            return Singleton<AudioEventData>.instance.DroppedHeadgearInInventory;
        }
        else if (itemStats.itemType == ItemType.Armour)
        {
            // Armour items must be ArmorStats. Armor types other than Light and Heavy fall back to
            // the light sound.
            ArmorStats armorStats = (ArmorStats)itemStats;
            if (armorStats.armorType == ArmorType.Light)
            {
                return Singleton<AudioEventData>.instance.DroppedArmorInInventoryLight;
            }
            else if (armorStats.armorType == ArmorType.Heavy)
            {
                return Singleton<AudioEventData>.instance.DroppedArmorInInventoryHeavy;
            }
            else
            {
                return Singleton<AudioEventData>.instance.DroppedArmorInInventoryLight;
            }
        }
        else if (itemStats.itemType == ItemType.Boots)
        {
            return Singleton<AudioEventData>.instance.DroppedBootsInInventory;
        }
        else if(itemStats.itemType == ItemType.Emf)
        {
            return Singleton<AudioEventData>.instance.DroppedEmfInInventory;
        }
        else if(itemStats.itemType == ItemType.Parabolic)
        {
            return Singleton<AudioEventData>.instance.DroppedParabolicInInventory;
        }
        else if (itemStats.itemType == ItemType.Thermal)
        {
            return Singleton<AudioEventData>.instance.DroppedThermalInInventory;
        }
        else if (itemStats.IsBulletItemType())
        {
            BulletStats bulletStats = (BulletStats)itemStats;
            if (bulletStats.gunType == GunType.Pistol || bulletStats.gunType == GunType.NailGun)
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventoryPistol;
            }
            else if (bulletStats.gunType == GunType.Revolver)
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventoryRevolver;
            }
            else if (bulletStats.gunType == GunType.Smg)
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventorySmg;
            }
            else if (bulletStats.gunType == GunType.Shotgun)
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventoryShotgun;
            }
            else if (bulletStats.gunType == GunType.Carbine)
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventoryCarbine;
            }
            else
            {
                return Singleton<AudioEventData>.instance.DroppedBulletsInInventoryPistol;
            }
        }            
        // Every item type that no branch above handles gets the generic drop sound.
        return Singleton<AudioEventData>.instance.DroppedGenericInInventory;
    }

    /// <summary>
    /// Sorts boss enemies into families. Four types are Poltergeists and four are Shapeshifters,
    /// and every other EnemyType, including any added later, is reported as Demons.
    /// </summary>
    public static FamilyTraitAttribute GetFamilyType(this EnemyType enemyType)
    {
        switch (enemyType)
        {
            case EnemyType.Banshee:
            case EnemyType.Kelpie:
            case EnemyType.Shadow:
            case EnemyType.Nightmare:
                return FamilyTraitAttribute.Poltergeists;

            case EnemyType.Werewolf:
            case EnemyType.Changling:
            case EnemyType.Nosferatu:
            case EnemyType.Wendigo:
                return FamilyTraitAttribute.Shapeshifters;

            default:
                return FamilyTraitAttribute.Demons;
        }
    }

    /// <summary>
    /// Only five boss types have a journal page. Changling, Nosferatu, Wendigo and all others
    /// return FakeItemType.None, so callers must treat None as "no page".
    /// </summary>
    public static FakeItemType ConvertToFakeItemType(this EnemyType enemyType)
    {
        switch (enemyType)
        {
            case EnemyType.Banshee:
                return FakeItemType.JournalBansheePage;
            case EnemyType.Kelpie:
                return FakeItemType.JournalKelpiePage;
            case EnemyType.Shadow:
                return FakeItemType.JournalShadowPage;
            case EnemyType.Nightmare:
                return FakeItemType.JournalNightmarePage;
            case EnemyType.Werewolf:
                return FakeItemType.JournalWerewolfPage;
            default:
                return FakeItemType.None;
        }
    }

    /// <summary>
    /// Journal entries exist only for the six minion types listed. Variants such as Tentaclex2 or
    /// ParasiticCorpse return None.
    /// </summary>
    public static FakeItemType ConvertToFakeItemType(this EnemyMinionType minionType)
    {
        switch (minionType)
        {
            case EnemyMinionType.Spiderling:
                return FakeItemType.JournalSpiderlingEntry;
            case EnemyMinionType.BloodCrawler:
                return FakeItemType.JournalCrawlerEntry;
            case EnemyMinionType.Ghoul:
                return FakeItemType.JournalGhoulEntry;
            case EnemyMinionType.Spider:
                return FakeItemType.JournalSpiderEntry;
            case EnemyMinionType.Tentacle:
                return FakeItemType.JournalTentacleEntry;
            case EnemyMinionType.ShadowBeast:
                return FakeItemType.JournalShadowBeastEntry;                

            default:
                return FakeItemType.None;
        }
    }    

    /// <summary>
    /// Looks up the display name in the job type infos from the game settings. When no info matches
    /// the reward type, the enum name is returned instead.
    /// </summary>
    public static string ToPrettyString(this MissionRewardType rewardType)
    {
        JobSelectionMissionRewardTypeInfo missionRewardTypeInfo = Singleton<GameSettings>.instance.JobTypeInfos.FirstOrNull(x => x.missionRewardType == rewardType);
        if (missionRewardTypeInfo != null)
        {
            return missionRewardTypeInfo.rewardName;
        }

        return rewardType.ToString();
    }

    /// <summary>
    /// Short stat labels, for example for stat rows. Damage and BonusDamage both read "Gun damage",
    /// FeedbackOnShot reads "Recoil" and LootFind reads "Treasure Find". Any unlisted stat shows
    /// its enum name.
    /// </summary>
    public static string ToPrettyString(this BonusStatType bonusStatType)
    {
        string niceString = string.Empty;
        if(bonusStatType == BonusStatType.Damage || bonusStatType == BonusStatType.BonusDamage)
        {
            niceString = "Gun damage";
        }        
        else if(bonusStatType == BonusStatType.TrapDamage_absolute)
        {
            niceString = "Trap damage";
        }
        else if (bonusStatType == BonusStatType.TrapDuration_absolute)
        {
            niceString = "Trap duration";
        }
        else if (bonusStatType == BonusStatType.TrapEffectDuration_absolute)
        {
            niceString = "Trap effect duration";
        }
        else if (bonusStatType == BonusStatType.TrapRangeIncrease_absolute)
        {
            niceString = "Trap range increase";
        }
        else if (bonusStatType == BonusStatType.DodgeWindow)
        {
            niceString = "Dodge Window";
        }
        else if (bonusStatType == BonusStatType.DodgeSpeed)
        {
            niceString = "Dodge Speed";
        }
        else if (bonusStatType == BonusStatType.DodgeLength)
        {
            niceString = "Dodge Length";
        }
        else if (bonusStatType == BonusStatType.Accuracy)
        {
            niceString = "Accuracy";
        }
        else if (bonusStatType == BonusStatType.ReloadRate)
        {
            niceString = "Reload Rate";
        }
        else if (bonusStatType == BonusStatType.VisualGadgetBonus)
        {
            niceString = "Visual Gadget Range";
        }
        else if (bonusStatType == BonusStatType.AudioGadgetBonus)
        {
            niceString = "Audio Gadget Range";
        }
        else if (bonusStatType == BonusStatType.AudioGadgetReliability)
        {
            niceString = "Audio Gadget Reliability";
        }
        else if (bonusStatType == BonusStatType.VisualGadgetReliability)
        {
            niceString = "Visual Gadget Reliability";
        }
        else if (bonusStatType == BonusStatType.LootFind)
        {
            niceString = "Treasure Find";
        }
        else if (bonusStatType == BonusStatType.ExpGain)
        {
            niceString = "Experience Gain";
        }
        else if (bonusStatType == BonusStatType.ReloadRatePenalty)
        {
            niceString = "Reload Rate Penalty";
        }
        else if (bonusStatType == BonusStatType.GrenadeDamage)
        {
            niceString = "Grenade Damage";
        }
        else if (bonusStatType == BonusStatType.RegenerateLifeOverTime)
        {
            niceString = "Life Regeneration";
        }
        else if (bonusStatType == BonusStatType.KelpieIceProtection)
        {
            niceString = "Ice Resistance";
        }
        else if (bonusStatType == BonusStatType.GasResistance)
        {
            niceString = "Gas Resistance";
        }
        else if (bonusStatType == BonusStatType.SonicResistance)
        {
            niceString = "Sonic Resistance";
        }
        else if (bonusStatType == BonusStatType.Resistance)
        {
            niceString = "Resistance";
        }
        else if (bonusStatType == BonusStatType.NightVision)
        {
            niceString = "Nightvision";
        }
        else if (bonusStatType == BonusStatType.FeedbackOnShot)
        {
            niceString = "Recoil";
        }
        else if (bonusStatType == BonusStatType.MedkitHealSpeed)
        {
            niceString = "Heal Rate";
        }
        else
        {
            niceString = bonusStatType.ToString();
        }  

        return niceString;
    }

    /// <summary>
    /// Six player stats get labels, for example Armour is spelled "Armor". Any other value returns
    /// its enum name.
    /// </summary>
    public static string ToPrettyString(this PlayerStatType playerStatType)
    {
        string niceString = string.Empty;

        if (playerStatType == PlayerStatType.Armour)
        {
            niceString = "Armor";
        }
        else if (playerStatType == PlayerStatType.Health)
        {
            niceString = "Health";
        }
        else if (playerStatType == PlayerStatType.Damage)
        {
            niceString = "Damage";
        }
        else if (playerStatType == PlayerStatType.Stability)
        {
            niceString = "Stability";
        }
        else if (playerStatType == PlayerStatType.ExpGain)
        {
            niceString = "Exp Gain";
        }
        else if (playerStatType == PlayerStatType.LootFind)
        {
            niceString = "Loot Find";
        }
        else
        {
            niceString = playerStatType.ToString();
        }

        return niceString;
    }

    /// <summary>
    /// Returns true if they are the same in terms of clue type and value
    /// The difference between this method and the other IsEqual is it ignores the special clue stuff
    /// </summary>
    /// <param name="clueStats1"></param>
    /// <param name="clueStats2"></param>
    /// <returns></returns>
    public static bool IsEqual(this ClueStats clueStats1, ClueStats clueStats2)
    {
        // Different clue categories are never equal, so the per-category comparison below only
        // runs when both clues share a ClueType.
        if (clueStats1.ClueType != clueStats2.ClueType)
        {
            return false;
        }

        switch (clueStats1.ClueType)
        {
            case ClueType.Clue:
                // For ordinary clues, the family must match first. Then only the subtype field
                // that belongs to that family is compared. For example, two Blood clues compare
                // only BloodClueType, whatever their Evp fields hold.
                if (clueStats1.FamilyType != clueStats2.FamilyType)
                {
                    return false;
                }
                else
                {
                    switch (clueStats1.FamilyType)
                    {
                        case ClueFamilyType.Blood:
                            return clueStats1.BloodClueType == clueStats2.BloodClueType;
                        case ClueFamilyType.Ectoplasm:
                            return clueStats1.EctoplasmClueType == clueStats2.EctoplasmClueType;
                        case ClueFamilyType.Evp:
                            return clueStats1.EvpClueType == clueStats2.EvpClueType;
                        case ClueFamilyType.Pathology:
                            return clueStats1.PathologyClueType == clueStats2.PathologyClueType;
                        case ClueFamilyType.Structural:
                            return clueStats1.StructuralClueType == clueStats2.StructuralClueType;
                        case ClueFamilyType.Symbol:
                            return clueStats1.SymbolClueType == clueStats2.SymbolClueType;
                    }
                }
                // A Clue whose family is not one of the six listed leaves the inner switch and
                // ends up returning false.
                break;
            case ClueType.Evidence:
                return clueStats1.ClueEvidenceType == clueStats2.ClueEvidenceType;
            case ClueType.Item:
                return clueStats1.ClueItemType == clueStats2.ClueItemType;
        }

        // Reached for the unhandled family case above and for any ClueType other than Clue,
        // Evidence or Item. Such pairs count as unequal even when they are the same object.
        return false;
    }

    /// <summary>
    /// This method checks if the family and pretty name are the same
    /// </summary>
    /// <param name="clueStats1"></param>
    /// <param name="clueStats2"></param>
    /// <returns></returns>
    public static bool MatchesNameType(this ClueStats clueStats1, ClueStats clueStats2)
    {
        // Two clues match when they share a family and their Keyword strings are equal. The string
        // comparison is exact and case-sensitive, and two null keywords also count as equal.
        if (clueStats1.FamilyType != clueStats2.FamilyType)
        {
            return false;
        }

        return clueStats1.Keyword == clueStats2.Keyword;
    }

    /// <summary>
    /// Only the three scanner kinds convert. Any other value throws a UnityException that names the
    /// value.
    /// </summary>
    public static ItemType ToItemType(this ScannerType scannerType)
    {
        switch (scannerType)
        {
            case ScannerType.Emf:
                return ItemType.Emf;
            case ScannerType.Parabolic:
                return ItemType.Parabolic;
            case ScannerType.Thermal:
                return ItemType.Thermal;
        }
        throw new UnityException("Can't convert " + scannerType + " to item type");
    }

    /// <summary>
    /// Inverse direction for the three scanner item types. Parabolic maps to ParabolicMic and
    /// Thermal to ThermalScanner, and any other item type throws.
    /// </summary>
    public static InvestigationClueType ToClueType(this ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Emf:
                return InvestigationClueType.Emf;
            case ItemType.Parabolic:
                return InvestigationClueType.ParabolicMic;
            case ItemType.Thermal:
                return InvestigationClueType.ThermalScanner;
        }
        throw new UnityException("Can't convert " + itemType + " to clue type");
    }

    /// <summary>
    /// Maps equippable items to the body slot they occupy, with guns going to the left hand. Any
    /// other item type throws, Sidearm included.
    /// </summary>
    public static TorsoPosition ToTorsoPosition(this ItemType itemType)
    {

        switch (itemType)
        {
            case ItemType.Gun:
                return TorsoPosition.LeftHand;
            case ItemType.Armour:
                return TorsoPosition.Chest;
            case ItemType.Headgear:
                return TorsoPosition.Head;
            case ItemType.Boots:
                return TorsoPosition.Feet;
        }
        throw new UnityException("Can't convert " + itemType + " to torso position");
    }

    /// <summary>
    /// Swaps the values on each axis: North and South, East and West. Any value outside these four
    /// throws.
    /// </summary>
    public static CardinalDirection Opposite(this CardinalDirection direction)
    {
        switch (direction)
        {
            case CardinalDirection.North:
                return CardinalDirection.South;
            case CardinalDirection.South:
                return CardinalDirection.North;
            case CardinalDirection.East:
                return CardinalDirection.West;
            case CardinalDirection.West:
                return CardinalDirection.East;
            default:
                throw new UnityException("No opposite of direction: " + direction);
        }
    }

    /// <summary>
    /// Rotates a quarter turn: North, East, South, West, then back to North. Applying it twice
    /// gives the same result as Opposite, for example North twice gives South.
    /// </summary>
    public static CardinalDirection NextClockwise(this CardinalDirection direction)
    {
        switch (direction)
        {
            case CardinalDirection.North:
                return CardinalDirection.East;
            case CardinalDirection.South:
                return CardinalDirection.West;
            case CardinalDirection.East:
                return CardinalDirection.South;
            case CardinalDirection.West:
                return CardinalDirection.North;
            default:
                throw new UnityException("No next direction of: " + direction);
        }
    }


    /// <summary>
    /// Case-sensitive exact match of valueName against the blackboard's variable names, using a
    /// linear scan of the list built from them.
    /// </summary>
    public static bool HasValue(this NodeCanvas.Framework.Blackboard blackboard, string valueName)
    {
        return blackboard.GetVariableNames().ToList().Exists(x => x == valueName);
    }

    /// <summary>
    /// Better check since these can be part of a bigger object
    /// </summary>
    /// <param name="go"></param>
    public static ObjectType GetObjectType(this GameObject go)
    {
        // Utility boxes are checked before clues because a box may also carry a ClueMono on
        // itself, a parent or a child. GetClueMono searches all of these, and Unity's bool
        // conversion treats a missing component as false.
        if (go.GetComponent<ElectricalBox>() || go.GetComponent<GasBox>() || go.GetComponent<StorageBox>())
        {
            if (go.GetClueMono())
            {
                //This is only special if we are using a scanner or blacklight
                if (Singleton<PlayerController>.instance.IsUsingScanner() || Singleton<PlayerController>.instance.IsUsingBlacklight())
                {
                    return ObjectType.Clue;
                }
            }
            // A box with a clue reports as UtilityBox unless the player is using a scanner or
            // blacklight at this moment, so the result for the same object can change from frame
            // to frame.
            return ObjectType.UtilityBox;
        }
        else if (go.GetClueMono())
        {
            return ObjectType.Clue;
        }
        else if (go.CompareTag(Tags.CarInventory))
        {
            return ObjectType.CarInventory;
        }
        else if (go.GetComponent<TrapItemMono>())
        {
            return ObjectType.TrapItem;
        }
        else if (go.GetComponent<TriggerMono>())
        {
            // A TriggerMono of any other trigger type ends the chain here, so Unknown is returned
            // even if a DoorObject or NPC controller sits above it.
            TriggerMono triggerMono = go.GetComponent<TriggerMono>();
            if (triggerMono.triggerType == TriggerType.BlacklightClueHint)
            {
                return ObjectType.BlacklightClueHint;
            }
        }
        else if (go.GetComponentInParent<DoorObject>())
        {
            return ObjectType.Door;
        }
        else if (go.GetComponentInParent<NpcEnvironmentController>())
        {
            return ObjectType.NPC;
        }

        return ObjectType.Unknown;
    }


    /// <summary>
    /// Reads the boss color from the currently loaded enemy config.
    /// </summary>
    public static Color ToColor(this EnemyType enemyType)
    {
        return ConfigData.enemyConfig.GetBossEnemyStats(enemyType).color;
    }

    public static Color ToEditorColor(this EnemyType enemyType)
    {
        // Replaces the shared ConfigData.enemyConfig with a new EnemyConfig before reading it, so
        // every later user of ConfigData.enemyConfig, including ToColor, sees the new instance.
        ConfigData.enemyConfig = new EnemyConfig();
        return ConfigData.enemyConfig.GetBossEnemyStats(enemyType).color;
    }

    /// <summary>
    /// Produces key labels for prompts. Most keys give their enum name in capitals, for example
    /// Space gives "SPACE". Number-row keys drop the prefix, and the three mouse buttons use
    /// lowercase click words.
    /// </summary>
    public static string ToPrettyString(this KeyCode keyCode)
    {
        string keyControlName = keyCode.ToString().ToUpper();
        switch (keyCode)
        {
            case KeyCode.Alpha0:
            case KeyCode.Alpha1:
            case KeyCode.Alpha2:
            case KeyCode.Alpha3:
            case KeyCode.Alpha4:
            case KeyCode.Alpha5:
            case KeyCode.Alpha6:
            case KeyCode.Alpha7:
            case KeyCode.Alpha8:
            case KeyCode.Alpha9:
                // The prefix is five characters long, so for example "Alpha7" becomes "7".
                keyControlName = keyCode.ToString().Remove(0, 5);       //remove the "Alpha" bit
                break;
            case KeyCode.Mouse0:
                keyControlName = "left-click";
                break;
            case KeyCode.Mouse1:
                keyControlName = "right-click";
                break;
            case KeyCode.Mouse2:
                keyControlName = "middle-click";
                break;
        }

        return keyControlName;
    }


    /// <summary>
    /// Finds the highlight component for a hit object. It first walks from the object up through
    /// its parents and stops at the first match. If none of those has the interface, it searches
    /// the object's descendants, inactive ones included, and returns the first in hierarchy order.
    /// Returns null when neither search finds one.
    /// </summary>
    public static IHighlightableObject GetHighlightableObject(this GameObject go)
    {
        Transform transform = go.transform;
        IHighlightableObject highlightableObject = go.GetComponent<IHighlightableObject>();
        // Each step moves to the parent first and then reads that parent's component. The loop
        // stops at the root, or as soon as a component is found.
        for (; highlightableObject == null && transform.parent != null; transform = transform.parent, highlightableObject = transform.GetComponent<IHighlightableObject>())
        {
            //This is fine! We just move up until we find a transform with this script
        }

        //If it is still null, search the children
        if (highlightableObject == null)
        {
            // GetComponentsInChildren with true includes inactive objects and lists go itself
            // first, so go is checked again before its children.
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (t.GetComponent<IHighlightableObject>() != null)
                {
                    highlightableObject = t.GetComponent<IHighlightableObject>();
                    break;
                }
            }
        }

        return highlightableObject;
    }

    /// <summary>
    /// Sometimes the clue mono is a child of the gameobject we are inspecting
    /// This method manages that
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static ClueMono GetClueMono(this GameObject go)
    {
        Transform transform = go.transform;
        ClueMono clueMono = go.GetComponent<ClueMono>();
        for (; clueMono == null && transform.parent != null; transform = transform.parent, clueMono = transform.GetComponent<ClueMono>())
        {
            //This is fine! We just move up until we find a transform with this script
        }

        //If it is still null, search the children
        if (clueMono == null)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)){
                if (t.GetComponent<ClueMono>() != null){
                    clueMono = t.GetComponent<ClueMono>();
                    break;
                }
            }
        }

        return clueMono;
    }

    /// <summary>
    /// Sometimes the collider is a child of the gameobject we are inspecting
    /// This method manages that
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static Collider GetCollider(this GameObject go)
    {
        Transform transform = go.transform;
        Collider myCollider = go.GetComponent<Collider>();
        for (; myCollider == null && transform.parent != null; transform = transform.parent, myCollider = transform.GetComponent<Collider>())
        {
            //This is fine! We just move up until we find a transform with this script
        }

        //If it is still null, search the children
        if (myCollider == null)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (t.GetComponent<Collider>() != null)
                {
                    myCollider = t.GetComponent<Collider>();
                    break;
                }
            }
        }

        return myCollider;
    }
}
