/*
 * Gun asset mapped to GunItem. It holds firing, reload, spread, recoil, audio, projectile and
 * animation settings. GetDps gives a damage rate that ignores reloading, while GetTrueDps averages
 * one full clip plus one reload. Shotgun, CombatShotgun and HighCaliberRifle are treated as
 * bolt-and-pellet guns in both methods and in IsRifle.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Gun")]
public class GunStats : ItemStats
{
    public PlayerAnimationConfig playerAnimationConfig;
    public GunType gunType;
    public GunMode gunMode;
    public GunReloadType gunReloadType;
    public ItemType gunAmmoItemType;
    public GunRangeType gunRange;
    public float damage;
    public int burstFireAmount;
    public float fireRate;
    public float pelletsPerShot;
    public int clipSize;

    public int maxAmmo;
    public float reloadRate;
    public float accuracy;
    public float baseSpread;
    public float precisionSpread;
    public float equipDelay;
    public float postShotBoltTime;
    public float killingShotForce;
    public float recoilDamage;
    public float recoilForce;
    public float recoilDuration;

    public MyAudioEventData equipGunAudioEvent;
    public bool useSingleFireAudio;
    public MyAudioEventData fireAudioEvent;
    public MyAudioEventData firePinAudioEvent;
    public MyAudioEventData automaticFireFirstAudioEvent;
    public MyAudioEventData automaticFireTailAudioEvent;
    public MyAudioEventData reloadAudioEvent;
    public MyAudioEventData emptyClipFireAudio;

    public GameObject bulletEjectorPrefab;

    public bool isTwoHanded;

    //Projectile Type Weapons

    public bool useProjectile;
    public GameObject projectileAmmoPrefab;
    public float projectileForce;
    public float projectileExplosionDelay;
    public float projectileExplosionRadius;
    public GameObject projectileExplosionPrefab;
    public MyAudioEventData projectileExplosionAudio;
    public MyEventData[] animationEvents;
    
    public GameObject flamethrowerAmmoPrefab;

    public float storeItemXOffset;
    
    [EnumMultiSelectFlags] public EnemyMinionType selectedKillShotMinionTypes;

    public float GetDps()
    {
        // fireRate acts as the time per shot: fireRate 0.5 with damage 10 gives 20. A fireRate of
        // zero yields float infinity rather than an exception.
        float dps = (1 / fireRate) * damage;

        if (gunType == GunType.Shotgun || gunType == GunType.CombatShotgun || gunType == GunType.HighCaliberRifle)
        {
            // Bolt time is added to each shot, and each pellet counts: fireRate 0.8,
            // postShotBoltTime 0.2, damage 5 and 8 pellets give 1/1.0*5*8 = 40.
            dps = (1 / (fireRate + postShotBoltTime)) * damage;
            dps *= pelletsPerShot;
        }

        return dps;
    }

    public float GetTrueDps()
    {
        if (gunType == GunType.Shotgun || gunType == GunType.CombatShotgun || gunType == GunType.HighCaliberRifle)
        {
            // Example: damage 5, 8 pellets, clipSize 4, fireRate 0.8, bolt 0.2 and reloadRate 2
            // give 160/(4*1.0+2), about 26.7.
            return (damage * pelletsPerShot * clipSize) / ((clipSize * (fireRate + postShotBoltTime)) + reloadRate);
        }

        // Example: damage 10, clipSize 10, fireRate 0.1 and reloadRate 1 give 100/(1+1) = 50.
        return (damage * clipSize) / ((clipSize * fireRate) + reloadRate);
    }

    public bool IsMachineGun()
    {
        return gunType == GunType.Smg || gunType == GunType.Carbine || gunType == GunType.Minigun;
    }

    public bool IsRifle()
    {
        // Tests the same three gun types that GetDps and GetTrueDps treat as bolt-and-pellet guns,
        // including both shotguns.
        return gunType == GunType.Shotgun || gunType == GunType.CombatShotgun || gunType == GunType.HighCaliberRifle;
    }

    public override Type GetItemType()
    {
        return typeof(GunItem);
    }
}
