/*
 * Drives the player's Animator through the integer parameters Mode, State and StateType, along
 * with triggers and an AnimSpeed float. Most public methods set these parameters and then call
 * ForceUpdateAnimator, so the change is evaluated in the same frame. Timed actions (reload, dodge
 * and the post-shot bolt) scale AnimSpeed to clip length divided by the wanted duration, and keep
 * the previous value in oldAnimSpeed so it can be restored. Interrupting reactions stop the bolt
 * coroutine and call RestoreBoltSpeed first. ResetStates returns State and StateType to Idle at
 * the end of the frame. Update eases the aim angle and the Aim layer weight toward their targets.
 * Awake must run first, because it caches the Animator and the config that every other method
 * uses.
 */
using System.Collections;
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{
    private Animator myAnimator;
    private PlayerAnimationConfig playerAnimationConfig;

    [SerializeField] public float dodgeCrossFadeDuration;
    [SerializeField] public bool useStimpackCrossFade;

    /// <summary>
    /// The State and StateType saved by KickDoor and put back by EndKickDoor.
    /// </summary>
    private int oldState;
    private int oldStateType;
    /// <summary>
    /// The AnimSpeed value from before a timed action changed it. Reload, Dodge and the bolt
    /// coroutine each overwrite it, and EndReload, EndDodge and RestoreBoltSpeed write it back.
    /// </summary>
    private float oldAnimSpeed;

    private float currentAimAngle;
    /// <summary>
    /// Set by SetVerticalAim and approached by Update a little each frame, so the AimAngle
    /// parameter moves smoothly instead of jumping.
    /// </summary>
    private float targetAimAngle;

    private float currentAimLayerWeight;
    /// <summary>
    /// The target weight that Update eases the Aim layer toward.
    /// </summary>
    private float targetAimLayerWeight;

    private bool isKicking;
    /// <summary>
    /// Callback stored by KickDoor and invoked by DidKickDoor at the moment of the kick.
    /// </summary>
    private System.Action onKickedDoor;

    private Coroutine boltAnimationCoroutine;
    /// <summary>
    /// True while the bolt coroutine has replaced AnimSpeed. RestoreBoltSpeed uses this flag so it
    /// only writes oldAnimSpeed back when the bolt speed is actually in effect.
    /// </summary>
    private bool boltSpeedActive;
    private Coroutine resetStatesCoroutine;

    public void SetLayerWeight(string layerName, float weight)
    {
        // The easing starts from the layer's real current weight. Update then writes the eased
        // value to the layer named Aim.
        currentAimLayerWeight = myAnimator.GetLayerWeight(myAnimator.GetLayerIndex(layerName));
        targetAimLayerWeight = weight;
    }

    public void SetVerticalAim(float value)
    {
        // The easing starts from the animator's current AimAngle, not from a stale cached value.
        currentAimAngle = myAnimator.GetFloat("AimAngle");
        targetAimAngle = value;
    }

    public void EquipRadar()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.UseRadar);
        SetAnimatorStateType((int)PlayerAnimationControllerUseType.DefensiveInteractionLoop);

        // NOTE: necessary to do force update so we don't see a 1 frame delay when switching to a gun from this state.
        ForceUpdateAnimator();
    }

    public void UnequipRadar()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void UseMedkit(MedkitType medkitType)
    {
        if (useStimpackCrossFade && medkitType == MedkitType.Stimpack)
        {
            // This plays the clip directly on the Defensive layer with a 0.1 second fade,
            // bypassing the State and StateType parameters.
            myAnimator.CrossFade("Heal Injection", 0.1f, myAnimator.GetLayerIndex("Defensive"));
        }
        else
        {
            SetAnimatorState(medkitType == MedkitType.Stimpack ?
                        (int)PlayerAnimationControllerStates.UseStimpack : (int)PlayerAnimationControllerStates.UseMedkit);

            SetAnimatorStateType((int)PlayerAnimationControllerUseType.UseMedkit);

            ForceUpdateAnimator();

            // A stimpack schedules a return to Idle at the end of the frame, once the animator has
            // taken the transition. A medkit stays in its state until UnequipMedkit.
            if(medkitType == MedkitType.Stimpack)
                ResetStates();
        }
    }

    public void UnequipMedkit()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void EquipEmf()
    {
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseEMF);

        ForceUpdateAnimator();
    }

    public void UnequipEmf()
    {
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseLocomotionOnly);

        ForceUpdateAnimator();
    }

    public void ShowMuzzleFlash()
    {
        // To avoid needing to reference each individual controller on individual gun and handling this individually, just singleton that shit.
        Singleton<PlayerController>.instance.GetEquippedGun().ShowMuzzleFlash();
    }

    public void ShootGun(GunStats gunStats)
    {
        // State is reset to Idle before the Fire trigger, so the shot plays from a neutral state
        // instead of over whatever action was running.
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        myAnimator.SetTrigger("Fire");

        ForceUpdateAnimator();
        // The bolt animation only runs for guns with a positive post-shot bolt time.
        if (gunStats.postShotBoltTime > 0f)
        {
            // Not sure why, but we might actually need to stop this coroutine early, if for example you fire the gun for the first shot, and then later on fire again before the additive animation is done.
            if(boltAnimationCoroutine != null)
                StopCoroutine(boltAnimationCoroutine);
            // The speed is restored before the new coroutine starts. Otherwise that coroutine
            // would save the bolt speed as oldAnimSpeed and later restore the wrong value.
            RestoreBoltSpeed();

            boltAnimationCoroutine = StartCoroutine(DoBoltAnimationCo(gunStats));
        }
    }

    private void RestoreBoltSpeed()
    {
        if (boltSpeedActive)
        {
            myAnimator.SetFloat("AnimSpeed", oldAnimSpeed);
            boltSpeedActive = false;
        }
    }

    private IEnumerator DoBoltAnimationCo(GunStats gunStats)
    {
        // The speed stays 1 if no clip matches. Otherwise the clip is stretched to fit the bolt
        // time: for example, a 1.2 second clip with a postShotBoltTime of 0.6 plays at speed 2.
        // There is no break, so the last matching clip wins.
        float playSpeed = 1;
        foreach (AnimationClip clip in myAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == gunStats.playerAnimationConfig.shotgunBoltAction.name)
                playSpeed = clip.length / gunStats.postShotBoltTime;
        }

        // The wait lasts fireRate seconds, so the bolt action starts after the shot has played.
        yield return new WaitForSeconds(gunStats.fireRate);

        oldAnimSpeed = myAnimator.GetFloat("AnimSpeed");
        myAnimator.SetFloat("AnimSpeed", playSpeed);
        boltSpeedActive = true;

        SetAnimatorState((int)PlayerAnimationControllerStates.WeaponAction);
        SetAnimatorStateType((int)PlayerAnimationControllerUseType.BoltAction);

        ForceUpdateAnimator();

        // After the bolt time, the player returns to Idle and the saved speed comes back. Stopping
        // the coroutine early skips this step, which is why callers use RestoreBoltSpeed.
        yield return new WaitForSeconds(gunStats.postShotBoltTime);

        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        myAnimator.SetFloat("AnimSpeed", oldAnimSpeed);
        boltSpeedActive = false;

        ForceUpdateAnimator();
    }

    public void EquipGun(GunStats gunStats)
    {
        // The Mode choice depends only on whether the gun is two-handed.
        SetAnimatorMode(gunStats.isTwoHanded ? (int)PlayerAnimationControllerModes.UseTwoHandedGun : (int)PlayerAnimationControllerModes.UseOneHandedGun);

        ForceUpdateAnimator();
    }

    public void UnequipGun()
    {
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseLocomotionOnly);

        ForceUpdateAnimator();
    }

    public void Reload(GunStats gunStats)
    {
        float animSpeedCalc = 1;
        AnimationClip reloadClip = null;
        // The penalty flag decides both the slow clip variant and, further down, the StateType.
        bool usingReloadPenalty = Singleton<PlayerStats>.instance.HasReloadRatePenalty(gunStats);
        // Each gun type maps to a configured clip name. The shotgun family is further split by
        // single-shell or clip reload, and each branch breaks out at its first match.
        foreach (AnimationClip clip in myAnimator.runtimeAnimatorController.animationClips)
        {
            if (gunStats.gunType == GunType.Pistol || gunStats.gunType == GunType.NailGun)
            {
                if (clip.name == gunStats.playerAnimationConfig.pistolReload.name)
                {
                    reloadClip = clip;
                    break;
                }
            }
            else if (gunStats.gunType == GunType.Revolver)
            {
                if (clip.name == gunStats.playerAnimationConfig.revolverReload.name)
                {
                    reloadClip = clip;
                    break;
                }
            }
            else if (gunStats.gunType == GunType.Smg || gunStats.gunType == GunType.Carbine || gunStats.gunType == GunType.Minigun ||
                     gunStats.gunType == GunType.GrenadeLauncher || gunStats.gunType == GunType.FlameThrower || gunStats.gunType == GunType.RocketLauncher)
            {
                if (usingReloadPenalty)
                {
                    if (clip.name == gunStats.playerAnimationConfig.carbineReloadSlow.name)
                    {
                        reloadClip = clip;
                        break;
                    }
                }
                else
                {
                    if (clip.name == gunStats.playerAnimationConfig.carbineReload.name)
                    {
                        reloadClip = clip;
                        break;
                    }
                }
            }
            else if (gunStats.gunType == GunType.Shotgun || gunStats.gunType == GunType.CombatShotgun || gunStats.gunType == GunType.HighCaliberRifle)
            {
                if (gunStats.gunReloadType == GunReloadType.Single)
                {
                    if (usingReloadPenalty)
                    {
                        if (clip.name == gunStats.playerAnimationConfig.shotgunSingleReloadSlow.name)
                        {
                            reloadClip = clip;
                            break;
                        }
                    }
                    else
                    {
                        if (clip.name == gunStats.playerAnimationConfig.shotgunSingleReload.name)
                        {
                            reloadClip = clip;
                            break;
                        }
                    }
                }
                else if (gunStats.gunReloadType == GunReloadType.Clip)
                {
                    if (usingReloadPenalty)
                    {
                        if (clip.name == gunStats.playerAnimationConfig.shotgunClipReloadSlow.name)
                        {
                            reloadClip = clip;
                            break;
                        }
                    }
                    else
                    {
                        if (clip.name == gunStats.playerAnimationConfig.shotgunClipReload.name)
                        {
                            reloadClip = clip;
                            break;
                        }
                    }
                }
            }
        }

        {
            float reloadRate = Singleton<PlayerStats>.instance.GetReloadRate(gunStats);
            // Determine how fast we need to play this animation so it can end at the appropriate time to match our stat.
            animSpeedCalc = reloadClip.length / reloadRate;
            // The previous speed is saved so that EndReload(true) can put it back.
            oldAnimSpeed = myAnimator.GetFloat("AnimSpeed");
            myAnimator.SetFloat("AnimSpeed", animSpeedCalc);

            SetAnimatorState((int)PlayerAnimationControllerStates.WeaponAction);

            // With the penalty, SMG, carbine and minigun use the ReloadPistol type and the shotgun
            // family uses the slow shotgun type. Types with no listed case fall back to
            // WeaponAction.
            if (usingReloadPenalty)
            {
                if (gunStats.gunType == GunType.Smg || gunStats.gunType == GunType.Carbine || gunStats.gunType == GunType.Minigun)
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.ReloadPistol);
                }
                else if (gunStats.gunType == GunType.Shotgun || gunStats.gunType == GunType.CombatShotgun || gunStats.gunType == GunType.HighCaliberRifle)
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.ReloadShotgunSlow);
                }
                else if (gunStats.gunType == GunType.Pistol || gunStats.gunType == GunType.NailGun)
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.ReloadPistol);

                }
                else
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.WeaponAction);
                }
            }
            else
            {
                if (gunStats.gunType == GunType.Pistol || gunStats.gunType == GunType.NailGun)
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.ReloadPistol);
                }
                else if (gunStats.gunType == GunType.Shotgun || gunStats.gunType == GunType.CombatShotgun || gunStats.gunType == GunType.HighCaliberRifle)
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.ReloadShotgun);
                }
                else
                {
                    SetAnimatorStateType((int)PlayerAnimationControllerUseType.WeaponAction);
                }
            }


            ForceUpdateAnimator();
        }
    }

    public void EndReload(bool resetAnimSpeed)
    {
        // Since we store our animation speed (which is useful for slow reload weapons e.g. Shotgun), reset it so the rest of our animations play properly!
        if(resetAnimSpeed)
            myAnimator.SetFloat("AnimSpeed", oldAnimSpeed);

        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);
    }

    public void UseFlashlight()
    {
        // The flashlight has no Mode of its own and uses locomotion only.
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseLocomotionOnly);
        ForceUpdateAnimator();
    }

    public void UseBlacklight()
    {
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseBlacklight);
        ForceUpdateAnimator();
    }

    public void ThrowItem()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.WeaponAction);
        SetAnimatorStateType((int)PlayerAnimationControllerUseType.UseFlash);

        ForceUpdateAnimator();
    }

    public void EndThrowItem()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    /// <summary>
    /// These are only for animation events...
    /// </summary>
    public void PlaceCharm()
    {
    }

    public void EndPlaceCharm()
    {
    }

    public void RemoveCharmFromDoor()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Interaction);
        SetAnimatorStateType((int)PlayerAnimationControllerUseType.RemoveCharm);

        ForceUpdateAnimator();
    }

    public void EndRemoveCharmFromDoor()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void KickDoor(System.Action onKickedDoor)
    {
        this.onKickedDoor = onKickedDoor;

        // The current state is saved only when neither parameter is already in the defensive loop.
        // A kick during a kick therefore doesn't overwrite the saved state with the kick's own
        // values.
        if(GetAnimatorState() != (int) PlayerAnimationControllerStates.DefensiveInteractionLoop && 
            GetAnimatorStateType() != (int) PlayerAnimationControllerUseType.DefensiveInteractionLoop)
        {
            oldState = GetAnimatorState();
            oldStateType = GetAnimatorStateType();
        }

        SetAnimatorState((int)PlayerAnimationControllerStates.DefensiveInteractionLoop);
        SetAnimatorStateType((int)PlayerAnimationControllerUseType.DefensiveInteractionLoop);

        ForceUpdateAnimator();
    }

    public void BeganKickDoor()
    {
        // Player control is turned off from the start of the kick until EndKickDoor turns it back
        // on.
        Singleton<PlayerController>.instance.CanControl(false);
    }

    public void DidKickDoor()
    {
        if (onKickedDoor != null)
            onKickedDoor();
    }

    public void EndKickDoor()
    {
        // The State and StateType saved by KickDoor are restored before control returns.
        SetAnimatorState(oldState);
        SetAnimatorStateType(oldStateType);

        ForceUpdateAnimator();

        Singleton<PlayerController>.instance.CanControl(true);
    }

    /// <summary>
    /// Give AI the same 3 position clue heights so we can reuse
    /// </summary>
    public void PlaceItem(int height)
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Interaction);
        // The height value is used directly as StateType, so callers must pass values that match
        // the animator's clue-height states. Unlike CollectClue, this method does not force an
        // update.
        SetAnimatorStateType(height);
    }

    public void EndPlaceItem()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void CollectClue(int height)
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Interaction);
        SetAnimatorStateType(height);

        ForceUpdateAnimator();
    }

    public void EndCollectClue()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void Died(bool alreadyOnGround = false)
    {
        // The bolt action is cancelled and its speed override undone, so the downed animation
        // doesn't play at bolt speed.
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Downed);
        // A player who is already on the ground uses the scuffle variant instead of the normal
        // fall.
        SetAnimatorStateType(alreadyOnGround ?
            (int)PlayerAnimationControllerDownedType.Scuffle : (int)PlayerAnimationControllerDownedType.Normal);
        myAnimator.SetTrigger("Interrupt");

        ForceUpdateAnimator();
    }

    public void AlertWalk()
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorMode((int)PlayerAnimationControllerModes.UseAlertMoveOnly);

        ForceUpdateAnimator();
    }

    public void StopAlertWalk()
    {
        SetAnimatorMode((int)PlayerAnimationControllerModes.UseLocomotionOnly);

        ForceUpdateAnimator();
    }

    public void GrabbedByEnemy(int state)
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        // The caller chooses the grab state, and InterruptInstant cuts into it without a blend.
        SetAnimatorState(state);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();
    }

    public void GetHitSmall()
    {
        // This trigger does not touch State or StateType, so the current action continues.
        myAnimator.SetTrigger("GetHitSmall");

        ForceUpdateAnimator();
    }

    public void GetHitMedium()
    {
        SetAnimatorInterrupt();
        SetAnimatorState((int)PlayerAnimationControllerStates.HitMedium);

        ForceUpdateAnimator();

        // The medium hit returns to Idle at the end of the frame. It does not stop the bolt
        // coroutine, which keeps its speed override.
        ResetStates();
    }

    public void GetHitSlide(MeleeAttackPlayerFeedbackType feedbackType)
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);

        // A grab uses the instant interrupt, and other feedback types use the normal interrupt.
        myAnimator.SetTrigger(feedbackType == MeleeAttackPlayerFeedbackType.Grab ? "InterruptInstant" : "Interrupt");

        ForceUpdateAnimator();

        ResetStates();
    }

    public void GetHitSmash()
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Smashed);
        myAnimator.SetTrigger("Interrupt");

        ForceUpdateAnimator();
    }

    public void GetHitSmashRecovery()
    {
        // Continue releases the animator from the smashed pose, and the parameters are reset to
        // Idle so it doesn't re-enter that pose.
        myAnimator.SetTrigger("Continue");
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void GetHitCollapse()
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Collapsed);
        myAnimator.SetTrigger("Interrupt");

        ForceUpdateAnimator();
    }

    public void GetHitElectrocuted()
    {
        // Need to stop these coroutines first because running/dodge/interact coroutines eventually call ResetStates and will cause jank with this animation.
        Singleton<PlayerController>.instance.StopAllCoroutines();

        // Stop any currently playing coroutines to reset animator state, etc.
        StopAllCoroutines();
        // StopAllCoroutines also ends the bolt coroutine before it can restore the speed, so the
        // speed is restored here.
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Electrocuted);
        myAnimator.SetTrigger("Interrupt");

        ForceUpdateAnimator();
    }

    public void GetHitCollapseRecovery()
    {
        myAnimator.SetTrigger("Continue");
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void GetHitElectrocutedRecovery()
    {
        myAnimator.SetTrigger("Continue");
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    public void GetHitThrown(MeleeAttackPlayerFeedbackType feedbackType)
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        SetAnimatorState((int)PlayerAnimationControllerStates.Thrown);

        myAnimator.SetTrigger(feedbackType == MeleeAttackPlayerFeedbackType.Grab ? "InterruptInstant" : "Interrupt");

        ForceUpdateAnimator();
    }

    public void GetHitThrownRecovery(bool hitWall)
    {
        myAnimator.SetTrigger("Continue");
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        // When the player did not hit a wall, StateType is set to the Dodge use type, so the
        // recovery plays as a dodge instead of idle.
        SetAnimatorStateType(hitWall ? (int)PlayerAnimationControllerStateTypes.Idle : (int)PlayerAnimationControllerUseType.Dodge);

        ForceUpdateAnimator();
    }

    public void GetHitWhileRollSlide()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.DodgeFront);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();

        // Each roll-hit variant forces its state instantly, then drops back to Idle at the end of
        // the frame.
        ResetStates();
    }

    public void GetHitWhileRollSmash()
    {
        // The smash, collapse and electrocuted roll hits all use the DodgeLeft state.
        SetAnimatorState((int)PlayerAnimationControllerStates.DodgeLeft);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();

        ResetStates();
    }

    public void GetHitWhileRollCollapse()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.DodgeLeft);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();

        ResetStates();
    }

    public void GetHitWhileRollElectrocuted()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.DodgeLeft);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();

        ResetStates();
    }

    public void GetHitWhileRollThrown()
    {
        SetAnimatorState((int)PlayerAnimationControllerStates.Thrown);
        myAnimator.SetTrigger("InterruptInstant");

        ForceUpdateAnimator();

        ResetStates();
    }

    /// <summary>
    /// Set to dodge animation. Ignore once this type is set.
    /// </summary>
    public void Dodge(float dodgeDuration)
    {
        if (boltAnimationCoroutine != null)
            StopCoroutine(boltAnimationCoroutine);
        RestoreBoltSpeed();

        float animSpeedCalc = 1;
        AnimationClip dodgeClip = null;
        // The dodge clip is found by the name in the config loaded in Awake.
        foreach (AnimationClip clip in myAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == playerAnimationConfig.dodgeAction.name)
            {
                dodgeClip = clip;
                break;
            }
        }

        // Determine how fast we need to play this animation so it can end at the appropriate time to match our stat.
        animSpeedCalc = dodgeClip.length / dodgeDuration;
        oldAnimSpeed = myAnimator.GetFloat("AnimSpeed");
        myAnimator.SetFloat("AnimSpeed", animSpeedCalc);

        // The roll is played directly on the Defensive layer by cross-fade, not through the State
        // parameters.
        myAnimator.CrossFade("Roll", dodgeCrossFadeDuration, myAnimator.GetLayerIndex("Defensive"));

        ForceUpdateAnimator();
    }

    public void EndDodge()
    {
        myAnimator.SetFloat("AnimSpeed", oldAnimSpeed);
    }

    public int GetAnimatorMode()
    {
        return myAnimator.GetInteger("Mode");
    }

    public int GetAnimatorState()
    {
        return myAnimator.GetInteger("State");
    }

    public int GetAnimatorStateType()
    {
        return myAnimator.GetInteger("StateType");
    }

    public void SetPlayerSpeed(Vector3 direction)
    {
        // The direction's z component drives forward Speed and its x component drives SpeedX. The
        // y component is ignored.
        myAnimator.SetFloat("Speed", direction.z);
        myAnimator.SetFloat("SpeedX", direction.x);
    }

    public void ResetStates(bool resetContinue = false)
    {
        resetStatesCoroutine = StartCoroutine(ResetStatesCo(resetContinue));
    }

    private IEnumerator ResetStatesCo(bool resetContinue)
    {
        // Wait for the end of the frame so the states, etc. have time to take affect.
        yield return new WaitForEndOfFrame();

        // Clearing Continue is optional, so a leftover recovery trigger doesn't fire in a later
        // transition.
        if (resetContinue)
            myAnimator.ResetTrigger("Continue");
        SetAnimatorState((int)PlayerAnimationControllerStates.Idle);
        SetAnimatorStateType((int)PlayerAnimationControllerStateTypes.Idle);

        ForceUpdateAnimator();
    }

    private void SetAnimatorInterrupt()
    {
        myAnimator.SetTrigger("Interrupt");
    }

    public void SetAnimatorMode(int mode)
    {
        myAnimator.SetInteger("Mode", mode);
    }

    private void SetAnimatorState(int mode)
    {
        myAnimator.SetInteger("State", mode);
    }

    private void SetAnimatorStateType(int mode)
    {
        myAnimator.SetInteger("StateType", mode);
    }

    private void ForceUpdateAnimator()
    {
        // Animator.Update evaluates the animator immediately, so parameters set earlier in this
        // call take effect this frame. It also advances the animation by one extra deltaTime.
        myAnimator.Update(Time.deltaTime);
    }

    private void Update()
    {
        // The angle is only written while it differs from the target. It moves at most
        // gunAimLerpSpeed times deltaTime each frame.
        if (currentAimAngle != targetAimAngle)
        {
            currentAimAngle = Mathf.MoveTowards(currentAimAngle, targetAimAngle, Singleton<PlayerController>.instance.gunAimLerpSpeed * Time.deltaTime);
            myAnimator.SetFloat("AimAngle", currentAimAngle);
        }

        if (currentAimLayerWeight != targetAimLayerWeight)
        {
            currentAimLayerWeight = Mathf.MoveTowards(currentAimLayerWeight, targetAimLayerWeight, Singleton<PlayerController>.instance.gunAimWeightLerpSpeed * Time.deltaTime);
            myAnimator.SetLayerWeight(myAnimator.GetLayerIndex("Aim"), currentAimLayerWeight);
        }
    }

    private void Awake()
    {
        myAnimator = GetComponent<Animator>();
        // Every PlayerAnimationConfig under this Resources path is loaded and the first is used,
        // so at least one must exist.
        playerAnimationConfig = Resources.LoadAll<PlayerAnimationConfig>("Config/Player/Animations")[0];
    }
}
