/*
 * Asset holding surface event entries. GetBulletCasingHitFromGunStats picks the bullet casing hit
 * entry that matches a gun's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Surface Info")]
public class SurfaceInfoStats : ScriptableObject
{
    public List<SurfaceInfoEventData> eventData;

    public SurfaceInfoEventData GetBulletCasingHitFromGunStats(GunStats gunStats)
    {
        // Pistol, Smg, Shotgun and Carbine each have their own casing event. First throws
        // InvalidOperationException if eventData lacks the wanted entry.
        if (gunStats.gunType == GunType.Pistol)
        {
            return eventData.First(x =>
                x.surfaceInfoEvent == SurfaceInfoEvents.BulletCasingHit_Pistol);
        }
        else if (gunStats.gunType == GunType.Smg)
        {
            return eventData.First(x =>
                x.surfaceInfoEvent == SurfaceInfoEvents.BulletCasingHit_Smg);
        }
        else if (gunStats.gunType == GunType.Shotgun)
        {
            return eventData.First(x =>
                x.surfaceInfoEvent == SurfaceInfoEvents.BulletCasingHit_Shotgun);
        }
        else if (gunStats.gunType == GunType.Carbine)
        {
            return eventData.First(x =>
                x.surfaceInfoEvent == SurfaceInfoEvents.BulletCasingHit_Carbine);
        }

        // Every other gun type falls back to the pistol event, so a Minigun or a CombatShotgun
        // gets BulletCasingHit_Pistol.
        return eventData.First(x => x.surfaceInfoEvent == SurfaceInfoEvents.BulletCasingHit_Pistol);
    }
}
