/*
 * Asset grouping player animation clips for dodging, reloading and shotgun firing and bolt action,
 * with slow variants for carbine and shotgun reloads. GunStats refers to one through
 * playerAnimationConfig.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Player Animation Config")]
public class PlayerAnimationConfig : ScriptableObject
{
    public AnimationClip dodgeAction;
    public AnimationClip revolverReload;
    public AnimationClip pistolReload;
    public AnimationClip carbineReload;
    public AnimationClip carbineReloadSlow;
    public AnimationClip shotgunClipReload;
    public AnimationClip shotgunClipReloadSlow;
    public AnimationClip shotgunSingleReload;
    public AnimationClip shotgunSingleReloadSlow;
    public AnimationClip shotgunBoltAction;
    public AnimationClip shotgunFire;
}
