using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the data that gets loaded from the thing
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Skills/Skill Upgrade")]
public class SkillUpgradeStats : ScriptableObject
{
    public string id;
    public string name; //name we use for text
    [Multiline]
    public string description;
    public Sprite icon;
    public int levelRequired;
    /// <summary>
    /// -1 means the skill is free.
    /// </summary>
    public int pointsRequired; //this is how much how many points it needs to buy. if its -1,  its free

    public bool cantUnlearnSkill; //if this is true, they cant unlearn it once they've purchased it.

    public List<BonusStat> buffs;

    /// <summary>
    /// A non-empty description wins; each of its lines gets a bullet and a trailing newline.
    /// Otherwise one bullet per buff, with no newline after the last one.
    /// </summary>
    public string GetDescription()
    {
        if (description != null && description.Length > 0)
        {
            //any time a newline is added, we add a • when getting the string
            string result = string.Empty;
            // Splits on '\n' only, so a '\r' from Windows line endings stays at the end of each
            // line.
            var descriptionList = description.Split('\n');
            foreach (var str in descriptionList)
            {
                result += "• ";
                result += str;
                result += "\n";
            }
            return result;
        }
        else
        {
            string result = string.Empty;
            for (int i = 0; i < buffs.Count; i++)
            {
                result += "• ";
                result += buffs[i].GetPrettyBuffString();
                if (i < buffs.Count - 1)
                {
                    result += "\n";
                }
            }
            return result;
        }
    }

    public bool IsAllowedToUnlearnSkill()
    {
        return !cantUnlearnSkill;
    }

    /// <summary>
    /// Compares ids only, so two assets sharing an id count as the same skill. A null argument
    /// throws.
    /// </summary>
    public bool IsEqualTo(SkillUpgradeStats skillUpgradeStats)
    {
        return id == skillUpgradeStats.id;
    }
}
