/*
 * Parabolic microphone asset with reliability, range and equip delay, mapped to ParabolicMicItem
 * by GetItemType.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Parabolic Mic")]
public class ParabolicStats : ItemStats
{
    public float reliability;
    public float range;
    public float equipDelay;

    public override Type GetItemType()
    {
        return typeof(ParabolicMicItem);
    }
}
