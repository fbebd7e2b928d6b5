/*
 * Torch asset with reliability, flashlight and general ranges, a blacklight equip delay and two
 * blacklight audio events, mapped to TorchItem.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Torch")]
public class TorchStats : ItemStats
{
    public float reliability;
    public float flashlightRange;
    public float range;
    public float blacklightEquipDelay;

    public MyAudioEventData blacklightStartingAudio;
    public MyAudioEventData blacklightScanningAudio;

    public override Type GetItemType()
    {
        return typeof(TorchItem);
    }
}
