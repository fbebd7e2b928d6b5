/*
 * Healing item asset mapped to MedkitItem. Besides the medkit type, it holds separate field groups
 * for health healing, stimpacks and vampiric effects, plus a delay before healing begins and an
 * amount of remaining juice.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Medkit")]
public class MedkitStats : ItemStats
{
    public MedkitType medkitType;


    //Health Heal Stats
    public float totalPercentage;

    public float percentageHealPerSecond;

    //Stamina Heal Stats
    public StimpackType stimpackType;

    public int stimpackNumberUses;

    public float stimpackHealPercentage;
    public float stimpackMaxHealthPercentageReduction;
    public float stimpackUseCooldown;
    public MyAudioEventData stimpackActivationSound;
    public MyAudioEventData stimpackSound;

    //Vampiric Stats
    public float vampiricDamageBonus;

    public bool vampiricInvulnerability;
    public float vampiricDuration;
    public bool vampiricCanKillPlayer;

    public float beginHealDelay;

    public float juiceLeft;

    public override Type GetItemType()
    {
        return typeof(MedkitItem);
    }
}
