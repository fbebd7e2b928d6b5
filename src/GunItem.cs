using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class GunItem : BaseItem
{
    /// <summary>
    /// The events that take a parameter pass the runtime stats of the weapon involved, which may be
    /// the attachment rather than the main gun.
    /// </summary>
    public delegate void OnDryFireEvent( GunItemRuntimeStats gunRuntimeStats );
    public delegate void OnEnteredPrecisionModeEvent();
    public delegate void OnFireEvent( GunItemRuntimeStats gunRuntimeStats );
    public delegate void UpdateAmmo( GunItemRuntimeStats gunRuntimeStats );

    /// <summary>
    /// Loads every tracer and muzzle-flash texture under the two Resources folders once per
    /// instance; the shot code picks one at random from each list for every flash or tracer.
    /// </summary>
    public GunItem()
    {
        tracerTextures = Resources.LoadAll<Texture2D>( "Textures/Weapons/Guns/Tracer" ).ToList();
        muzzleFlashTextures = Resources.LoadAll<Texture2D>( "Textures/Weapons/Guns/MuzzleFlash" ).ToList();

        // Takes the complement of the listed layers, so raycasts hit all other layers.
        // LayerMask.NameToLayer returns -1 for an unknown name, and in C# 1 << -1 sets bit 31, so
        // a missing layer name excludes layer 31 instead of that layer.
        bulletIgnoreMask = ~( ( 1 << LayerMask.NameToLayer( Layers.RoomColliders ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.IgnoreInteraction ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.Player ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.IgnoreRaycast ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.Enemies ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.EnemiesIgnoreDoors ) )
            |
            ( 1 << LayerMask.NameToLayer( Layers.BossFX ) )  );

        // Used only by the short probe ahead of the player in CheckBulletRaycast, which detects
        // standing close to a wall, door or highlighted object.
        bulletPlayerLineCastMask = LayerMask.GetMask( Layers.Walls, Layers.Doors, Layers.Highlight );
    }

    /// <summary>
    /// Static and keyed by inventory item, so it holds entries for every main gun and attachment
    /// set up so far, across all GunItem instances. UpdateRuntimeStats adds entries and nothing
    /// here removes them, and Update and the stop-firing handlers walk all of them. Indexing with
    /// an item that has no entry throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<InventoryItem, GunItemRuntimeStats> runtimeStats = new Dictionary<InventoryItem, GunItemRuntimeStats>();
    public GunType gunType { get; protected set; }
    /// <summary>
    /// These start as empty delegates, so they can be invoked without a null check. Listeners
    /// subscribe with +=.
    /// </summary>
    public static UpdateAmmo onUpdateAmmo = delegate ( GunItemRuntimeStats a ) { };
    public static OnFireEvent OnFire = delegate ( GunItemRuntimeStats a ) { };
    public static OnDryFireEvent OnDryFire = delegate ( GunItemRuntimeStats a ) { };
    public static OnEnteredPrecisionModeEvent OnEnteredPrecisionMode = delegate () { };

    // Private Vars
    private float equipDelayTimer;
    private bool isFirstEquip;
    private int bulletIgnoreMask;
    private LayerMask bulletPlayerLineCastMask;

    private Renderer muzzleFlashRenderer;
    private GameObject muzzleLight;
    private Transform barrelTransform;
    private List<Texture2D> tracerTextures;
    /// <summary>
    /// Pool of line renderers found under the player's TracerEffects child on equip. A renderer's
    /// enabled flag marks it as in use.
    /// </summary>
    private List<LineRenderer> tracerLineRenderers = new List<LineRenderer>();
    private List<Texture2D> muzzleFlashTextures;
    /// <summary>
    /// Kept so that a new shot can stop the previous flash coroutine before its hide step and
    /// restart the 0.025 second timer.
    /// </summary>
    private Coroutine muzzleFlashCoroutine;

    /// <summary>
    /// Set on the first shot of a looped automatic burst. While it is non-null, later shots layer
    /// their sound over it instead of starting the first-shot event again. StopAutomaticallyFiring
    /// clears it.
    /// </summary>
    private AudioSource gunFireAudioSourceLooped;
    /// <summary>
    /// The single live flame object of a flamethrower. SpawnFlame reuses it between shots and
    /// StopAutomaticallyFiring destroys it.
    /// </summary>
    private GunFlamethrowerAmmo flamethrowerAmmo;

    /// <summary>
    /// These are fields reused across shots instead of locals. bulletHitInfo and enemyBulletHit
    /// keep their last values between calls of CheckBulletRaycast.
    /// </summary>
    private Ray bulletRay;
    private RaycastHit bulletHitInfo;
    /// <summary>
    /// Set when the close-wall probe removed hits. It suppresses the open-space tracer for that
    /// shot.
    /// </summary>
    private bool didRemoveRaycastHitFromCloseToWall;
    private Enemy enemyBulletHit;
    private TrapBulletTrigger trapBulletTrigger;

    /// <summary>
    /// Ids of the debuff bonus stats added in Equipped, which Unequipped removes from PlayerStats.
    /// </summary>
    private List<int> bonusStatsEffectIds = new List<int>();
    /// <summary>
    /// Reused raycast list. CheckBulletRaycast clears it and then replaces it with the filtered,
    /// distance-sorted results.
    /// </summary>
    private List<RaycastHit> hits = new List<RaycastHit>();

    // Getters & Setters
    public bool IsClipEmpty()
    {
        // The getters below read the main gun's entry in runtimeStats. They need
        // SetupGunItemRuntimeStats to have run for inventoryItem, which Equipped does through
        // EquipGun.
        return runtimeStats[inventoryItem].IsClipEmpty();
    }


    public int GetClipAmmo()
    {
        return runtimeStats[inventoryItem].GetClipAmmo();
    }


    public bool IsDrawingGun()
    {
        // True while the equip delay set in EquipGun has not yet passed. For example, equipping at
        // time 10 with an equipDelay of 0.5 reads true until 10.5. ShootGun uses the strict
        // opposite test, so a shot can happen only after that moment.
        return equipDelayTimer >= Time.time;
    }


    public GunStats GetGunStats()
    {
        return runtimeStats[inventoryItem].gunStats;
    }


    public bool HasWeaponryGunAttachment()
    {
        // Looks up the slot holding this gun on each call. GetWeaponryGunAttachment below assumes
        // this returned true.
        InventorySlot invSlot = ItemDatabase.instance.GetSlotFromInventoryItem( inventoryItem );
        return invSlot.HasWeaponryAttachment();
    }


    public InventoryItem GetWeaponryGunAttachment()
    {
        InventorySlot invSlot = ItemDatabase.instance.GetSlotFromInventoryItem( inventoryItem );
        return invSlot.GetWeaponryAttachment().inventorySlotItem.inventoryItem;
    }


    public GunItemRuntimeStats GetGunItemRuntimeStats( InventoryItem inventoryItem )
    {
        // Unlike the other getters, this reads any weapon's entry, main gun or attachment.
        return runtimeStats[inventoryItem];
    }


    public bool IsReloading()
    {
        return runtimeStats[inventoryItem].IsReloading();
    }


    public bool CanFireRound()
    {
        return runtimeStats[inventoryItem].CanFireRound();
    }


    public bool CanHolster()
    {
        return runtimeStats[inventoryItem].CanHolster();
    }


    public override void Use()
    {
        // Primary fire goes through ShootGun for the main gun, which sets up automatic or burst
        // state as well as firing the first shot.
        ShootGun( inventoryItem );
    }


    public override void UseThirdFire()
    {
        // The third-fire button drives the attachment as a separate weapon with its own
        // runtimeStats entry: an empty clip starts its reload, otherwise it fires. Without an
        // attachment the press does nothing.
        if ( HasWeaponryGunAttachment() )
        {
            InventoryItem attachmentItem = GetWeaponryGunAttachment();
            GunItemRuntimeStats attachmentStats = runtimeStats[attachmentItem];

            // Reload
            if ( HasWeaponryGunAttachment()
                &&
                attachmentStats == runtimeStats[GetWeaponryGunAttachment()]
                &&
                runtimeStats[GetWeaponryGunAttachment()].clipAmmo <= 0 )
            {
                Reload( runtimeStats[GetWeaponryGunAttachment()] );
            }

            else
            {
                ShootGun( attachmentItem );
            }
        }
    }


    private void ShootGun( InventoryItem inventoryItem )
    {
        // Does nothing while the gun is still being drawn. Burst and automatic modes set
        // isAutomaticallyFiring so that Update keeps calling FireAction on later frames, and burst
        // also loads burstShotCount, which Update counts down. Other modes fire once per call.
        GunItemRuntimeStats gunStat = runtimeStats[inventoryItem];

        if ( equipDelayTimer < Time.time )
        {
            if ( gunStat.gunStats.gunMode == GunMode.Burst )
            {
                gunStat.isAutomaticallyFiring = true;
                gunStat.burstShotCount = gunStat.gunStats.burstFireAmount;
            }
            else if ( gunStat.gunStats.gunMode == GunMode.Automatic )
            {
                gunStat.isAutomaticallyFiring = true;
            }
            FireAction( gunStat );
        }
    }


    public void ForceShootFromBreaching()
    {
        // Fires the main gun at once in precision mode, skipping ShootGun's equip-delay check and
        // its automatic or burst setup. FireAction's ammo, cooldown and reload checks still apply.
        PlayerController.instance.precisionCombatMode = true;
        PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 1.0f );
        FireAction( runtimeStats[inventoryItem] );
    }


    private void FireAction( GunItemRuntimeStats runtimeStat )
    {
        // Every shot passes this gate, including repeat shots from Update. A shot needs loaded
        // bullets, a non-empty clip and CanFireRound. A reload blocks the shot unless the gun
        // reloads one round at a time, in which case the shot first cancels the reload. A failed
        // ammo check plays a dry-fire sound and stops automatic fire. A failed cooldown or reload
        // check returns silently and leaves automatic fire running, so the next frame tries again.
        if ( runtimeStat.HasBulletsLoaded()
            &&
            !runtimeStat.IsClipEmpty() )
        {
            if ( runtimeStat.CanFireRound() )
            {
                if ( !runtimeStat.IsReloading()
                    ||
                    runtimeStat.gunStats.gunReloadType == GunReloadType.Single )
                {
                    // InterruptReload stops reloads running on any entry in runtimeStats, not only
                    // this weapon's.
                    InterruptReload();

                    // Combat Mode
                    if ( PlayerController.instance.CanControl()
                        &&
                        !PlayerController.instance.IsSprinting()
                        &&
                        PlayerController.instance.HasGunEquipped()
                        &&
                        !PlayerController.instance.GetEquippedGun().IsReloading()
                        &&
                        Input.GetKey( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.SecondaryFire ) )
                        &&
                        !PlayerController.instance.precisionCombatMode )
                    {
                        PlayerController.instance.precisionCombatMode = true;
                        PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 1.0f );
                        OnEnteredPrecisionMode();
                    }

                    Fire( runtimeStat );
                }
            }
        }

        else
        {
            // Don't play empty sound when we are reloading, we should be doing a reload sound right now
            if ( ! runtimeStat.IsReloading() )
            {
                // The message shows only when no bullet stack is loaded. An empty clip with
                // bullets still in reserve gets just the click and OnDryFire.
                if ( !runtimeStat.HasBulletsLoaded() )
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage( "You have no bullets in your gun!" );
                }

                PlayEmptyClipSound( runtimeStat );
                OnDryFire( runtimeStat );
            }

            // Runs even while reloading, so Update stops repeating the shot. A new ShootGun call
            // is needed to restart it.
            StopAutomaticallyFiring( runtimeStat );
        }
    }


    private void PlayEmptyClipSound( GunItemRuntimeStats runtimeStats )
    {
        MyEventController.PlayAudioEvent( runtimeStats.gunStats.emptyClipFireAudio, PlayerController.instance.transform.position );
    }


    public void InterruptReload()
    {
        // Cancels each running reload across all weapons in runtimeStats: it stops the coroutine,
        // ends the reload animation and clears both reload fields. Rounds move into the clip only
        // at the end of ReloadCo, so a cancelled reload loads nothing. An entry marked reloading
        // without a stored coroutine is left as it is.
        foreach ( GunItemRuntimeStats gunStat in runtimeStats.Values )
        {
            if ( gunStat.IsReloading()
                &&
                gunStat.reloadCoroutine != null )
            {
                GameController.instance.StopCoroutine( gunStat.reloadCoroutine );
                PlayerController.instance.GetAnimationController().EndReload( true );
                gunStat.reloading = false;
                gunStat.reloadCoroutine = null;
            }
        }
    }


    private void StopAutomaticallyFiring( GunItemRuntimeStats runtimeStat )
    {
        // Ends repeat firing for one weapon. For automatic guns with looped audio it also forgets
        // the looped source, so the next shot plays the first-shot sound again, and it destroys
        // the live flame object. Other modes keep their flame object.
        runtimeStat.isAutomaticallyFiring = false;

        if ( runtimeStat.gunStats.gunMode == GunMode.Automatic
            &&
            ! runtimeStat.gunStats.useSingleFireAudio )
        {
            // make sure we stop the sounds of loookped audio events
            if ( gunFireAudioSourceLooped != null )
            {
                gunFireAudioSourceLooped = null;
            }

            if ( flamethrowerAmmo )
            {
                Destroy( flamethrowerAmmo.gameObject );
            }
        }
    }


    private void OnPlayerDodge()
    {
        // Dodging cancels all reloads and stops every weapon's automatic fire.
        foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
        {
            GunItemRuntimeStats runtimeStat = kvPair.Value;

            if ( runtimeStat.IsReloading() )
            {
                InterruptReload();
            }

            StopAutomaticallyFiring( runtimeStat );
        }
    }


    public override void Equipped()
    {
        // Order matters here: EquipGun creates go and the runtimeStats entries before the barrel
        // is looked up on go, and the muzzle flash is then parented to that barrel. Unequipped
        // removes the handlers added here, so each Equipped needs one matching Unequipped or the
        // handlers run twice.
        PlayerController.instance.OnSprinting += OnPlayerSprinting;
        PlayerController.instance.OnDodge += OnPlayerDodge;
        PlayerController.instance.OnPlayerDamage += OnPlayerDamage;
        ItemDatabase.instance.OnPlayerItemChanged += OnPlayerItemChanged;

        PlayerController.instance.HasGunEquipped( true );
        EquipGun();

        barrelTransform = go.transform.FindChild( "Barrel" );
        muzzleLight = PlayerController.instance.transform.FindChild( "player lights/MuzzleFlash" ).gameObject;
        tracerLineRenderers = PlayerController.instance.transform.FindChild( "TracerEffects" ).GetComponentsInChildren<LineRenderer>().ToList();

        GameObject muzzleFlashPrefab = Resources.Load<GameObject>( "Prefabs/FX/MuzzleFlash" );
        muzzleFlashRenderer = GameObject.Instantiate( muzzleFlashPrefab ).GetComponent<Renderer>();
        muzzleFlashRenderer.transform.SetParent( barrelTransform );
        muzzleFlashRenderer.transform.ZeroOut();
        muzzleFlashRenderer.transform.localScale = muzzleFlashPrefab.transform.localScale;
        CameraController.instance.RefreshRenderHideObjects();

        // Initial equip
        PlayerController.instance.GetInventory().DrawGunFromHolster( runtimeStats[inventoryItem].gunStats, go );

        // Apply debuffs if the skill required to use this gun is not unlocked
        if ( inventoryItem.itemStats.HasSkillRequirement()
            &&
            !GameDataController.instance.IsSkillUnlocked( inventoryItem.itemStats.requiredSkill )
            &&
            !inventoryItem.itemStats.HasSkillRequirementToUse() )
        {
            // Debuffs apply when the gun needs a skill the player lacks and
            // HasSkillRequirementToUse is false. Each BonusStat is copied and bound to this gun's
            // runtime GunStats before it is added, and its id is kept so that Unequipped removes
            // exactly these entries.
            foreach ( BonusStat bonusStat in inventoryItem.itemStats.requiredSkillDebuffs )
            {
                BonusStat newBonusStat = new BonusStat( bonusStat );
                newBonusStat.runtimeGunStats = runtimeStats[inventoryItem].gunStats;
                PlayerStats.instance.AddBonusStatFromEffect( newBonusStat );
                bonusStatsEffectIds.Add( newBonusStat.id );
            }
        }

        // The base handling runs last, after the gun is fully set up.
        base.Equipped();
    }


    public override void Unequipped( bool skipUnequipAnimation = false )
    {
        // Reverses Equipped: removes the debuffs, cancels a reload, drops precision mode and aim,
        // holsters the gun and unsubscribes the handlers. It then stops automatic fire on every
        // runtimeStats entry before the base call. skipUnequipAnimation only skips the unequip
        // animation.
        foreach ( int id in bonusStatsEffectIds )
        {
            PlayerStats.instance.RemoveBonusStatFromEffect( id );
        }

        // InterruptReload would cancel every reload anyway; this guard only limits the call to
        // times when the equipped gun is reloading.
        if ( PlayerController.instance.HasGunEquipped()
            &&
            PlayerController.instance.GetEquippedGun().IsReloading() )
        {
            InterruptReload();
        }

        PlayerController.instance.precisionCombatMode = false;
        PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 0.0f );
        PlayerController.instance.ResetFlashlightFromCombatMode();
        PlayerController.instance.GetInventory().HandleGunUnequippedTorchLights( go );
        PlayerController.instance.GetInventory().PutGunBackInHolster( runtimeStats[inventoryItem].gunStats );
        PlayerController.instance.OnSprinting -= OnPlayerSprinting;
        PlayerController.instance.OnDodge -= OnPlayerDodge;
        PlayerController.instance.OnPlayerDamage -= OnPlayerDamage;
        ItemDatabase.instance.OnPlayerItemChanged -= OnPlayerItemChanged;

        PlayerController.instance.HasGunEquipped( false );

        if ( ! skipUnequipAnimation )
        {
            PlayerController.instance.GetAnimationController().UnequipGun();
        }

        PlayerController.instance.GetInventory().ShowTorchHandModel( true );

        // Make sure all guns we'ver unequipped are no longer firing
        // This turns off the sounds for example, automatic spray
        foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
        {
            GunItemRuntimeStats runtimeStat = kvPair.Value;
            StopAutomaticallyFiring( runtimeStat );
        }

        base.Unequipped( skipUnequipAnimation );
    }


    public void HackLoadWithAmmo()
    {
        // Loads the main gun from a random bullet stack taken from all items, without using a
        // bullet slot. Ammo becomes the stack's quantity minus one clip, the clip is filled to
        // clipSize, and that many rounds leave the stack. For example, a stack of 30 with clipSize
        // 8 gives clipAmmo 8, ammo 22 and quantity 22.
        GunItemRuntimeStats runtimeStat = runtimeStats[inventoryItem];

        List<InventoryItem> allItems = ItemDatabase.instance.GetAllItems();
        runtimeStat.bulletInventoryItem = allItems.Where( x => x.itemStats.IsBulletItemType() ).ToList().RandomElement();
        runtimeStats[inventoryItem].ammo = runtimeStats[inventoryItem].bulletInventoryItem.quantity - runtimeStats[inventoryItem].gunStats.clipSize;

        // Initalize clip ammo to bullets in the gun item
        runtimeStats[inventoryItem].clipAmmo = runtimeStats[inventoryItem].gunStats.clipSize;
        runtimeStats[inventoryItem].bulletInventoryItem.quantity -= runtimeStats[inventoryItem].clipAmmo;   // Take clip ammo out of total bullets
    }


    public override void Update()
    {
        // Gun release fire-key checks.
        if ( !Input.GetKey( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.MainFire ) ) )
        {
            StopAutomaticallyFiring( runtimeStats[inventoryItem] );
        }
        if ( !Input.GetKey( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.ThirdFire ) ) && HasWeaponryGunAttachment() )
        {
            StopAutomaticallyFiring( runtimeStats[GetWeaponryGunAttachment()] );
        }


        // Precision mode is entered only while all of these conditions hold, but it is left only
        // when the aim key is released. With the key held while sprinting or reloading, neither
        // branch runs and the mode stays as it was.
        if ( PlayerController.instance.CanControl()
              &&
              !PlayerController.instance.IsSprinting()
              &&
              PlayerController.instance.HasGunEquipped()
              &&
              !PlayerController.instance.GetEquippedGun().IsDrawingGun()
              &&
              !PlayerController.instance.GetEquippedGun().IsReloading()
              &&
              Input.GetKey( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.SecondaryFire ) ) )
        {
            if ( !PlayerController.instance.precisionCombatMode )
            {
                PlayerController.instance.precisionCombatMode = true;
                // Making sure this surely resets my aiming layer, didnt seem to reset sometimes in pre-alpha when this didnt exist.
                PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 1.0f );
                OnEnteredPrecisionMode();
            }
        }
        else if ( !Input.GetKey( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.SecondaryFire ) ) )
        {
            PlayerController.instance.precisionCombatMode = false;
            PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 0.0f );
            PlayerController.instance.ResetFlashlightFromCombatMode();
        }


        // Walks all entries, so an attachment keeps firing while its entry is flagged. Automatic
        // guns try FireAction every frame, and its CanFireRound check decides whether a shot
        // happens. Burst guns fire while burstShotCount is zero or more, decrementing it first.
        // FireAction also ends the burst early when the clip runs dry.
        foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
        {
            GunItemRuntimeStats runtimeStat = kvPair.Value;
            if ( runtimeStat.isAutomaticallyFiring )
            {
                if ( runtimeStat.gunStats.gunMode == GunMode.Automatic )
                {
                    FireAction( runtimeStat );
                }
                else if ( runtimeStat.gunStats.gunMode == GunMode.Burst )
                {
                    if ( runtimeStat.burstShotCount >= 0 )
                    {
                        runtimeStat.burstShotCount -= 1;

                        FireAction( runtimeStat );
                    }
                }
            }
        }


        // Reload
        if ( PlayerController.instance.CanControl()
              &&
              !PlayerController.instance.IsSprinting() )
        {
            // A reload key press reloads the main gun only. It needs a loaded bullet stack, a
            // passing CanFireRound, a gun that is not being drawn or reloading, and a clip below
            // clipSize.
            if ( Input.GetKeyDown( LocalSettings.instance.playerKeyBindings.GetKeycodeFromBinding( KeyBindingType.Reload ) ) )
            {
                GunItemRuntimeStats runtimeStat = runtimeStats[inventoryItem];

                if ( runtimeStat.HasBulletsLoaded()
                        &&
                        runtimeStat.CanFireRound()
                        &&
                        !IsDrawingGun()
                        &&
                        !runtimeStat.IsReloading()
                        &&
                        runtimeStat.clipAmmo < runtimeStat.gunStats.clipSize )
                {
                    Reload( runtimeStat );
                }
            }

            // Cursor updates are skipped while a UI window is open.
            if ( !PlayerController.instance.IsShowingUiWindow() )
            {
                CheckEnemyHitZone();
            }
        }
    }


    private void OnPlayerSprinting()
    {
        // Sprinting stops automatic fire on every weapon but leaves reloads running.
        foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
        {
            GunItemRuntimeStats runtimeStat = kvPair.Value;
            StopAutomaticallyFiring( runtimeStat );
        }
    }


    private void OnPlayerDamage( MeleeAttackPlayerFeedbackType feedbackType )
    {
        // Default, Small and NoDeathSequence hits change nothing. Any other feedback type stops
        // all automatic fire, and of those only Throw, Slide, Smash, Electrocuted and Collapse
        // also cancel reloads.
        if ( feedbackType != MeleeAttackPlayerFeedbackType.Default
            &&
            feedbackType != MeleeAttackPlayerFeedbackType.Small
            &&
            feedbackType != MeleeAttackPlayerFeedbackType.NoDeathSequence )
        {
            // Make sure all guns we'ver unequipped are no longer firing
            // This turns off the sounds for example, automatic spray
            foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
            {
                GunItemRuntimeStats runtimeStat = kvPair.Value;
                StopAutomaticallyFiring( runtimeStat );
            }

            if ( feedbackType == MeleeAttackPlayerFeedbackType.Throw
                ||
                feedbackType == MeleeAttackPlayerFeedbackType.Slide
                ||
                feedbackType == MeleeAttackPlayerFeedbackType.Smash
                ||
                feedbackType == MeleeAttackPlayerFeedbackType.Electrocuted
                ||
                feedbackType == MeleeAttackPlayerFeedbackType.Collapse )
            {
                InterruptReload();
            }
        }
    }


    private void CheckEnemyHitZone()
    {
        // Sets the cursor from what is under the mouse. The nearest hit within 100 units, after
        // shadow-only renderers are dropped, picks the enemy cursor when it or a child has an
        // Enemy component, and one of two combat cursors otherwise. With no remaining hit the
        // cursor is left unchanged.
        Ray mouseRay = CameraController.instance.GetMouseScreenToRay();
        RaycastHit hitInfo;

        RaycastHit[] raycastHits = Physics.RaycastAll( mouseRay, 100.0f, bulletIgnoreMask );

        if ( raycastHits.Length > 0 )
        {
            // Actually, obj shadow only is for furniture
            // Can hit obj shadow only like couches
            List<RaycastHit> filteredHits = raycastHits.Where( hit => hit.transform.GetComponent<Renderer>() == null || hit.transform.GetComponent<Renderer>().shadowCastingMode != ShadowCastingMode.ShadowsOnly ).ToList();
            List<RaycastHit> furniturehits = filteredHits.OrderBy( hit => hit.distance ).ToList();
            if ( furniturehits.Count > 0 )
            {
                hitInfo = furniturehits.First();

                if ( hitInfo.transform.GetComponentInChildren<Enemy>() != null )
                {
                    MouseCursors.UpdateMouseIcon( CursorType.CombatEnemy );
                }
                else
                {
                    MouseCursors.UpdateMouseIcon( PlayerController.instance.precisionCombatMode ? CursorType.Combat : CursorType.PrecisionGunMode );
                }
            }
        }
    }


    private void SetupGunItemRuntimeStats()
    {
        // Creates or refreshes the runtimeStats entries for the main gun and, when its slot has a
        // weaponry attachment, for the attachment item. A built-in attachment takes its GunStats
        // from the main gun's item stats, and a separate one takes them from its own. Either way
        // the entry is keyed by the item in the attachment slot.
        InventorySlot invSlot = ItemDatabase.instance.GetSlotFromInventoryItem( inventoryItem );
        UpdateRuntimeStats( invSlot, inventoryItem, ( GunStats )inventoryItem.itemStats, isMainGun: true );

        if ( invSlot.HasWeaponryAttachment() )
        {
            InventorySlot attachmentSlot = invSlot.GetWeaponryAttachment();


            // Get the gun stats from the base gun weapon if the gun has a built in attachment, otherwise just get it from the attachment it's self
            GunStats gunStats;
            if ( invSlot.IsWeaponryAttachmentBuiltIn() )
            {
                gunStats = invSlot.inventorySlotItem.inventoryItem.itemStats.GetWeaponryAttachmentGunStats();
            }
            else
            {
                gunStats = attachmentSlot.inventorySlotItem.inventoryItem.itemStats.GetWeaponryAttachmentGunStats();
            }
            UpdateRuntimeStats( attachmentSlot, attachmentSlot.inventorySlotItem.inventoryItem, gunStats, isMainGun: false );
        }
    }


    private void OnPlayerItemChanged()
    {
        // Runs when the player's items change and refreshes the main gun only. fromAmmoChange
        // makes UpdateRuntimeStats start a reload when a new bullet stack is loaded.
        InventorySlot invSlot = ItemDatabase.instance.GetSlotFromInventoryItem( inventoryItem );
        UpdateRuntimeStats( invSlot, inventoryItem, ( GunStats )inventoryItem.itemStats, isMainGun: true, fromAmmoChange: true );
    }


    private void UpdateRuntimeStats( InventorySlot slot, InventoryItem inventoryItem, GunStats gunStats, bool isMainGun, bool fromAmmoChange = false )
    {
        // Add on new GunItem
        if ( !runtimeStats.ContainsKey( inventoryItem ) )
        {
            GunItemRuntimeStats newRuntimeStats = new GunItemRuntimeStats();
            newRuntimeStats.isMainGun = isMainGun;
            newRuntimeStats.gunStats = gunStats;
            runtimeStats.Add( inventoryItem, newRuntimeStats );
        }

        GameObject bulletEjectorPrefab = runtimeStats[inventoryItem].gunStats.bulletEjectorPrefab;
        // The ejector prefab is instantiated on each refresh and placed under the model's Ejector
        // child at zero local offset, using the prefab's scale.
        if ( bulletEjectorPrefab != null )
        {
            // Destory prevbullet ejector particles
            if ( runtimeStats[inventoryItem].bulletEjectorParticles != null )
            {
                Destroy( runtimeStats[inventoryItem].bulletEjectorParticles );
            }

            runtimeStats[inventoryItem].bulletEjectorParticles = Instantiate( bulletEjectorPrefab ).GetComponent<ParticleSystem>();
            runtimeStats[inventoryItem].bulletEjectorParticles.transform.SetParent( go.transform.FindChild( "Ejector" ) );
            runtimeStats[inventoryItem].bulletEjectorParticles.transform.ZeroOut();
            runtimeStats[inventoryItem].bulletEjectorParticles.transform.localScale = bulletEjectorPrefab.transform.localScale;
        }


        if ( slot.HasBulletsInBulletSlot() )
        {
            // Bullets move into the gun only on the first load, or when the slot now holds a
            // different stack. Refreshes with the same stack leave clip and ammo alone.
            if ( !runtimeStats[inventoryItem].hasLoadedBulletsIntoGun
                ||
                ( runtimeStats[inventoryItem].bulletInventoryItem != slot.GetBulletsInBulletSlot() )
                )
            {
                runtimeStats[inventoryItem].bulletInventoryItem = slot.GetBulletsInBulletSlot();
                runtimeStats[inventoryItem].bulletInventoryItemClipLeftover = slot.GetBulletsInBulletSlot();

                // Check if we can have any left over to have in the magazine after loading a full clip
                if ( runtimeStats[inventoryItem].bulletInventoryItem.quantity >= runtimeStats[inventoryItem].gunStats.clipSize )
                {
                    runtimeStats[inventoryItem].ammo = runtimeStats[inventoryItem].bulletInventoryItem.quantity - runtimeStats[inventoryItem].gunStats.clipSize;
                    // Initalize clip ammo to bullets in the gun item
                    runtimeStats[inventoryItem].clipAmmo = runtimeStats[inventoryItem].gunStats.clipSize;
                    runtimeStats[inventoryItem].bulletInventoryItem.quantity -= runtimeStats[inventoryItem].clipAmmo;   // Take clip ammo out of total bullets
                }

                // Otherwise just load all the bullets we have in the gun
                else
                {
                    runtimeStats[inventoryItem].ammo = 0;
                    // Initalize clip ammo to bullets in the gun item
                    runtimeStats[inventoryItem].clipAmmo = Mathf.Max( runtimeStats[inventoryItem].bulletInventoryItem.quantity, 0 );
                    runtimeStats[inventoryItem].bulletInventoryItem.quantity = 0;
                }


                runtimeStats[inventoryItem].hasLoadedBulletsIntoGun = true;

                // A stack change raised through OnPlayerItemChanged also starts a reload,
                // replacing any running one. StartCoroutine runs ReloadCo up to its first yield at
                // once, so reloading is already true when the reset below reads it.
                if ( fromAmmoChange )
                {
                    if ( runtimeStats[inventoryItem].reloadCoroutine != null )
                    {
                        GameController.instance.StopCoroutine( runtimeStats[inventoryItem].reloadCoroutine );
                    }
                    runtimeStats[inventoryItem].reloadCoroutine = GameController.instance.StartCoroutine( ReloadCo( runtimeStats[inventoryItem] ) );
                }
            }
        }
        else
        {
            // With no bullets in the slot, the stack reference is dropped and reserve ammo is
            // zeroed. The clip is kept when bulletInventoryItemClipLeftover still points at an
            // earlier stack.
            runtimeStats[inventoryItem].bulletInventoryItem = null;
            // if we don't have a leftover item in the gun loaded, then we can set this back to 0
            if ( runtimeStats[inventoryItem].bulletInventoryItemClipLeftover == null )
            {
                runtimeStats[inventoryItem].clipAmmo = 0;
            }
            runtimeStats[inventoryItem].ammo = 0;
            runtimeStats[inventoryItem].hasLoadedBulletsIntoGun = false;
        }


        // Every refresh clears the firing state, and clears the reload state unless an ammo change
        // has a reload coroutine running.
        runtimeStats[inventoryItem].reloading = fromAmmoChange && runtimeStats[inventoryItem].reloadCoroutine != null && runtimeStats[inventoryItem].reloading;
        runtimeStats[inventoryItem].isAutomaticallyFiring = false;
        runtimeStats[inventoryItem].burstShotCount = 0;
        runtimeStats[inventoryItem].fireCooldown = 0;
        onUpdateAmmo( runtimeStats[inventoryItem] );
    }


    private void EquipGun()
    {
        // Instantiates the hand model inactive into go, which UpdateRuntimeStats needs as the
        // ejector's parent. It then sets up runtime stats, plays the equip sound, starts the equip
        // delay, sets the attachment mixer effects and plays the equip animation. It ends by
        // raising onUpdateAmmo for every runtimeStats entry, including weapons other than this
        // one.
        go = Instantiate( inventoryItem.itemStats.handModelPrefab ) as GameObject;
        go.SetActive( false );

        SetupGunItemRuntimeStats();

        GunItemRuntimeStats runtimeStat = runtimeStats[inventoryItem];

        if ( runtimeStat.gunStats.equipGunAudioEvent != null )
        {
            MyEventController.PlayAudioEvent( runtimeStat.gunStats.equipGunAudioEvent, PlayerController.instance.transform.position );
        }

        // Two-handed guns adjust the torch lights, and the listed long-gun types also hide the
        // torch hand model; Unequipped shows it again.
        if ( runtimeStat.gunStats.isTwoHanded )
        {
            PlayerController.instance.GetInventory().HandleGunEquippedTorchLights( go );
        }

        // IsDrawingGun and ShootGun compare the current time against this moment.
        equipDelayTimer = Time.time + runtimeStat.gunStats.equipDelay;

        // Fire sound effects for attachments
        HandleGunAttachmentAudio();

        PlayerController.instance.GetAnimationController().EquipGun( runtimeStat.gunStats );

        if ( runtimeStat.gunStats.gunType == GunType.Shotgun
            || runtimeStat.gunStats.gunType == GunType.CombatShotgun
            || runtimeStat.gunStats.gunType == GunType.HighCaliberRifle
            || runtimeStat.gunStats.gunType == GunType.Carbine
            || runtimeStat.gunStats.gunType == GunType.Minigun
            || runtimeStat.gunStats.gunType == GunType.Smg

            )
        {
            // Hide the torch hand model for these gun types
            PlayerController.instance.GetInventory().ShowTorchHandModel( false );
        }

        foreach ( KeyValuePair<InventoryItem, GunItemRuntimeStats> kvPair in runtimeStats )
        {
            GunItemRuntimeStats currentRuntimeStat = kvPair.Value;
            onUpdateAmmo( currentRuntimeStat );
        }
    }


    private void HandleGunAttachmentAudio()
    {
        // Sets the sound mixer's attachment effect for the Gun and Sidearm slots independently. A
        // slot whose attachment is a GunAttachment uses that attachment's barrel type, and a slot
        // without one falls back to MuzzleBrake. An empty or missing slot is left untouched.
        InventorySlot armInvSlot = ItemDatabase.instance.GetPlayerItemInventorySlot( ItemType.Gun );
        if ( armInvSlot != null && !armInvSlot.IsEmpty() )
        {
            InventorySlot gunAttachmentInventorySlot = armInvSlot.attachmentInventorySlot;
            if ( gunAttachmentInventorySlot != null
                &&
                !gunAttachmentInventorySlot.IsEmpty()
                &&
                gunAttachmentInventorySlot.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunAttachment
                )
            {
                GunAttachmentStats gunAttachmentStats = ( GunAttachmentStats )gunAttachmentInventorySlot.inventorySlotItem.inventoryItem.itemStats;

                SoundController.instance.SetGunAttachmentMixerEffects( ItemType.Gun, gunAttachmentStats.gunBarrelType );
            }
            else
            {
                SoundController.instance.SetGunAttachmentMixerEffects( ItemType.Gun, GunBarrelType.MuzzleBrake );
            }
        }


        InventorySlot sideArmInvSlot = ItemDatabase.instance.GetPlayerItemInventorySlot( ItemType.Sidearm );
        if ( sideArmInvSlot != null && !sideArmInvSlot.IsEmpty() )
        {
            InventorySlot gunAttachmentInventorySlot = sideArmInvSlot.attachmentInventorySlot;
            if ( gunAttachmentInventorySlot != null
                &&
                !gunAttachmentInventorySlot.IsEmpty()
                &&
                gunAttachmentInventorySlot.inventorySlotItem.inventoryItem.itemStats.itemType == ItemType.GunAttachment )
            {
                GunAttachmentStats gunAttachmentStats = ( GunAttachmentStats )gunAttachmentInventorySlot.inventorySlotItem.inventoryItem.itemStats;

                SoundController.instance.SetGunAttachmentMixerEffects( ItemType.Sidearm, gunAttachmentStats.gunBarrelType );
            }
            else
            {
                SoundController.instance.SetGunAttachmentMixerEffects( ItemType.Sidearm, GunBarrelType.MuzzleBrake );
            }
        }
    }


    private void Reload( GunItemRuntimeStats runtimeStat )
    {
        // Starts a reload unless one is already running for this weapon, so repeated requests
        // during a reload do nothing. When IsOutOfBullets reports no reserve, it plays the
        // dry-fire click and shows a message instead.
        if ( !runtimeStat.IsOutOfBullets() )
        {
            if ( runtimeStat.reloadCoroutine == null )
            {
                runtimeStat.reloadCoroutine = GameController.instance.StartCoroutine( ReloadCo( runtimeStat ) );
            }
        }
        else
        {
            PlayEmptyClipSound( runtimeStat );
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage( "No bullets left to reload!" );
        }
    }

    private IEnumerator ReloadCo( GunItemRuntimeStats runtimeStat )
    {
        // Plays the reload sound, lowers the aim layer and waits for the player's reload rate
        // before moving rounds. A full-clip reload tops the clip up to clipSize and a single
        // reload adds one round; either is capped by the stack's quantity. For example, clipSize
        // 12, clipAmmo 4 and a stack of 5 need 8 rounds, which is capped to 5, leaving clipAmmo 9
        // and an empty stack that is then removed from its slot.
        if ( runtimeStat.gunStats.reloadAudioEvent != null )
        {
            MyEventController.PlayAudioEvent( runtimeStat.gunStats.reloadAudioEvent, PlayerController.instance.transform.position );
        }

        runtimeStat.reloading = true;
        PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 0.0f );
        PlayerController.instance.GetAnimationController().Reload( runtimeStat.gunStats );

        float reloadRate = PlayerStats.instance.GetReloadRate( runtimeStat.gunStats );
        yield return new WaitForSeconds( reloadRate );

        PlayerController.instance.GetAnimationController().EndReload( true );

        if ( PlayerController.instance.precisionCombatMode )
        {
            PlayerController.instance.GetAnimationController().SetLayerWeight( "Aim", 1.0f );
        }

        runtimeStat.reloading = false;

        // Reload
        int amountRequired = runtimeStat.gunStats.gunReloadType != GunReloadType.Single ? ( runtimeStat.gunStats.clipSize - runtimeStat.clipAmmo ) : 1;

        if ( runtimeStat.bulletInventoryItem.quantity < amountRequired )
        {
            amountRequired = runtimeStat.bulletInventoryItem.quantity;
        }

        runtimeStat.bulletInventoryItem.quantity -= amountRequired;
        // After the transfer, ammo mirrors the stack's remaining quantity.
        runtimeStat.ammo = runtimeStat.bulletInventoryItem.quantity;
        runtimeStat.clipAmmo += amountRequired;

        onUpdateAmmo( runtimeStat );

        // Remove bullet item if we are out of bullets
        if ( runtimeStat.bulletInventoryItem.quantity > 0 )
        {
            if ( runtimeStat.bulletInventoryItem.inventorySlot != null )
            {
                runtimeStat.bulletInventoryItem.inventorySlot.UpdateSlot();
            }
        }
        else
        {
            // An empty stack is removed through its slot, when it has one.
            if ( runtimeStat.bulletInventoryItem.inventorySlot != null )
            {
                runtimeStat.bulletInventoryItem.inventorySlot.RemoveInventoryItem();
            }
        }

        // Cleared before the single-round chain below, because Reload starts a new coroutine only
        // when this is null.
        runtimeStat.reloadCoroutine = null;

        // If single bullet reload
        if ( runtimeStat.gunStats.gunReloadType == GunReloadType.Single
              &&
              runtimeStat.clipAmmo < runtimeStat.gunStats.clipSize )
        {
            // Single-round guns keep reloading one round per coroutine until the clip is full or
            // Reload finds no bullets. A shot fired in between cancels the chain through
            // InterruptReload.
            Reload( runtimeStat );
        }
    }


    private void Fire( GunItemRuntimeStats runtimeStat )
    {
        // Performs one trigger pull after FireAction's checks. It plays the animation, sound,
        // ejector and muzzle flash, then sends pellets, a projectile, a flame or bullets depending
        // on gun type. It then spends ammo, sets fireCooldown, applies recoil and shot feedback,
        // counts the ammo used and raises OnFire and onUpdateAmmo.
        PlayerController.instance.GetAnimationController().ShootGun( runtimeStat.gunStats );
        HandleFireAudio( runtimeStat );

        // Particle ejector prefab of used bullets
        if ( runtimeStat.bulletEjectorParticles != null )
        {
            runtimeStat.bulletEjectorParticles.Play();
            
            // The surface under the player is read now. Its casing sound plays 0.5 to 0.7 seconds
            // later, at wherever the player is at that later time.
            SurfaceInfoStats surfaceStats = PlayerController.instance.UpdateSurfaceInfoType();
            GameController.instance.ExecuteAfter( UnityEngine.Random.Range( 0.5f, 0.7f ), () =>
            {
                SurfaceInfoEventData eventData = surfaceStats.GetBulletCasingHitFromGunStats( runtimeStat.gunStats );
                eventData.PlayAudioEvents( PlayerController.instance.transform.position, 1.0f );
            } );
        }

        // Draw muzzle flash
        if ( runtimeStat.gunStats.gunType != GunType.None &&
            runtimeStat.gunStats.gunType != GunType.Revolver &&
            runtimeStat.gunStats.gunType != GunType.NailGun &&
            runtimeStat.gunStats.gunType != GunType.GrenadeLauncher &&
            runtimeStat.gunStats.gunType != GunType.RocketLauncher )
        {
            // Revolvers, nail guns, launchers and guns of type None show no muzzle flash.
            ShowMuzzleFlash();
        }

        // Draw raycasts
        // Shotgun, many raycasts
        if ( runtimeStat.gunStats.gunType == GunType.Shotgun
            ||
            runtimeStat.gunStats.gunType == GunType.CombatShotgun
            || runtimeStat.gunStats.gunType == GunType.HighCaliberRifle )
        {
            // WholeClip shotguns fire every shell left in the clip at once, each shell a full ring
            // of pellets. clipAmmo is zeroed first, and the one-round decrement after the type
            // branches is skipped for this mode.
            if ( runtimeStat.gunStats.gunMode == GunMode.WholeClip )
            {
                int shootAmount = 1;
                shootAmount = runtimeStat.clipAmmo;      // Shoot all bullets in the clip for shotguns

                // Clear out clip ammo, no longer need it since we used all shells
                runtimeStat.clipAmmo = 0;

                // Shoot the total amount of clip ammo that we had left (all shells in mag)
                for ( int i = 0; i < shootAmount; i++ )
                {
                    // Spread out shot pellets making up for the pelletsPerShot amount
                    float angleOffset = 360.0f / runtimeStat.gunStats.pelletsPerShot;
                    // Pellets are spaced evenly around the barrel axis from a random start. With 8
                    // pellets, angleOffset is 45, so the angles passed are start+45, start+90 and
                    // so on up to start+360. With pelletsPerShot 0 the pellet loop does not run.
                    float offset = UnityEngine.Random.Range( 0f, 360.0f ) + angleOffset;
                    for ( int k = 0; k < runtimeStat.gunStats.pelletsPerShot; k++ )
                    {
                        CheckBulletRaycast( runtimeStat, offset );
                        offset += angleOffset;
                    }

                }
            }
            else
            {
                // Spread out shot pellets making up for the pelletsPerShot amount
                float angleOffset = 360.0f / runtimeStat.gunStats.pelletsPerShot;
                // Same pellet ring as above, for a single shell.
                float offset = UnityEngine.Random.Range( 0f, 360.0f ) + angleOffset;
                for ( int i = 0; i < runtimeStat.gunStats.pelletsPerShot; i++ )
                {
                    CheckBulletRaycast( runtimeStat, offset );
                    offset += angleOffset;
                }
            }
        }

        // Rocket or Grenade launcher
        else if ( runtimeStat.gunStats.gunType == GunType.GrenadeLauncher || runtimeStat.gunStats.gunType == GunType.RocketLauncher )
        {
            // Launchers spawn a projectile at the barrel and leave its flight and damage to
            // GunProjectileAmmo; no raycast is made.
            LaunchProjectile( runtimeStat );
        }

        // Fire the Flamethrower. Awesome flames that stick around.
        else if ( runtimeStat.gunStats.gunType == GunType.FlameThrower )
        {
            // The flamethrower reuses one flame object while firing; see SpawnFlame.
            SpawnFlame( runtimeStat );
        }

        // All other guns with only 1 bullet per shot
        else if ( runtimeStat.gunStats.gunMode == GunMode.WholeClip )
        {
            // Non-shotgun WholeClip guns fire one ray per round left in the clip, each with its
            // own random spread angle.
            int shootAmount = 1;
            shootAmount = runtimeStat.clipAmmo;      // Shoot all bullets in the clip for revolvers

            // Clear out clip ammo, no longer need it since we used all shells
            runtimeStat.clipAmmo = 0;

            // Shoot the total amount of clip ammo that we had left (all shells in mag)
            for ( int i = 0; i < shootAmount; i++ )
            {
                CheckBulletRaycast( runtimeStat, UnityEngine.Random.Range( 0f, 360.0f ) );
            }
        }

        else
        {
            CheckBulletRaycast( runtimeStat, UnityEngine.Random.Range( 0f, 360.0f ) );
        }

        // Remove any leftover clip as the revolver (magic black hole revolver!) Handled above in loop
        if ( runtimeStat.gunStats.gunMode != GunMode.WholeClip )
        {
            // Every other mode spends one round per call, including launchers and flamethrowers.
            runtimeStat.clipAmmo -= 1;
        }


        // Cooldowns
        if ( runtimeStat.gunStats.postShotBoltTime > 0.0f )
        {
            // For example, fireRate 0.1 and postShotBoltTime 0.5 at time 20 give a fireCooldown of
            // 20.65. Without bolt time it would be 20.1.
            runtimeStat.fireCooldown = Time.time + runtimeStat.gunStats.fireRate + runtimeStat.gunStats.postShotBoltTime + 0.05f;
        }
        else
        {
            runtimeStat.fireCooldown = Time.time + runtimeStat.gunStats.fireRate;
        }


        // Recoil and feedback both read their values from PlayerStats for this gun's stats.
        ApplyRecoilForce( runtimeStat.gunStats );
        ApplyFeedbackOnShot( runtimeStat.gunStats );

        GameDataController.instance.AddToTotalAmmoUsed();

        OnFire( runtimeStat );
        onUpdateAmmo( runtimeStat );
    }


    private void HandleFireAudio( GunItemRuntimeStats runtimeStat )
    {
        // Automatic guns without single-fire audio keep one long first-shot source. The first shot
        // starts automaticFireFirstAudioEvent, falling back to fireAudioEvent, and later shots
        // overlap plain fireAudioEvent at priority 0, the highest in Unity, until
        // StopAutomaticallyFiring clears the source. Other guns play the optional firing-pin sound
        // and then the shot each time. A tail sound plays when the player is outside.
        if ( runtimeStat.gunStats.fireAudioEvent != null )
        {
            // Handle Automatic guns differently since they are more a hold button mechanism rather than single click fire.
            // Fire looped sound instead, cut at the beginning
            if ( runtimeStat.gunStats.gunMode == GunMode.Automatic
                && !runtimeStat.gunStats.useSingleFireAudio )
            {
                // Play looped sound
                if ( gunFireAudioSourceLooped == null )
                {
                    gunFireAudioSourceLooped = MyEventController.PlayAudioEvent(
                        runtimeStat.gunStats.automaticFireFirstAudioEvent != null ?
                            runtimeStat.gunStats.automaticFireFirstAudioEvent
                            : runtimeStat.gunStats.fireAudioEvent,
                        PlayerController.instance.transform.position );

                    // Play gun tail audio event if outside
                    if ( ! PlayerController.instance.IsPlayerInside() )
                    {
                        MyEventController.PlayAudioEvent(
                            runtimeStat.gunStats.automaticFireTailAudioEvent,
                            PlayerController.instance.transform.position );
                    }
                }
                // Just overlap with new sound
                else
                {
                    MyEventController.PlayAudioEvent( runtimeStat.gunStats.fireAudioEvent, PlayerController.instance.transform.position ).priority = 0;

                    // Play gun tail audio event if outside
                    if ( !PlayerController.instance.IsPlayerInside() )
                    {
                        MyEventController.PlayAudioEvent(
                            runtimeStat.gunStats.automaticFireTailAudioEvent,
                            PlayerController.instance.transform.position );
                    }
                }
            }

            // Just play single sound, this gets played many times
            else
            {
                // Play the "firing pin" sound before the actual sound
                if ( runtimeStat.gunStats.firePinAudioEvent != null )
                {
                    MyEventController.PlayAudioEvent( runtimeStat.gunStats.firePinAudioEvent, PlayerController.instance.transform.position );
                }

                AudioSource audioSource = MyEventController.PlayAudioEvent( runtimeStat.gunStats.fireAudioEvent, PlayerController.instance.transform.position );
                audioSource.priority = 0;

                // Play gun tail audio event if outside
                if ( !PlayerController.instance.IsPlayerInside() )
                {
                    MyEventController.PlayAudioEvent( runtimeStat.gunStats.automaticFireTailAudioEvent, PlayerController.instance.transform.position );
                }
            }
        }
    }


    private void ApplyRecoilForce( GunStats gunStats )
    {
        // Recoil can cost health and can push the player back. The push runs only when both the
        // force from PlayerStats and the gun's recoilDuration are above zero.
        float gunRecoilDamage = PlayerStats.instance.GetGunRecoilDamage( gunStats );
        if ( gunRecoilDamage > 0.0f )
        {
            PlayerController.instance.TakeDamage( gunRecoilDamage, null, true );
        }


        float gunRecoilForce = PlayerStats.instance.GetGunRecoilForce( gunStats );
        if ( gunRecoilForce > 0.0f )
        {
            if ( gunStats.recoilDuration > 0.0f )
            {
                GameController.instance.StartCoroutine( ApplyRecoilForceToPlayerCo( gunStats ) );
            }
        }
    }


    private IEnumerator ApplyRecoilForceToPlayerCo( GunStats gunStats )
    {
        // Re-applies an external move force once per physics step for about recoilDuration
        // seconds, lerping between the backward force and zero by the fraction of time left, and
        // finishes by applying zero. For example, recoilDuration 0.1 with fixedDeltaTime 0.02
        // gives about six steps, with the fraction near 1, 0.8, 0.6, 0.4, 0.2 and 0.
        float timeElapsed = gunStats.recoilDuration;
        Vector3 startForce = -PlayerController.instance.transform.forward * PlayerStats.instance.GetGunRecoilForce( gunStats );
        Vector3 endForce = Vector3.zero;

        // Just use physics time for ease
        while ( timeElapsed >= 0f )
        {
            PlayerController.instance.ApplyExternalMoveForce( Vector3.Lerp( startForce, endForce, timeElapsed / gunStats.recoilDuration ) );
            timeElapsed -= Time.fixedDeltaTime;

            yield return new WaitForFixedUpdate();
        }

        PlayerController.instance.ApplyExternalMoveForce( endForce );
    }


    private void ApplyFeedbackOnShot( GunStats gunStats )
    {
        // A null container means this gun has no shot feedback and nothing happens.
        FeedBackOnShotReturnContainer feedbackContainer = PlayerStats.instance.GetFeedbackOnShot( gunStats );
        if ( feedbackContainer != null )
        {
            GameController.instance.StartCoroutine( ApplyFeedbackOnShotCo( feedbackContainer ) );
        }
    }


    private IEnumerator ApplyFeedbackOnShotCo( FeedBackOnShotReturnContainer container )
    {
        // The self-damage comes after the container's delay and pushes along the player's backward
        // direction as it is when the delay ends.
        yield return new WaitForSeconds( container.delayBeforeFeedback );

        PlayerController.instance.TakeDamage( container.selfDamage, null, true, container.feedbackType,
                                            -PlayerController.instance.transform.forward, -1f, false, 0f, null, false, false );
    }


    private void LaunchProjectile( GunItemRuntimeStats runtimeStat )
    {
        // Spawn the ammo, we will launch the missile
        GameObject ammo = Instantiate( runtimeStat.gunStats.projectileAmmoPrefab, barrelTransform.position, barrelTransform.rotation ) as GameObject;
        GunProjectileAmmo gunAmmo = ammo.GetComponent<GunProjectileAmmo>();
        gunAmmo.LaunchProjectile( runtimeStat.gunStats );
    }


    private void SpawnFlame( GunItemRuntimeStats runtimeStat )
    {
        // Creates the flame object on the first call and, on later calls, only moves it to the
        // barrel, so one flame follows the gun while firing continues.
        if ( !flamethrowerAmmo )
        {
            GameObject ammo = Instantiate( runtimeStat.gunStats.flamethrowerAmmoPrefab, barrelTransform.position, barrelTransform.rotation ) as GameObject;
            flamethrowerAmmo = ammo.GetComponent<GunFlamethrowerAmmo>();
            flamethrowerAmmo.Flame( runtimeStat.gunStats );
        }

        flamethrowerAmmo.transform.position = barrelTransform.position;
        flamethrowerAmmo.transform.rotation = barrelTransform.rotation;
    }


    public void ShowMuzzleFlash()
    {
        // Restarting on each shot keeps the flash visible during fast fire, and each shot gets a
        // fresh 0.025 second window.
        if ( muzzleFlashCoroutine != null )
        {
            GameController.instance.StopCoroutine( muzzleFlashCoroutine );
        }
        muzzleFlashCoroutine = GameController.instance.StartCoroutine( ShowMuzzleFlashCo() );
    }

    private IEnumerator ShowMuzzleFlashCo()
    {
        // Shows the light and a random flash texture for 0.025 seconds, then hides both. The null
        // test skips hiding if the renderer has been destroyed in the meantime, since Unity
        // objects compare equal to null after destruction.
        muzzleLight.gameObject.SetActive( true );
        muzzleFlashRenderer.material.mainTexture = muzzleFlashTextures.RandomElement();
        muzzleFlashRenderer.gameObject.SetActive( true );

        yield return new WaitForSeconds( .025f );

        if ( muzzleFlashRenderer != null )
        {
            muzzleFlashRenderer.gameObject.SetActive( false );
            muzzleLight.gameObject.SetActive( false );
        }
    }


    private void CheckBulletRaycast( GunItemRuntimeStats runtimeStat, float spreadAngle )
    {
        // Resolves one bullet or pellet. The aiming ray comes from the mouse in precision mode, or
        // otherwise from the barrel along the player's forward with spread. RaycastAll up to 50
        // units gives candidate hits, which are filtered and sorted by distance. The nearest is
        // then re-aimed from the barrel with spread, and whatever it strikes gets damage, trap,
        // breakable or ambient handling plus surface effects. A miss draws a tracer into open
        // space.
        if ( PlayerController.instance.precisionCombatMode )
        {
            bulletRay = CameraController.instance.GetMouseScreenToRay();
        }
        else
        {
            bulletRay = new Ray( barrelTransform.position, PlayerController.instance.transform.forward );

            float gunAccuracy = PlayerStats.instance.GetGunAccuracy( runtimeStat.gunStats, isBaseSpread: true );
            // Hip fire spreads the ray when base accuracy is above zero, and shotgun-type guns
            // spread even when it is zero.
            if ( gunAccuracy > 0.0f
                || ( runtimeStat.gunStats.gunType == GunType.Shotgun ||
                    runtimeStat.gunStats.gunType == GunType.CombatShotgun ||
                        runtimeStat.gunStats.gunType == GunType.HighCaliberRifle ) )     // Always spread shotgun shots
            {
                bulletRay.direction = ApplySpreadToDirection( runtimeStat, bulletRay.direction, spreadAngle );
            }
        }

        hits.Clear();
        didRemoveRaycastHitFromCloseToWall = false;
        if ( PlayerController.instance.precisionCombatMode )
        {
            hits = Physics.RaycastAll( bulletRay, 50.0f, bulletIgnoreMask ).ToList();
            // Iterates backwards so that RemoveAt does not skip the next element. In precision
            // mode a hit is dropped when it is hidden procedural furniture, or when it has a
            // renderer that is disabled or does not cast shadows normally.
            for ( int i = hits.Count - 1; i >= 0; i-- )
            {
                // We have to treat furniture differently because of procedural component stays on, but is not showing
                if ( hits[i].transform.gameObject.layer == LayerMask.NameToLayer( Layers.Furniture ) )
                {
                    ProceduralFurniture proceduralFurniture = hits[i].transform.gameObject.GetProceduralFurniture();
                    if ( proceduralFurniture != null )
                    {
                        if ( !proceduralFurniture.IsShowing() )
                        {
                            hits.RemoveAt( i );
                            continue;
                        }
                    }

                    // Non procedural
                    else
                    {
                        Renderer hitRenderer = hits[i].transform.GetComponent<Renderer>();
                        if ( hitRenderer != null )
                        {
                            if ( !hitRenderer.enabled || hitRenderer.shadowCastingMode != ShadowCastingMode.On )
                            {
                                hits.RemoveAt( i );
                                continue;
                            }
                        }
                    }
                }

                if ( hits[i].transform.gameObject.layer == LayerMask.NameToLayer( Layers.Walls ) )
                {
                    Renderer hitRenderer = hits[i].transform.GetComponent<Renderer>();
                    if ( hitRenderer != null )
                    {
                        if ( !hitRenderer.enabled || hitRenderer.shadowCastingMode != ShadowCastingMode.On )
                        {
                            hits.RemoveAt( i );
                            continue;
                        }
                    }
                }

                // Non walls
                Renderer nonWallOrFurn = hits[i].transform.GetComponent<Renderer>();
                if ( nonWallOrFurn != null )
                {
                    if ( !nonWallOrFurn.enabled || nonWallOrFurn.shadowCastingMode != ShadowCastingMode.On )
                    {
                        hits.RemoveAt( i );
                        continue;
                    }
                }

                // Remove hits close to walls
                if ( Physics.Raycast( PlayerController.instance.transform.position + Vector3.up,
                                    PlayerController.instance.transform.forward,
                                    0.75f,
                                    bulletPlayerLineCastMask ) )
                {
                    // The wall probe casts 0.75 units forward from one unit above the player and
                    // does not depend on i. When it hits, every remaining hit is removed and the
                    // flag is set.
                    hits.RemoveAt( i );
                    didRemoveRaycastHitFromCloseToWall = true;
                }
            }

            // Sorted after filtering so that First below gives the nearest surviving hit.
            hits = hits.OrderBy( hit => hit.distance ).ToList();
        }
        else
        {
            hits = Physics.RaycastAll( bulletRay, 50.0f, bulletIgnoreMask ).ToList();
            // Remove hits close to walls
            for ( int i = hits.Count - 1; i >= 0; i-- )
            {
                // Same close-wall probe as in precision mode; hip fire applies no renderer
                // filtering before it.
                if ( Physics.Raycast( PlayerController.instance.transform.position + Vector3.up,
                                    PlayerController.instance.transform.forward,
                                    0.75f,
                                    bulletPlayerLineCastMask ) )
                {
                    hits.RemoveAt( i );
                    didRemoveRaycastHitFromCloseToWall = true;
                }
            }

            hits = hits.OrderBy( hit => hit.distance ).ToList();
        }


        if ( hits.Count > 0 )
        {
            bulletHitInfo = hits.First();
            // Process raycast again with new hit for spread, originally hit is cast from character,
            // now we are just checking for spread paths
            Vector3 spreadDir = ( bulletHitInfo.point - barrelTransform.position ).normalized;
            // The second cast goes from the barrel toward the chosen point with spread applied
            // again, so in hip fire spread is applied both to the aiming ray and to this cast. The
            // new hit replaces the old one only when it lands on a different point.
            spreadDir = ApplySpreadToDirection( runtimeStat, spreadDir, spreadAngle );
            RaycastHit spreadHit;
            // Found a new hit with a spread angle, update bullet info to use new hit
            if ( Physics.Raycast( barrelTransform.position, spreadDir, out spreadHit, 50.0f, bulletIgnoreMask ) )
            {
                if ( spreadHit.point != bulletHitInfo.point )
                {
                    bulletHitInfo = spreadHit;
                }
            }

            // Check for gun traces
            if ( UnityEngine.Random.value < GameSettings.instance.GunTracerSpawnChance
                && Vector3.Distance( barrelTransform.position, bulletHitInfo.point ) > GameSettings.instance.GunTracerOffset.min )
            {
                // A tracer appears with probability GunTracerSpawnChance, and only when the hit is
                // farther away than the minimum tracer offset.
                GameController.instance.StartCoroutine( ShowTracerCo( false, bulletHitInfo.point ) );
            }


            // Handle the logic for the traps
            trapBulletTrigger = bulletHitInfo.transform.GetComponent<TrapBulletTrigger>();
            // A trap trigger takes the shot in place of damage, breakable and bird handling.
            if ( trapBulletTrigger != null )
            {
                trapBulletTrigger.TriggerTrap();
            }

            else
            {

                // Looks for Enemy on the hit object or its children. A dead enemy falls through to
                // the breakable and bird checks.
                enemyBulletHit = bulletHitInfo.transform.gameObject.GetComponentInChildren<Enemy>();

                // We hit an enemy
                if ( enemyBulletHit != null && enemyBulletHit.IsAlive() )
                {
                    // Calculate player gun damage
                    float damageAmount = PlayerStats.instance.GetGunDamage( runtimeStat.gunStats, runtimeStat.bulletInventoryItem != null ? ( BulletStats ) runtimeStat.bulletInventoryItem.itemStats : null, enemyBulletHit.enemyStats );

                    // Critical hit?
                    bool showCritArmor = false;
                    // Damage is the PlayerStats gun damage, times the crit multiplier on a crit,
                    // times the difficulty multiplier and GameSettings.PlayerGunDamageMultiplier.
                    // For example, 20 base damage, a crit multiplier of 2, difficulty 1.5 and a
                    // setting of 1 give 60. A crit chance of 0.25 means Random.value falls below
                    // it a quarter of the time.
                    if ( UnityEngine.Random.value < PlayerStats.instance.GetCriticalHitChance( runtimeStat.gunStats, enemyBulletHit.enemyStats ) )
                    {
                        showCritArmor = true;
                        damageAmount *= PlayerStats.instance.GetCriticalHitMultiplier( runtimeStat.gunStats );
                    }

                    // Apply game difficulty multiplier
                    damageAmount *= GameController.instance.GameDifficultyMultiplier();

                    enemyBulletHit.TakeDamage( damageAmount * GameSettings.instance.PlayerGunDamageMultiplier,
                                               runtimeStat.gunStats.killingShotForce,
                                               bulletHitInfo,
                                               bulletHitInfo.point - barrelTransform.position,
                                               showCritArmor,
                                               showDamageNumbers: true );


                    // Slow effect for cryo/bulbus rounds
                    if ( PlayerStats.instance.GetGunSlowEnemyPercentage( runtimeStat.gunStats ) != 1.0f )
                    {
                        // slow enemy + death slow duration for cryo ammo
                        SlowEffect effect = enemyBulletHit.ApplyEffect<SlowEffect>( PlayerStats.instance.GetGunSlowEnemyDuration( runtimeStat.gunStats ) );
                        // A slow percentage of exactly 1.0 means no slow. Any other value applies
                        // a SlowEffect for the PlayerStats duration, configured with that
                        // percentage.
                        effect.Configure( true, PlayerStats.instance.GetGunSlowEnemyPercentage( runtimeStat.gunStats ) );
                    }
                }

                else
                {
                    bool wasVase = false;
                    
                    // Shatter vase
                    ThrowableObject possibleThrowable = bulletHitInfo.transform.gameObject.GetComponent<ThrowableObject>();
                    // A throwable that can be destroyed by shooting shatters, and the bird check
                    // is skipped for it.
                    if ( possibleThrowable && possibleThrowable.CanShootToDestroy() )
                    {
                        wasVase = true;
                        possibleThrowable.Shatter();
                    }
                    
                    if( !wasVase)
                    {
                        // Bird chirps if tree or bush
                        TreeAmbientSoundBirdSpawner treeSpawner = bulletHitInfo.transform.gameObject.GetComponent<TreeAmbientSoundBirdSpawner>();
                        if ( treeSpawner != null )
                        {
                            treeSpawner.WasShotByPlayer();
                        }
                    }

                }
            }

            // Surface effects run for any hit, subject to the misc-enemy check in
            // HandleSurfaceEffects.
            HandleSurfaceEffects( bulletHitInfo, enemyBulletHit );
        }

        else
        {
            // A miss caused by the close-wall probe gets no tracer. Otherwise the ray direction is
            // passed as hitPoint for an endless tracer.
            if ( ! didRemoveRaycastHitFromCloseToWall )
            {
                GameController.instance.StartCoroutine( ShowTracerCo( true, bulletRay.direction ) );
            }
        }
    }


    private void HandleSurfaceEffects( RaycastHit hitInfo, Enemy enemy )
    {
        // Plays the BulletHit surface audio at the hit point and spawns that event's prefabs; misc
        // minion enemies skip all of this. Non-boss enemies are cast to MinionEnemyStats to read
        // isMiscEnemy. On an enemy, each prefab goes to the nearest EnemyJoints-layer transform
        // under Root/COG, or under Root when COG is missing.
        if ( enemy != null && !enemy.enemyStats.IsBossEnemy() && ( ( MinionEnemyStats ) enemy.enemyStats ).isMiscEnemy )
        {
            return;
        }

        SurfaceInfoEventData eventData = hitInfo.transform.gameObject.GetSurfaceInfoEventData( SurfaceInfoEvents.BulletHit );

        // Play audio
        eventData.PlayAudioEvents( hitInfo.point, 1.0f );

        // Spawn hit prefabs
        foreach ( PrefabSpawnData spawnData in eventData.spawnData )
        {
            Vector3 spawnPosition = hitInfo.point;
            Vector3 fromNormal = hitInfo.normal;
            Transform attachableCollider = hitInfo.transform;


            // Get closest Transform joint in enemy if we hit one
            if ( enemy != null )
            {
                Transform closestTransform = null;
                // Only joints closer than the square root of 9999, about 100 units, can be chosen.
                // With none, the prefab goes to the enemy's root position.
                float closestSqrDist = 9999f;
                Transform rootArmature = enemy.transform.FindChild( "Root/COG" );
                if ( rootArmature == null )
                {
                    rootArmature = enemy.transform.FindChild( "Root" );
                }
                foreach ( Transform t in rootArmature.gameObject.GetAllComponents<Transform>() )
                {
                    if ( LayerMask.LayerToName( t.gameObject.layer ) != Layers.EnemyJoints )
                    {
                        continue;
                    }

                    float sqrDist = ( t.position - hitInfo.point ).sqrMagnitude;
                    if ( sqrDist < closestSqrDist )
                    {
                        closestSqrDist = sqrDist;
                        closestTransform = t;
                    }
                }

                // With no joint found, attachableCollider becomes null, so an attaching prefab
                // gets no parent.
                attachableCollider = closestTransform;

                if ( closestTransform != null )
                {
                    spawnPosition = closestTransform.position;
                }
                else
                {
                    spawnPosition = enemy.transform.position;
                }


                // Joints whose name contains head, in any case, keep their exact position; all
                // other joints are raised 0.25 units.
                if ( closestTransform != null && ! closestTransform.name.Contains( "head", System.StringComparison.OrdinalIgnoreCase ) )
                {
                    spawnPosition += ( Vector3.up * 0.25f );
                }
            }


            if ( spawnData.useDirection )
            {
                // Direction-based prefabs face along the line from barrel to hit instead of along
                // the surface normal.
                fromNormal = hitInfo.point - barrelTransform.position;
            }

            GameObject eventInstance = Instantiate( spawnData.prefab, spawnPosition, Quaternion.LookRotation( fromNormal ) ) as GameObject;
            if ( spawnData.attachToColliderObj )
            {
                eventInstance.transform.SetParent( attachableCollider );
            }
        }
    }


    private Vector3 ApplySpreadToDirection( GunItemRuntimeStats runtimeStat, Vector3 direction, float spreadAngle )
    {
        // Tilts a direction by a random amount toward one side of it. The perpendicular from the
        // cross product with up is rotated spreadAngle degrees about the direction, scaled by a
        // random value from zero to the accuracy figure, and added to the unit direction; the sum
        // is not normalized. Precision mode uses the non-base accuracy and hip fire uses the base
        // one. A direction straight up or down gives a zero cross product and therefore no spread.
        Vector3 originalDirection = direction.normalized;
        Vector3 spreadDirection = Vector3.Cross( originalDirection, Vector3.up );

        // Spreading
        spreadDirection = Quaternion.AngleAxis( spreadAngle, originalDirection ) * spreadDirection;

        float maxAccuracy = PlayerStats.instance.GetGunAccuracy( runtimeStat.gunStats, isBaseSpread: true );  // Best or hip-firing
        float minAccuracy = PlayerStats.instance.GetGunAccuracy( runtimeStat.gunStats, isBaseSpread: false);  // Worse or combat mode
        spreadDirection = UnityEngine.Random.Range( 0f, PlayerController.instance.precisionCombatMode ? minAccuracy : maxAccuracy ) * spreadDirection;

        return originalDirection + spreadDirection;
    }


    private float ConvertAccuracyToSpread( float accuracy )
    {
        // Maps accuracy in percent to a spread value: 0 gives GunZeroAccuracySpread, 100 gives 0,
        // and 50 gives half of it.
        return Mathf.Lerp( GameSettings.instance.GunZeroAccuracySpread, 0f, ( float ) accuracy / 100 );
    }


    private LineRenderer GetTracerLineRenderer()
    {
        // Takes the first disabled renderer from the pool and enables it to mark it as in use.
        // Returns null when all are busy, and ShowTracerCo then draws nothing.
        LineRenderer rend = tracerLineRenderers.FirstOrDefault( x => !x.enabled );
        if ( rend )
        {
            rend.enabled = true;
        }

        return rend;
    }


    private IEnumerator ShowTracerCo( bool infinite, Vector3 hitPoint )
    {

        // Draws a tracer with a random texture and random length across two end-of-frame waits,
        // then frees its renderer. With infinite set, hitPoint is a direction, and the tracer
        // starts a random offset out from the muzzle flash along it.
        LineRenderer rend = GetTracerLineRenderer();

        // Draw our tracer bullet line!
        if ( rend != null )
        {
            rend.material.mainTexture = tracerTextures.RandomElement();

            // Draw high for a tracer effect
            float tracerLength = GameSettings.instance.GunTracerLineLength.GetRandom();

            // If shooting in the sky
            if ( infinite )
            {
                Vector3 direction = hitPoint.normalized;
                Vector3 position = muzzleFlashRenderer.transform.position + ( direction * GameSettings.instance.GunTracerOffset.GetRandom() );

                rend.SetPosition( 0, position );
                rend.SetPosition( 1, position + ( direction * tracerLength ) );

                yield return new WaitForEndOfFrame();
            }
            else
            {
                Vector3 direction = ( hitPoint - muzzleFlashRenderer.transform.position ).normalized;
                float offset = GameSettings.instance.GunTracerOffset.GetRandom();

                // We don't currently have a Zs check for hitting walls, let's check wall distance
                if ( offset > Vector3.Distance( muzzleFlashRenderer.transform.position, hitPoint ) - tracerLength )
                {
                    // The tracer is skipped when it would reach past the hit. With a distance of
                    // 10, a length of 3 and an offset of 8, 8 exceeds 7, so the renderer is
                    // released and nothing is drawn.
                    rend.enabled = false;
                    yield break;
                }

                Vector3 position = muzzleFlashRenderer.transform.position + ( direction * offset );

                rend.SetPosition( 0, position );
                rend.SetPosition( 1, position + ( direction * tracerLength ) );

                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();

            rend.enabled = false;
        }
    }

    #region Events

    public void PlayEvent( AnimationEvent animationEvent )
    {
        // Handles animation events from the gun's clips. It finds the first entry in the main
        // gun's animationEvents whose event name matches the MyEvent passed in the event's object
        // parameter, and runs its sounds and spawns at the gun model's position. A name with no
        // entry only logs a warning.
        GunStats gunStats = runtimeStats[inventoryItem].gunStats;
        MyEvent myEvent = ( MyEvent )animationEvent.objectReferenceParameter;

        MyEventType eventType = MyEventType.Default;
        if ( Enum.IsDefined( typeof( MyEventType ), myEvent.name ) )
        {
            eventType = ( MyEventType ) Enum.Parse( typeof( MyEventType ), myEvent.name );
        }

        bool foundEventData = false;
        foreach ( MyEventData eventData in gunStats.animationEvents )
        {
            if ( eventData.myEvent.name == myEvent.name )
            {
                ExecuteEventData( eventData, go.transform.position );
                foundEventData = true;
                break;
            }
        }
        if ( !foundEventData )
        {
            Debug.LogWarning( "Didn't find any event data for generic event: " + myEvent.name );
        }
    }


    private void ExecuteEventData( MyEventData eventData, Vector3 eventPosition )
    {
        // Plays each audio event at the given position and spawns each spawn event relative to the
        // gun model, which CreateSpawningEvent reads from go.
        foreach ( MyAudioEventData audioEventData in eventData.audioEvents )
        {
            MyEventController.PlayAudioEvent( audioEventData, eventPosition );
        }

        foreach ( MySpawnEventData spawningEvent in eventData.spawnEvents )
        {
            CreateSpawningEvent( spawningEvent );
        }
    }


    private void CreateSpawningEvent( MySpawnEventData spawningEvent )
    {
        // Spawns at a child of the gun model found by attacherName, or at the model root when the
        // name is empty or not found. With detachOnSpawn set, the object goes to
        // LocalSettings.PutObjectInGarbage instead of being parented to the attacher.
        Transform transform = go.transform;
        // An empty attacher name uses the gun root, as does a name that is not found.
        Transform attacherTransform = spawningEvent.attacherName.Length > 0 ? transform.FindByName( spawningEvent.attacherName ) : transform;
        GameObject attacher = attacherTransform != null ? attacherTransform.gameObject : null;

        // Handle bad attacher naming
        if ( attacher == null )
        {
            attacher = transform.gameObject;
        }

        GameObject spawn = Instantiate( spawningEvent.prefab, attacher.transform.position, attacher.transform.rotation ) as GameObject;

        // Pretty much only used for bullet casing effects, we want to detach it from parent after it spawns so it doesn't get culled
        if ( spawningEvent.detachOnSpawn )
        {
            LocalSettings.instance.PutObjectInGarbage( spawn.transform );
        }
        else
        {
            spawn.transform.SetParent( attacher.transform );
        }
    }

    #endregion
}
