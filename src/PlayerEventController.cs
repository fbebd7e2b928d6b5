using System;

using UnityEngine;

public class PlayerEventController : MyEventController
{
    public MyEventData[] genericEvents;

    public delegate void OnDidDodgeAnimationEvent();

    public OnDidDodgeAnimationEvent OnDidDodgeAnimation = delegate { };

    public override void PlayEvent(AnimationEvent animationEvent)
    {
        // First we find out what kind of event we're dealing with:

        MyEvent myEvent = (MyEvent)animationEvent.objectReferenceParameter;

        // Defaults to Default when the event asset's name matches no MyEventType member, so
        // unknown names fall through to the generic lookup.
        MyEventType myEventType = MyEventType.Default;

        // Enum.Parse throws on a name outside the enum, so the IsDefined check has to come first;
        // matching is by the asset's exact name, case included.
        if (Enum.IsDefined(typeof(MyEventType), myEvent.name))
            myEventType = (MyEventType)Enum.Parse(typeof(MyEventType), myEvent.name);

        // After finding the event type we determine which event to execute:

        switch (myEventType)
        {
            case MyEventType.Footstep:
                {
                    // Update terrain type:

                    Singleton<PlayerController>.instance.UpdateSurfaceInfoType();

                    // Check surface, boots, armor:

                    SurfaceInfoEvents surfaceInfoType = Singleton<PlayerController>.instance.IsSprinting() ? SurfaceInfoEvents.Sprint : SurfaceInfoEvents.Walk;

                    // Plain Walk or Sprint is kept when no boots are equipped or the boots type is
                    // neither MilitaryBoots nor Boots.
                    if (Singleton<PlayerController>.instance.GetInventory().HasBootsEquipped())
                    {
                        if (Singleton<PlayerController>.instance.GetInventory().GetBootsType() == BootsType.MilitaryBoots)
                            surfaceInfoType = Singleton<PlayerController>.instance.IsSprinting() ? SurfaceInfoEvents.MilitaryBootsSprint : SurfaceInfoEvents.MilitaryBootsWalk;
                        else if (Singleton<PlayerController>.instance.GetInventory().GetBootsType() == BootsType.Boots)
                            surfaceInfoType = Singleton<PlayerController>.instance.IsSprinting() ? SurfaceInfoEvents.BootsSprint : SurfaceInfoEvents.BootsWalk;
                    }

                    // Armour plays its own sound from the same surface event data, in addition to
                    // the footstep; any armour type other than Heavy is treated as light.
                    if (Singleton<PlayerController>.instance.GetInventory().HasArmorEquipped())
                    {
                        SurfaceInfoEvents armorSfxEvent = Singleton<PlayerController>.instance.IsSprinting() ? SurfaceInfoEvents.LightArmorSprint : SurfaceInfoEvents.LightArmorWalk;
                        if (Singleton<PlayerController>.instance.GetInventory().GetArmorType() == ArmorType.Heavy)
                            armorSfxEvent = Singleton<PlayerController>.instance.IsSprinting() ? SurfaceInfoEvents.HeavyArmorSprint : SurfaceInfoEvents.HeavyArmorWalk;
                        
                        SurfaceInfoEventData armorEventData = Singleton<PlayerController>.instance.currentSurfaceInfoStats.eventData.FindSurfaceInfoEventData(armorSfxEvent);
                        // A surface may not define armour events, so a missing entry is skipped
                        // silently.
                        if (armorEventData != null)
                            HandleExecutingEventData(armorEventData);
                    }

                    SurfaceInfoEventData surfaceEventData = Singleton<PlayerController>.instance.currentSurfaceInfoStats.eventData.FindSurfaceInfoEventData(surfaceInfoType);

                    if (surfaceEventData != null)
                        HandleExecutingEventData(surfaceEventData);

                    break;
                }
            default:
                {
                    bool didFindGenericEvent = false;

                    // Only the first generic event with a matching name runs.
                    foreach (var genericEvent in genericEvents)
                    {
                        if (genericEvent.myEvent.name == myEvent.name)
                        {
                            // We found the generic event.
                            ExecuteEventData(genericEvent);
                            didFindGenericEvent = true;
                            break;
                        }
                    }

                    // The equipped gun gets the raw animation event only when no generic entry
                    // matched; with no gun the event is just logged.
                    if (!didFindGenericEvent)
                    {
                        // If we didn't find the generic event - check if there's a gun attached and
                        // play the event for that one! Will probably find the event there :)

                        if (Singleton<PlayerController>.instance.HasGunEquipped())
                            Singleton<PlayerController>.instance.GetEquippedGun().PlayEvent(animationEvent);
                        else
                            Debug.LogWarning("Didn't find any event data for generic event: " + myEvent.name);
                    }

                    // If the event is of type roll we run a callback for the player controller
                    // to know that the dodge animation has completed.
                    if (myEventType == MyEventType.Roll)
                    {
                        // Runs for every Roll event, whether or not a generic or gun entry was
                        // found, so listeners hear about each roll exactly once per event.
                        OnDidDodgeAnimation();

                        // Determine which roll sfx to play.
                        MyAudioEventData audioEvent = null;

                        if (Singleton<PlayerController>.instance.GetInventory().HasArmorEquipped())
                        {
                            if (Singleton<PlayerController>.instance.GetInventory().GetArmorType() == ArmorType.Heavy)
                                audioEvent = Singleton<AudioEventData>.instance.RollHeavyArmor;
                            else if (Singleton<PlayerController>.instance.GetInventory().GetArmorType() == ArmorType.Light)
                                audioEvent = Singleton<AudioEventData>.instance.RollLightArmor;
                        }

                        // audioEvent stays null with no armour or an armour type other than Heavy
                        // or Light, and is passed on as null in that case.
                        PlayAudioEvent(audioEvent, new Vector3());
                    }

                    break;
                }
        }
    }

    private void HandleExecutingEventData(SurfaceInfoEventData eventData)
    {
        // First we play all the audio clips:

        eventData.PlayAudioEvents(transform.position, 1.0f);

        // Then we spawn all prefabs at this transform's position, with the rotation
        // determined by this transform and not by the event.

        foreach (var spawnData in eventData.spawnData)
        {
            if (spawnData == null) continue;
            // Effects face along the negative up axis of this transform, so for example a footstep
            // dust prefab points down into the ground.
            Instantiate(spawnData.prefab, transform.position, Quaternion.LookRotation(-transform.up));
        }
    }
}
