/*
 * Ammunition asset naming its bullet type, the gun type it fits and the enemy types it affects;
 * GetItemType returns null.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Bullet")]
public class BulletStats : ItemStats
{
    public Sprite ammoSprite;
    public BulletType bulletType;
    public GunType gunType;
    public EnemyType effectiveness;

    public override Type GetItemType()
    {
        return null;
    }
}
