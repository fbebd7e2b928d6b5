/*
 * Drives the player during a mission. Update reads input and turns it into movement speed, aiming,
 * item use, interaction with highlighted objects and menu toggles, while FixedUpdate moves a
 * CharacterController along an eased camera-relative vector plus any external push. TakeDamage
 * scales incoming damage by player stats, spends health in PlayerStats, refreshes UI panels and
 * hands stagger reactions to PlayerStatusController. Clue gathering, medkits and retreating run as
 * coroutines that call CanControl(false) when they start and CanControl(true) when they end, so
 * any other code that takes control must give it back the same way. Death and a finished retreat
 * clear the alive flag, which stops input handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Other code, and several of this class's own methods, reach the player through
/// Singleton&lt;PlayerController&gt;.instance. The static IsPlayerInCombat reads the shadow-room
/// flag from that instance rather than from a caller.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    /// <summary>
    /// Cached in Awake. FixedUpdate moves the player only while this controller is enabled, and
    /// both ShowPlayerGraphics and EnableCollisionsWithEnemy can switch it off.
    /// </summary>
    private CharacterController characterController;
    private PlayerAnimationController animationController;
    private InventoryController inventory;
    private HealthBar healthBar;

    /// <summary>
    /// Each event starts as an empty lambda, so it can be invoked without a null check and
    /// subscribers simply add with +=. OnMove fires on every frame that has movement input, not
    /// once per step taken.
    /// </summary>
    public OnMoveEvent OnMove = () => { };
    /// <summary>
    /// Holds the get-hit reactions, dodging and both invulnerability flags. Many methods here only
    /// forward to it, so it must be assigned (in Awake) before any damage or dodge call.
    /// </summary>
    public PlayerStatusController playerStatusController { get; private set; }
    /// <summary>
    /// Raised on each Move frame in which sprinting is granted, so listeners hear it repeatedly
    /// while the sprint key stays down.
    /// </summary>
    public SprintingDel OnSprinting = () => { };
    public OnDodgeEvent OnDodge = () => { };
    /// <summary>
    /// Receives the feedback type after the stability adjustment in TakeDamage, not the type the
    /// attacker asked for.
    /// </summary>
    public OnPlayerDamageEvent OnPlayerDamage = feedbackType => { };
    /// <summary>
    /// Raised only when the room search finds a different room that is not null. The argument is
    /// true when that room is not outdoors. Leaving every room does not raise it.
    /// </summary>
    public OnEnteredHouseEvent OnEnteredHouse = isPlayerInside => { };
    /// <summary>
    /// Raised by Died with the current shadow-room flag. ExitToMainMenu does not raise it.
    /// </summary>
    public OnDiedEvent OnDied = wasInShadowRoom => { };

    /// <summary>
    /// These are read-only inspector mirrors. Update fills them only when running in the editor,
    /// and nothing in this class reads them back.
    /// </summary>
    [ReadOnly] public float _health;
    [ReadOnly] public float _maxHealth;
    [ReadOnly] public bool _isPlayerInside;
    [ReadOnly] public int _currentRoomNumber;
    [ReadOnly] public bool _isPlayerInCombat;
    [ReadOnly] public bool _isPlayerInCombatWithTimeout;
    [ReadOnly] public bool _isEnemyAttackingPlayer;
    [ReadOnly] public bool _isInvulnerable;
    [ReadOnly] public bool _isInvulnerableFromDodge;
    [ReadOnly] public string _playerCombatLastEnemy;
    /// <summary>
    /// Computed as Enemy.timeOfLastAttack minus Time.time. For example, 12 minus 10 gives 2, and
    /// the value turns negative once that moment has passed.
    /// </summary>
    [ReadOnly] public float _playerCombatGraceTimeLeft;
    [ReadOnly] public bool _isHazardAttackingPlayer;
    [ReadOnly] public string _playerCombatLastHazard;
    [ReadOnly] public float _playerCombatHazardGraceTimeLeft;

    /// <summary>
    /// When true, Look aims by raycasting the mouse into the scene and tilts the flashlight.
    /// Starting a sprint and StopPrecisionAimingMode both clear it.
    /// </summary>
    [HideInInspector] public bool precisionCombatMode;
    public bool referencePlaneAtFeet;
    public float referencePlaneVerticalOffset;
    public FloatRange gunVerticalAngle;
    public float gunAimLerpSpeed;
    public float gunAimWeightLerpSpeed;
    /// <summary>
    /// Pitch range for the flashlight during precision aiming, used as local X rotation. An aim
    /// angle at cursorAngleToPlayer.min maps to this max, and one at cursorAngleToPlayer.max maps
    /// to this min.
    /// </summary>
    public FloatRange flashlightVerticalAngle;
    /// <summary>
    /// Span of vertical aim angles that Look spreads across the flashlight pitch range.
    /// </summary>
    public FloatRange cursorAngleToPlayer;

    public bool gunTracerHorizontal;
    public float gunTracerMinDistance;
    
    /// <summary>
    /// Offset handed to ShowPlayerEffectText together with the player's transform when TakeDamage
    /// shows the EVADE text.
    /// </summary>
    public Vector2 effectTextAboveHeadOffset;
    [Range(0f, 1f)] public float stairsSlowPercentage;

    /// <summary>
    /// These base speeds are chosen by GetTargetMovespeed and then reused as divisors by
    /// UpdateAnimatorSpeed, so changing one also changes how fast the animation blends at a given
    /// speed.
    /// </summary>
    [SerializeField] private float blacklightMovespeed;
    [SerializeField] private float gadgetMovespeed;
    [SerializeField] private float combatMovespeed;
    [SerializeField] private float walkMovespeed;
    [SerializeField] private float runMovespeed;
    /// <summary>
    /// Multiplied by Time.deltaTime to form the Quaternion.Lerp fraction used when turning toward
    /// the aim point. At 10 and 60 fps, each frame covers about a sixth of the remaining angle.
    /// </summary>
    [SerializeField] private float rotationSpeed;

    /// <summary>
    /// Used only by UpdateAnimatorSpeed, as the divisor for the blend value while the
    /// furniture-thrower alert effect is active.
    /// </summary>
    public float alertMovespeed;
    
    /// <summary>
    /// Set from outside through HasGunEquipped(bool). It decides whether clicks fire and select
    /// combat objects, or search highlighted objects.
    /// </summary>
    private bool hasGunEquipped;
    private bool isShowingUiWindow;
    private bool isShowingQuickMenuUi;
    private bool isHiding;
    /// <summary>
    /// True from StartUsingMedkit until StopUsingMedkit. While true it blocks starting another
    /// medkit or stimpack, and it lets HandleStoppingMedkit react when the medkit key is released.
    /// </summary>
    private bool isUsingTimeBasedMedkit;
    /// <summary>
    /// Left-hand item saved by StartUsingStimpack so that StopUsingMedkit can make it visible
    /// again.
    /// </summary>
    private BaseItem itemBeforeUsingStimpack;
    private bool isPlayerInside;
    /// <summary>
    /// Set one physics step into RetreatCo. While true it blocks menu toggles and lets Escape or
    /// incoming damage cancel the retreat.
    /// </summary>
    private bool isRetreating;
    private bool isInShadowRoom;
    private bool isInCursedTvSequence;
    private bool isInCursedLightsSequence;

    /// <summary>
    /// Units per second by which Move lets currentMovespeed approach its target speed.
    /// </summary>
    private float acceleration = 10f;
	/// <summary>
	/// Written by Move, by dodging and by SetSpeed. FixedUpdate multiplies the camera-relative
	/// input direction by it.
	/// </summary>
	private float currentMovespeed;
    /// <summary>
    /// Raw axes from InputManager with y set to zero. FixedUpdate normalizes it and rotates it by
    /// the camera.
    /// </summary>
    private Vector3 inputVector;
    /// <summary>
    /// Displacement for one physics step. It is eased toward its target in FixedUpdate, includes
    /// the gravity component, and is passed to CharacterController.Move.
    /// </summary>
    private Vector3 moveDirection;
    private bool sprinting;
    /// <summary>
    /// canControl gates looking, actions, inventory keys and interaction. canControlMovement gates
    /// only Move, and FixedUpdate applies movement when either flag is true.
    /// </summary>
    private bool canControl = true;
    private bool canControlMovement = true;
    private bool canInteract = true;
    /// <summary>
    /// Cleared by Died, by ExitToMainMenu and at the end of a retreat. Unlike IsAlive() it never
    /// reads health.
    /// </summary>
    private bool isAlive = true;
    /// <summary>
    /// When false, HandlePlayerInput skips life regeneration even if PlayerStats reports it.
    /// </summary>
    private bool canHealWithLifeRegeneration = true;
    private bool isPlacingSummonCircle;
    private bool isDoingSummoningRitual;
    private bool canDodge = true;
    private bool canToggleMenus = true;
    private bool canToggleJournalMenu = true;
    private bool canToggleInventory = true;
    private bool canKickDoorsOpen = true;
    private bool canToggleTorch = true;
    private bool canThrowThrowables = true;
    private bool canDrawGun = true;

    private GameObject summonCircleSilhoutte;
    
    /// <summary>
    /// Added to every CharacterController.Move call, even when control is off. It stays in effect
    /// until something sets it again.
    /// </summary>
    public Vector3 externalMoveForce = Vector3.zero;

    private Vector3 currentHidingPosition;
    /// <summary>
    /// Cached transform, used in place of repeated transform lookups.
    /// </summary>
    private Transform myTransform;
    private GameObject mouseOverObject;
    /// <summary>
    /// The object under the cursor that is highlighted now. It can be destroyed elsewhere, so
    /// methods check it with HighlightedObjectExists before using it.
    /// </summary>
    private IHighlightableObject currentHighlightedObject;
    /// <summary>
    /// Combat object selected this frame by SelectCombatObjects. HandleMainFire tries its action
    /// before firing.
    /// </summary>
    private InteractableCombatObject currentInteractableCombatObject;
    private BaseItem itemBeforeHiding;
    private float parabolicMicHintTimer;
    private Transform flashlightMainLight;
    /// <summary>
    /// Local X pitch of the flashlight light at Awake. ResetFlashlightFromCombatMode restores it.
    /// </summary>
    private float flashlightMainLightStartXRotation;
    private int lookIgnoreMask;
    /// <summary>
    /// -1 means no room contains the player, and IsPlayerInNeutralZone tests exactly that value.
    /// </summary>
    private int currentRoomNumber = -1;
    /// <summary>
    /// Pose recorded on death. Update writes it back to the transform every frame while the alive
    /// flag is false.
    /// </summary>
    private Vector3 deadPosition;
    private Quaternion deadRotation;
    /// <summary>
    /// Facing captured whenever control or movement is taken away. HandlePlayerInput reapplies it
    /// every frame while control is off, so the facing stays fixed.
    /// </summary>
    private Quaternion cantControlRotation;
    private AudioSource retreatingCarStartAudio;
    /// <summary>
    /// Time.time after which UpdateSurfaceInfoType may raycast again.
    /// </summary>
    private float surfaceInfoCheckTimer;
    private Coroutine RetreatingCoroutine;
    /// <summary>
    /// Time.time after which the next room search may run.
    /// </summary>
    private float roomUpdateTimer;
    /// <summary>
    /// Room found by the previous search. Room events fire only when the search result differs from
    /// this value.
    /// </summary>
    private RoomInfo roomUpdateLastRoomInfo;

    /// <summary>
    /// Active effect components. ApplyEffect keeps ids unique in this list. GetCurrentEffects
    /// returns the same list object, so changes made by callers show up here.
    /// </summary>
    private List<EffectStatus> currentEffects = new List<EffectStatus>();
    /// <summary>
    /// Burn icon instance; UpdateVisualEffects creates it and destroys it.
    /// </summary>
    private GameObject burnStatusEffectGo;
    private GameObject stealthLights;
    /// <summary>
    /// 0.2 seconds, so the room search runs at most five times per second.
    /// </summary>
    private float roomUpdateRate = 0.2f;
    /// <summary>
    /// Time.time before which another stimpack cannot be used; UseStimpack sets it.
    /// </summary>
    private float stimpackUseTimer = 0f;

    /// <summary>
    /// Static, so every instance shares it and it keeps its value across scene loads. It records
    /// whether HandleCombatAmbience last switched to combat ambience.
    /// </summary>
    private static bool lastIsInCombat;

    /// <summary>
    /// Sound of an equipped medkit. It is stopped when a new medkit starts and when a non-stimpack
    /// medkit is put away.
    /// </summary>
    private AudioSource usingMedkitAudio;

    /// <summary>
    /// Set to 1 in Awake and otherwise only stored here for other code to read.
    /// </summary>
    public float targetLightIntensityMultiForDarkHazards { get; private set; }

    /// <summary>
    /// Last surface found under the player. It keeps its value when the floor raycast misses.
    /// </summary>
    public SurfaceInfoStats currentSurfaceInfoStats { get; private set; }

    /// <summary>
    /// Returns the combat state and, as a side effect, switches the music between combat and normal
    /// ambience unless the player is in the shadow room. Update calls it every frame for that side
    /// effect, so changing how combat is detected also changes the music.
    /// </summary>
    public static bool IsPlayerInCombat(bool checkWithTimeout = true)
    {
        // True during a boss fight (boss summoned and not yet killed), or while any enemy or
        // hazard attack check passed false reports. && binds tighter than ||, so the boss test is
        // a single term.
        var isInCombat = Singleton<GameController>.instance.hasSummonedBoss && !Singleton<GameController>.instance.didKillBoss
                         || Enemy.IsEnemyAttackingPlayer(false) || HazardController.IsHazardAttackingPlayer(false);

        // No music switching happens in the shadow room, so lastIsInCombat keeps whatever value it
        // had on entry.
        if (!Singleton<PlayerController>.instance.IsInShadowRoom())
        {
            HandleCombatAmbience(isInCombat);
        }

        // With the default true, the combined check is returned unchanged. With false, the result
        // also turns false as soon as Enemy.IsEnemyAttackingPlayer(true) or
        // HazardController.IsHazardAttackingPlayer(true) reports, even while the first check still
        // holds.
        if (checkWithTimeout)
        {
            return isInCombat;
        }

        var hasEndedCombat = Enemy.IsEnemyAttackingPlayer(true) || HazardController.IsHazardAttackingPlayer(true);

        return isInCombat && !hasEndedCombat;
    }

    /// <summary>
    /// A small state machine keyed on the static lastIsInCombat, so repeated calls with the same
    /// inputs do nothing. Update calls it once per frame, and the editor mirrors call it twice
    /// more, with no extra switching.
    /// </summary>
    private static void HandleCombatAmbience(bool isInCombat)
    {
        if (isInCombat)
        {
            // Inside combat, the same true-flag checks that end combat in IsPlayerInCombat(false)
            // switch back to normal ambience. This happens once: lastIsInCombat becomes false, so
            // the next frame with the same inputs leaves the music alone.
            var toAmbienceTransition = Enemy.IsEnemyAttackingPlayer(true) || HazardController.IsHazardAttackingPlayer(true);
            if (toAmbienceTransition)
            {
                if (lastIsInCombat)
                {
                    lastIsInCombat = false;
                    Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameAmbience, 1f, 0f, 0f);
                    Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.ParabolicHints, 0f);
                }
            }
            else if (lastIsInCombat != isInCombat)
            {
                // Entering combat crossfades to combat ambience over one second and sets the
                // parabolic hint bus to -80 dB, which silences it.
                lastIsInCombat = isInCombat;
                Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameCombatAmbience, 1f, 0f, 0f);
                Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.ParabolicHints, -80f);
            }
        }
        else if (lastIsInCombat != isInCombat)
        {
            // Leaving combat restores normal ambience and sets the hint bus back to 0 dB.
            lastIsInCombat = isInCombat;
            Singleton<SoundController>.instance.CrossFadeMusic(Singleton<AudioEventData>.instance.InGameAmbience, 1f, 0f, 0f);
            Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.ParabolicHints, 0f);
        }
    }

    /// <summary>
    /// Freezes the player and empties the right hand. Passing true makes UnequipItems leave the
    /// torch, the aim layer and the stats panel alone.
    /// </summary>
    public void CompletedMission()
    {
        CanControl(false);
        UnequipItems(true);
    }

    public void SetPlayerStatus(PlayerStatus playerStatus)
    {
        playerStatusController.SetStatus(playerStatus);
    }

    public PlayerStatus GetPlayerStatus()
    {
        return playerStatusController.playerStatus;
    }

    /// <summary>
    /// Replaces any previous force rather than adding to it. To stop the push, the caller must set
    /// Vector3.zero.
    /// </summary>
    public void ApplyExternalMoveForce(Vector3 force)
    {
        externalMoveForce = force;
    }

    public Vector3 GetExternalMoveForce()
    {
        return externalMoveForce;
    }

    /// <summary>
    /// While true, room tracking and ambience switching pause, and Died reports the shadow room to
    /// OnDied listeners.
    /// </summary>
    public void IsInShadowRoom(bool state)
    {
        isInShadowRoom = state;
    }

    public bool IsInShadowRoom()
    {
        return isInShadowRoom;
    }

    public void IsInCursedTvSequence(bool state)
    {
        isInCursedTvSequence = state;
    }

    public bool IsInCursedTvSequence()
    {
        return isInCursedTvSequence;
    }

    public void IsInCursedLightsSequence(bool state)
    {
        isInCursedLightsSequence = state;
    }

    public bool IsInCursedLightsSequence()
    {
        return isInCursedLightsSequence;
    }

    public void SetTargetLightIntensityMultiForDarkHazards(float multi)
    {
        targetLightIntensityMultiForDarkHazards = multi;
    }

    /// <summary>
    /// The component is added before the duplicate check because the id is read from the new
    /// instance. A duplicate is destroyed but still returned. Unity's Destroy takes effect later,
    /// so the caller receives a component that never had SetEffect called and will soon disappear.
    /// </summary>
    public T ApplyEffect<T>(float duration) where T : EffectStatus
    {
        var effectStatus = (EffectStatus) gameObject.AddComponent<T>();

        if (!currentEffects.Exists(x => x.id == effectStatus.id))
        {
            effectStatus.SetEffect(duration);
            // OnEffectEnded removes the entry when the effect finishes on its own.
            effectStatus.onEffectEnded += OnEffectEnded;
            currentEffects.Add(effectStatus);
        }
        else
        {
            Destroy(effectStatus);
        }

        // Runs in both branches so the burn icon matches the list.
        UpdateVisualEffects();
        return (T) effectStatus;
    }

    /// <summary>
    /// Drops every entry of this type from the list. The effect components themselves stay attached
    /// to the GameObject.
    /// </summary>
    public void RemoveEffect(EffectType effectType)
    {
        currentEffects.RemoveAll(x => x.effectType == effectType);
        UpdateVisualEffects();
    }

    public void RemoveEffectById(int effectId)
    {
        // Same as RemoveEffect, but matches one id instead of a whole type.
        currentEffects.RemoveAll(x => x.id == effectId);
        UpdateVisualEffects();
    }

    public List<EffectStatus> GetCurrentEffects()
    {
        return currentEffects;
    }

    /// <summary>
    /// Returns the first entry of the given type, or null if there is none.
    /// </summary>
    public EffectStatus GetEffect(EffectType effectType)
    {
        if (currentEffects.Exists(es => es.effectType == effectType))
        {
            return currentEffects.First(es => es.effectType == effectType);
        }

        return null;
    }

    /// <summary>
    /// Handler subscribed in ApplyEffect. It removes the ended effect by id and refreshes the burn
    /// icon.
    /// </summary>
    private void OnEffectEnded(int id)
    {
        currentEffects.RemoveAll(x => x.id == id);
        UpdateVisualEffects();
    }

    /// <summary>
    /// Handles only the burn icon, and only when GameSettings enables it. With the setting off,
    /// this method neither creates nor destroys an icon.
    /// </summary>
    private void UpdateVisualEffects()
    {
        if (Singleton<GameSettings>.instance.showBurnStatusOnPlayer)
        {
            var hasBurnEffect = currentEffects.Exists(x => x.effectType == EffectType.Burn);
            if (hasBurnEffect)
            {
                // Created once per burn. It is placed statusHeightOnPlayer above the player's
                // position and parented to the player so it follows.
                if (burnStatusEffectGo == null)
                {
                    burnStatusEffectGo = Instantiate(Singleton<Prefabs>.instance.BurntStatusIcon);
                    burnStatusEffectGo.transform.position = myTransform.position + (Vector3.up * Singleton<GameSettings>.instance.statusHeightOnPlayer);
                    burnStatusEffectGo.transform.SetParent(myTransform);
                }
            }
            else
            {
                if (burnStatusEffectGo != null)
                {
                    // Once Unity completes the destroy, the reference compares equal to null, so a
                    // later burn creates a fresh icon.
                    Destroy(burnStatusEffectGo);
                }
            }
        }
    }

    public bool IsSprinting()
    {
        return sprinting;
    }

    public bool HasGunEquipped()
    {
        return hasGunEquipped;
    }

    public GunItem GetEquippedGun()
    {
        return inventory.GetGun();
    }

    /// <summary>
    /// Move overwrites this on every frame it runs, using MoveTowards from this value, so while
    /// Move is active this acts as a starting speed.
    /// </summary>
    public void SetSpeed(float speed)
    {
        currentMovespeed = speed;
    }

    public bool CanKickDoorsOpen()
    {
        return canKickDoorsOpen;
    }

    public void CanKickDoorsOpen(bool state)
    {
        canKickDoorsOpen = state;
    }

    /// <summary>
    /// Integer form of CanControl: 1 grants control and any other value removes it.
    /// </summary>
    public void CanControlEvent(int state)
    {
        CanControl(state == 1);
    }

    public bool IsPlayerInNeutralZone()
    {
        return currentRoomNumber == -1;
    }

    public bool IsPlayerInside()
    {
        return isPlayerInside;
    }

    /// <summary>
    /// The CharacterController follows the second argument, not the first. (false, true) hides the
    /// player and removes collisions, as RetreatCo does, and (true, false) restores both. Only the
    /// first child Renderer found is toggled.
    /// </summary>
    public void ShowPlayerGraphics(bool state, bool disableCharacterController)
    {
        transform.GetComponent<CharacterController>().enabled = !disableCharacterController;

        transform.GetComponentInChildren<Renderer>().enabled = state;
        if (state)
        {
            GetInventory().TurnTorchOn(true, true, false);
        }
        else
        {
            GetInventory().TurnTorchOff(true, false, true);
        }

        // Body items and holstered guns follow the same visibility as the main renderer.
        inventory.ShowEquippedBodyItems(state);
        inventory.ShowHolsteredGuns(state);
    }

    public void IsDoingSummoningRitual(bool state)
    {
        isDoingSummoningRitual = state;
    }

    public bool IsPlacingSummonCircle()
    {
        return isPlacingSummonCircle;
    }

    /// <summary>
    /// Each true call spawns a silhouette at the player's position and keeps only the newest
    /// reference. A false call destroys that referenced silhouette.
    /// </summary>
    public void IsPlacingSummonCircle(bool state)
    {
        isPlacingSummonCircle = state;
        if (state)
        {
            summonCircleSilhoutte = (GameObject) Instantiate(Singleton<Prefabs>.instance.SummonCircleSilhoutte, myTransform.position, Quaternion.identity);
        }
        else
        {
            if (summonCircleSilhoutte)
            {
                Destroy(summonCircleSilhoutte);
            }
        }
    }

    /// <summary>
    /// Writes speed and direction only while the status controller reports a dodge. The animation
    /// receives the normalized direction as its speed vector.
    /// </summary>
    public void SetDodgeMovespeedAndDirection(float speed, Vector3 direction, bool initialSet = false)
    {
        if (IsDodging())
        {
            currentMovespeed = speed;
            moveDirection = direction;
            animationController.SetPlayerSpeed(direction.normalized);
        }
    }

    public void CanHealWithLifeRegeneration(bool state)
    {
        canHealWithLifeRegeneration = state;
    }

    /// <summary>
    /// Sets both control flags together. Taking control away records the current facing for
    /// HandlePlayerInput to hold. Unless told otherwise, it also zeroes speed and motion, so the
    /// player stops at once instead of easing to a halt.
    /// </summary>
    public void CanControl(bool state, bool zeroOutMovespeed = true)
    {
        canControl = state;
        canControlMovement = state;

        if (!state)
        {
            cantControlRotation = myTransform.rotation;

            // With false, speed and direction are kept. FixedUpdate does not apply them while both
            // flags are off, and Move recomputes them once control returns.
            if (zeroOutMovespeed)
            {
                currentMovespeed = 0f;
                moveDirection = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Changes only the movement flag, so looking and actions still work. Removing movement records
    /// the facing and stops motion, the same as CanControl(false).
    /// </summary>
    public void CanControlMovement(bool state)
    {
        canControlMovement = state;

        if (!state)
        {
            cantControlRotation = myTransform.rotation;
            currentMovespeed = 0f;
            moveDirection = Vector3.zero;
        }
    }

    public bool CanToggleMenus()
    {
        return canToggleMenus;
    }

    public void CanToggleMenus(bool state)
    {
        canToggleMenus = state;
    }

    /// <summary>
    /// Also hides or shows the journal button on the quick menu, so the button matches the flag.
    /// </summary>
    public void CanToggleJournalMenu(bool state)
    {
        canToggleJournalMenu = state;
        Singleton<UIController>.instance.quickMenuController.journalMenuButton.gameObject.SetActive(state);
    }

    /// <summary>
    /// Like CanToggleJournalMenu, this also hides or shows the inventory button. When false,
    /// ToggleInventory does nothing.
    /// </summary>
    public void CanToggleInventory(bool state)
    {
        canToggleInventory = state;
        Singleton<UIController>.instance.quickMenuController.inventoryMenuButton.gameObject.SetActive(state);
    }

    public void CanDrawGun(bool state)
    {
        canDrawGun = state;
    }

    public void CanToggleTorch(bool state)
    {
        canToggleTorch = state;
    }

    public void CanThrowThrowables(bool state)
    {
        canThrowThrowables = state;
    }

    public IHighlightableObject GetCurrentHighlightedObject()
    {
        return currentHighlightedObject;
    }

    /// <summary>
    /// Drawing a gun removes the search highlight. Holstering unselects the current combat object,
    /// provided both it and its GameObject are still present.
    /// </summary>
    public void HasGunEquipped(bool state)
    {
        hasGunEquipped = state;
        if (hasGunEquipped)
        {
            if (HighlightedObjectExists(currentHighlightedObject))
            {
                currentHighlightedObject.ShowHighlight(false);
            }
        }
        else if (currentInteractableCombatObject != null && currentInteractableCombatObject.gameObject != null)
        {
            currentInteractableCombatObject.Unselected();
        }
    }

    /// <summary>
    /// Sets the flashlight's pitch back to its Awake value and zeroes the other two angles.
    /// </summary>
    public void ResetFlashlightFromCombatMode()
    {
        flashlightMainLight.localEulerAngles = new Vector3(flashlightMainLightStartXRotation, 0f, 0f);
    }

    /// <summary>
    /// Runs the same three steps Move runs when a sprint starts.
    /// </summary>
    public void StopPrecisionAimingMode()
    {
        precisionCombatMode = false;
        GetAnimationController().SetLayerWeight("Aim", 0f);
        ResetFlashlightFromCombatMode();
    }

    public bool IsShowingUiWindow()
    {
        return isShowingUiWindow;
    }

    /// <summary>
    /// Opening a window stops motion and shows a generic cursor. Closing it restores the mouse
    /// settings saved on open, so true and false calls must come in pairs.
    /// </summary>
    public void ShowingUiWindow(bool state)
    {
        isShowingUiWindow = state;
        if (state)
        {
            // Clears only the eased motion vector. Speed is left as it is.
            moveDirection = Vector3.zero;
            MouseCursors.SaveMouseSettings();
            MouseCursors.ShowMouse(true);
            MouseCursors.UpdateMouseIcon(CursorType.Generic);
        }
        else
        {
            MouseCursors.RevertMouseSettings();
            // If the player is hiding when the window closes, the hide cursor replaces whatever
            // the revert restored.
            if (isHiding)
            {
                MouseCursors.UpdateMouseIcon(CursorType.Hide);
            }
        }
    }

    /// <summary>
    /// Start runs after Awake, so prefabs and the Head bone are looked up once both are ready. The
    /// breath vapour starts fully transparent, and HandleThermalScannerHint raises its alpha near
    /// thermal clues.
    /// </summary>
    private void Start()
    {
        thermalBreathParticles = Instantiate(Singleton<Prefabs>.instance.ThermalBreathVapor).GetComponentInChildren<ParticleSystem>();
        // The particle system's parent is attached to the Head bone and reset to zero local
        // offset, so the vapour appears at the head.
        thermalBreathParticles.transform.parent.SetParent(transform.FindByName("Head"));
        thermalBreathParticles.transform.parent.ZeroOut();
        var main = thermalBreathParticles.main;
        var mainColor = main.startColor.color;
        main.startColor = new Color(mainColor.r, mainColor.g, mainColor.b, 0f);

        // Starting surface until UpdateSurfaceInfoType finds a real floor.
        currentSurfaceInfoStats = ConfigData.surfaceInfoConfig.GetDefaultSurfaceInfoStats();
    }

    public void IsShowingQuickMenuUi(bool state)
    {
        isShowingQuickMenuUi = state;
    }

    public bool IsShowingQuickMenuUi()
    {
        return isShowingQuickMenuUi;
    }

    public PlayerAnimationController GetAnimationController()
    {
        return animationController;
    }

    public InventoryController GetInventory()
    {
        return inventory;
    }

    /// <summary>
    /// Disables the whole CharacterController, so FixedUpdate also stops moving the player while
    /// this is false.
    /// </summary>
    public void EnableCollisionsWithEnemy(bool state)
    {
        characterController.enabled = state;
    }

    public bool CanControl()
    {
        return canControl;
    }

    public void CanDodge(bool state)
    {
        canDodge = state;
    }

    public bool CanActivateTrap()
    {
        return canControl || isHiding;
    }

    /// <summary>
    /// Withdrawing interaction removes any highlight and shows the combat cursor. Granting it back
    /// shows the generic cursor.
    /// </summary>
    public void CanInteract(bool state)
    {
        canInteract = state;
        if (!canInteract)
        {
            if (HighlightedObjectExists(currentHighlightedObject))
            {
                currentHighlightedObject.ShowHighlight(false);
            }

            MouseCursors.UpdateMouseIcon(CursorType.Combat);
        }
        else
        {
            MouseCursors.UpdateMouseIcon(CursorType.Generic);
        }
    }

    public int GetCurrentRoomNumber()
    {
        return currentRoomNumber;
    }

    public bool IsHiding()
    {
        return isHiding;
    }

    /// <summary>
    /// After PlayerStats lowers the maximum, both health bars and the inventory stats panel are
    /// refreshed.
    /// </summary>
    public void ReduceMaxHealth(float amount)
    {
        Singleton<PlayerStats>.instance.ReduceMaxHealth(amount);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerMaxHealth();
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
    }

    /// <summary>
    /// Negative amounts subtract. No death check runs here; ForceTakeDamage and TakeDamage run
    /// their own.
    /// </summary>
    public void AddHealth(float amount)
    {
        Singleton<PlayerStats>.instance.AddToCurrentHealth(amount);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
    }

    public void SetThrowValues(float thrownDistance, float throwDuration)
    {
        playerStatusController.getHitThrowDistance = thrownDistance;
        playerStatusController.getHitThrowDuration = throwDuration;
    }

    public void SetSlideValues(float slideDistance, float slideDuration)
    {
        playerStatusController.getHitSlideDistance = slideDistance;
        playerStatusController.getHitSlideDuration = slideDuration;
    }

    /// <summary>
    /// -1 for either argument keeps the stored value. For example, (2, -1) changes only the smash
    /// duration.
    /// </summary>
    public void SetSmashValues(float smashDuration, float recoveryDuration)
    {
        if (smashDuration != -1)
        {
            playerStatusController.getHitSmashDuration = smashDuration;
        }

        if (recoveryDuration != -1)
        {
            playerStatusController.getHitSmashRecovery = recoveryDuration;
        }
    }

    public void SetElectrocutedValues(float stunDuration, float recoveryDuration)
    {
        playerStatusController.getHitElectrocutedDuration = stunDuration;
        playerStatusController.getHitElectrocutedRecovery = recoveryDuration;
    }

    /// <summary>
    /// Goes straight to the status controller, skipping health, invulnerability and the stability
    /// downgrade.
    /// </summary>
    public void GetHitThrown(Vector3 direction, MeleeAttackDestructionType playerDestructionType = MeleeAttackDestructionType.None,
                             MeleeAttackPlayerFeedbackType feedbackType = MeleeAttackPlayerFeedbackType.Default)
    {
        playerStatusController.DoGetHitThrown(direction, playerDestructionType, feedbackType);
    }

    public void GetHitSlide(Vector3 direction, MeleeAttackPlayerFeedbackType feedbackType = MeleeAttackPlayerFeedbackType.Default)
    {
        playerStatusController.DoGetHitSlide(direction, feedbackType);
    }

    public void ForceStopDodge()
    {
        playerStatusController.ForceStopDodge();
    }

    /// <summary>
    /// Reads health rather than the isAlive flag, so it still returns true after a retreat has
    /// cleared the flag with health remaining.
    /// </summary>
    public bool IsAlive()
    {
        return Singleton<PlayerStats>.instance.GetCurrentHealth() > 0;
    }

    /// <summary>
    /// Unlike TakeDamage, this skips the alive and invulnerability checks, stat and difficulty
    /// scaling, god mode, blood and stagger. Health, UI, analytics, the screen flash, closing quick
    /// menus and the death check still run.
    /// </summary>
    public void ForceTakeDamage(float damage)
    {
        //Damage health here
        Singleton<PlayerStats>.instance.AddToCurrentHealth(-damage);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
        AnalyticsController.PlayerTookDamage(damage, Singleton<PlayerStats>.instance.GetCurrentHealth());
        // Flash strength is the damage as a fraction of max health. For example, 25 damage with
        // 100 max health gives 0.25.
        Singleton<ScreenDamageEffectController>.instance.ShowEffect(damage / Singleton<PlayerStats>.instance.GetMaxHealth());

        ForceCloseQuickMenus();
        CheckIfPlayerDied(false);
    }

    /// <summary>
    /// Applies a hit in a fixed order: early exits for a dead player, invulnerability, evasion and
    /// dodge, then retreat cancellation, scaling, health loss and UI, then blood, then the stagger
    /// reaction. Each early exit skips everything after it, so dodge rewards and evasion text never
    /// come with health loss.
    /// </summary>
    public void TakeDamage(float damage, Enemy fromEnemy = null, bool undodgeable = false, MeleeAttackPlayerFeedbackType feedbackType = MeleeAttackPlayerFeedbackType.Default,
                           Vector3 feedbackDirection = default(Vector3), float stunDuration = -1f, bool isFromBossRain = false, float stabilityDamage = 0f, GameObject projectileImpactPrefab = null,
                           bool didEvadeAttack = false, bool isDirectDamage = false, bool ignoreInvincibility = false)
    {
        // Dead players ignore damage. This reads the flag, not health.
        if (!isAlive)
        {
            return;
        }

        // Invulnerability comes from the status controller flag or an Invulnerability effect;
        // ignoreInvincibility bypasses both.
        if (!ignoreInvincibility && IsInvulnerable())
        {
            return;
        }

        // An evaded hit shows EVADE text with its sound and deals no damage.
        if (didEvadeAttack)
        {
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowPlayerEffectText(myTransform, effectTextAboveHeadOffset, "EVADE", Color.white, Singleton<AudioEventData>.instance.PlayerEvadedAttack);
            return;
        }

        // Dodge invulnerability blocks every hit not marked undodgeable. Rewards are granted only
        // while a dodge is still running. The counter attack needs a source enemy, but its effect
        // spawns either way.
        if (!undodgeable)
        {
            if (IsInvulnerableFromDodge())
            {
                if (IsDodging())
                {
                    if (Singleton<PlayerStats>.instance.GetSuccessfulDodgeCounterAttackDamage() > 0f)
                    {
                        if (fromEnemy != null)
                        {
                            fromEnemy.TakeDamage(Singleton<PlayerStats>.instance.GetSuccessfulDodgeCounterAttackDamage(), 0f, default(RaycastHit), default(Vector3), false, true);
                        }

                        Instantiate(Singleton<Prefabs>.instance.SuccessfulDodgeCounterAttackEffect, myTransform.position, Quaternion.identity);
                    }

                    // A successful dodge heals through AddHealth, so the health UI refreshes, and
                    // a heal effect is attached to the player.
                    if (Singleton<PlayerStats>.instance.GetSuccessfulDodgeHealAmount() > 0)
                    {
                        AddHealth(Singleton<PlayerStats>.instance.GetSuccessfulDodgeHealAmount());
                        Instantiate(Singleton<Prefabs>.instance.SuccessfulDodgeHealEffect, myTransform.position, Quaternion.identity, myTransform);
                    }
                }

                return;
            }
        }

        // A hit cancels the car retreat, except when it comes from boss rain. Unlike
        // CancelRetreating, this does not stop retreatingCarStartAudio.
        if (isRetreating && !isFromBossRain && RetreatingCoroutine != null)
        {
            StopCoroutine(RetreatingCoroutine);
            RetreatingCoroutine = null;
            isRetreating = false;
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().HideInteractionTimer();
            ShowPlayerGraphics(true, false);
            Singleton<TrunkInventoryController>.instance.TurnLightsOn(false);
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowRetreatCancelMessage(false);
            CanControl(true, true);
        }

        // God mode zeroes the amount, but the rest still runs: UI refresh, analytics, blood and
        // the stagger reaction.
        if (Singleton<GameController>.instance.godModeActive)
        {
            damage = 0;
        }

        // Direct damage skips all four factors. Otherwise, for example, 20 damage × 1.2 extra
        // taken × 0.5 armour × 1.0 resistance = 12, and dividing by a difficulty multiplier of 1.5
        // gives 8.
        if (!isDirectDamage)
        {
            damage *= Singleton<PlayerStats>.instance.GetExtraDamageTakenMultiplier();
            damage *= Singleton<PlayerStats>.instance.ArmourDamageReductionMultiplier(fromEnemy == null ? null : fromEnemy.enemyStats);
            damage *= Singleton<PlayerStats>.instance.ResistanceMultiplier(fromEnemy == null ? null : fromEnemy.enemyStats);
            damage /= Singleton<GameController>.instance.GameDifficultyMultiplier();
        }

        //Damage health here
        Singleton<PlayerStats>.instance.AddToCurrentHealth(-damage);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().UpdatePlayerHealth();
        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdatePlayerStats();
        // Mission stats record the scaled amount, so god mode adds nothing to damage taken.
        GameController.missionSummaryContainer.stats.damageTaken += damage;
        AnalyticsController.PlayerTookDamage(damage, Singleton<PlayerStats>.instance.GetCurrentHealth(), fromEnemy);
        Singleton<ScreenDamageEffectController>.instance.ShowEffect(damage / Singleton<PlayerStats>.instance.GetMaxHealth());

        if (feedbackDirection.Equals(default(Vector3)))
        {
            feedbackDirection = Vector3.zero;
        }

        //Instantiate blood particles
        if (feedbackType != MeleeAttackPlayerFeedbackType.Grab)
        {
            if (projectileImpactPrefab != null)
            {
                var impactPrefab = Instantiate(projectileImpactPrefab);
                var translate = impactPrefab.AddComponent<TranslateFollow>();
                translate.enabled = false;
                translate.maintainOffset = true;
                translate.target = transform.FindByName("Spine_3").gameObject;
                // The impact is placed 0.3 units from the Spine_3 bone, on the side opposite
                // feedbackDirection. For example, a direction of +X puts it 0.3 toward -X.
                impactPrefab.transform.position = transform.FindByName("Spine_3").position + (-feedbackDirection.normalized * 0.3f);
                // Following and showing are deferred through ExecuteAfter with a zero delay, after
                // the position has been set and with maintainOffset on.
                this.ExecuteAfter(0f, () =>
                {
                    translate.enabled = true;
                    impactPrefab.SetActive(true);
                });
                Singleton<LocalSettings>.instance.PutObjectInGarbage(impactPrefab.transform);
            }
            else
            {
                HandleGetHitBloodEffects(fromEnemy, feedbackDirection);
            }
        }

        // Stability may lower the reaction one step. Listeners and the branches below see the
        // lowered type, while Slide and Throw still pass the original type on to the status
        // controller.
        var actualFeedbackType = AdjustFeedbackTypeFromStability(feedbackType, stabilityDamage);

        OnPlayerDamage(actualFeedbackType);

        // This closes an open journal or skill table. Inventory views stay open, because
        // ForceCloseQuickMenus does nothing while the player inventory panel is showing, and the
        // trunk view shows that panel too.
        ForceCloseQuickMenus();

        // Only Small and Default check for death here. Heavier reactions stop any dodge and go to
        // the status controller without a death check in this method. Grab, and any type not
        // listed, reaches no branch.
        if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Small)
        {
            playerStatusController.DoGetHitSmall(feedbackDirection);
            CheckIfPlayerDied(false);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Medium)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitMedium(feedbackDirection);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Slide)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitSlide(feedbackDirection, feedbackType);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Smash)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitSmash(feedbackDirection);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Collapse)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitCollapse(feedbackDirection);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Electrocuted)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitElectrocuted(feedbackDirection);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Throw)
        {
            playerStatusController.ForceStopDodge();
            playerStatusController.DoGetHitThrown(feedbackDirection, MeleeAttackDestructionType.None, feedbackType);
        }
        else if (actualFeedbackType == MeleeAttackPlayerFeedbackType.Default)
        {
            CheckIfPlayerDied(false);
        }
    }

    /// <summary>
    /// Spawns the hit blood. Without an enemy it sits at the player's root. With one, it attaches
    /// to the tagged joint bone closest to the enemy's centre, so it follows that limb.
    /// </summary>
    private void HandleGetHitBloodEffects(Enemy fromEnemy, Vector3 fromDirection)
    {
        var spawnPosition = myTransform.position;
        var direction = fromDirection;
        var parentTransform = myTransform;

        if (fromEnemy != null)
        {
            Transform closestBoneToEnemy = null;
            // Distances are squared, so 9999 only admits bones within about 100 units.
            var shortestDistance = 9999f;
            var thisCog = transform.FindChild("Root/COG");
            var otherCog = fromEnemy.transform.FindChild("Root/COG");

            // Enemies without a Root/COG child are measured from their own transform.
            if (otherCog == null)
            {
                otherCog = fromEnemy.transform;
            }

            // If the player has no Root/COG, the search starts from Root instead.
            if (thisCog == null)
            {
                thisCog = transform.FindChild("Root");
            }

            foreach (var bone in thisCog.gameObject.GetAllComponents<Transform>())
            {
                // Only children tagged PlayerJointBone are candidates; other transforms in the
                // hierarchy are skipped.
                if (!bone.CompareTag(Tags.PlayerJointBone))
                {
                    continue;
                }

                var distance = (bone.position - otherCog.position).sqrMagnitude;
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    closestBoneToEnemy = bone;
                }
            }

            parentTransform = closestBoneToEnemy;
            spawnPosition = closestBoneToEnemy.position;
        }

        // The blood is rotated to face fromDirection and parented so it moves with the chosen bone
        // or the player.
        var bloodEffect = Instantiate(Singleton<Prefabs>.instance.PlayerHitBlood, spawnPosition, Quaternion.LookRotation(direction));
        bloodEffect.transform.SetParent(parentTransform);
    }

    /// <summary>
    /// Died runs at most once. After the first call clears isAlive, later checks return false even
    /// though health stays at or below zero.
    /// </summary>
    public bool CheckIfPlayerDied(bool alreadyOnGround = false)
    {
        if (Singleton<PlayerStats>.instance.GetCurrentHealth() <= 0 && isAlive)
        {
            Died(alreadyOnGround);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lowers a hit reaction by one step when the player's stability beats the attack's stability
    /// damage. A stability damage of exactly 0 means the attack carries no stability value, and the
    /// type passes through.
    /// </summary>
    public MeleeAttackPlayerFeedbackType AdjustFeedbackTypeFromStability(MeleeAttackPlayerFeedbackType feedbackType, float damageStability)
    {
        if (damageStability == 0f)
        {
            return feedbackType;
        }

        // Stability must be strictly greater. For example, stability 30 against 20 turns Smash
        // into Slide, while 20 against 20 keeps Smash.
        if (Singleton<PlayerStats>.instance.GetStability(false) > damageStability)
        {
            if (feedbackType == MeleeAttackPlayerFeedbackType.Throw || feedbackType == MeleeAttackPlayerFeedbackType.Smash)
            {
                return MeleeAttackPlayerFeedbackType.Slide;
            }

            if (feedbackType == MeleeAttackPlayerFeedbackType.Slide)
            {
                return MeleeAttackPlayerFeedbackType.Medium;
            }

            if (feedbackType == MeleeAttackPlayerFeedbackType.Medium)
            {
                return MeleeAttackPlayerFeedbackType.Small;
            }

            if (feedbackType == MeleeAttackPlayerFeedbackType.Small)
            {
                return MeleeAttackPlayerFeedbackType.Default;
            }
        }

        // Collapse, Electrocuted, Grab and Default pass through unchanged, as does any type when
        // stability is not higher.
        return feedbackType;
    }

    /// <summary>
    /// When removeHighlight is false, the reference is still dropped but the object keeps its
    /// highlight.
    /// </summary>
    public void DeselectCurrentHighlightedObject(bool removeHighlight = true)
    {
        if (HighlightedObjectExists(currentHighlightedObject))
        {
            if (removeHighlight)
            {
                currentHighlightedObject.ShowHighlight(false);
            }

            currentHighlightedObject = null;
        }
    }

    public void Invulnerable(bool state)
    {
        playerStatusController.Invulnerable(state);
    }

    /// <summary>
    /// True if either source holds; TakeDamage relies on this unless ignoreInvincibility is set.
    /// </summary>
    public bool IsInvulnerable()
    {
        var hasInvulnerableEffect = GetEffect(EffectType.Invulnerability) != null;
        return playerStatusController.invulnerable || hasInvulnerableEffect;
    }

    public bool IsInvulnerableFromDodge()
    {
        return playerStatusController.invulnerableFromDodge;
    }

    /// <summary>
    /// Forwards setup to the inventory; the player controller itself needs none beyond Awake.
    /// </summary>
    public void Setup()
    {
        inventory.Setup();
    }

    /// <summary>
    /// Caches components and child objects. Other methods rely on these references without null
    /// checks, so the player prefab must provide each one.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        myTransform = transform;
        characterController = GetComponent<CharacterController>();
        animationController = GetComponent<PlayerAnimationController>();
        playerStatusController = GetComponent<PlayerStatusController>();
        inventory = GetComponent<InventoryController>();
        // Children are found by path, so renaming these objects in the prefab makes Awake throw a
        // NullReferenceException.
        stealthLights = transform.Find("player lights/night vision").gameObject;
        flashlightMainLight = transform.Find("player lights/Flashlight/flashlight main (1)");
        flashlightMainLightStartXRotation = flashlightMainLight.localEulerAngles.x;
        // Sets one bit per excluded layer, then inverts the mask so precision aiming hits every
        // other layer. For example, layer 8 contributes 1 << 8 = 256.
        lookIgnoreMask = ~((1 << LayerMask.NameToLayer(Layers.RoomColliders)) | (1 << LayerMask.NameToLayer(Layers.IgnoreInteraction)) | (1 << LayerMask.NameToLayer(Layers.Player)) |
                           (1 << LayerMask.NameToLayer(Layers.IgnoreRaycast)) | (1 << LayerMask.NameToLayer(Layers.Enemies)) | (1 << LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors)));
        // Neutral multiplier until SetTargetLightIntensityMultiForDarkHazards changes it.
        targetLightIntensityMultiForDarkHazards = 1f;
    }

    /// <summary>
    /// Runs only between mission start and mission end. A living player gets ambience, clue hints
    /// and input. A dead player is held at the recorded pose. Room tracking, position reporting,
    /// the animator and dev keys run in both states.
    /// </summary>
    private void Update()
    {
        if (Singleton<GameController>.instance.hasStartedMission && !GameController.HasEndedMission)
        {
            // Editor-only debug copies. They call IsPlayerInCombat twice more, which is harmless
            // because the ambience switch depends only on its state.
            if (Application.isEditor)
            {
                _health = Singleton<PlayerStats>.instance.GetCurrentHealth();
                _maxHealth = Singleton<PlayerStats>.instance.GetMaxHealth();
                _isPlayerInside = isPlayerInside;
                _currentRoomNumber = currentRoomNumber;
                _isPlayerInCombat = IsPlayerInCombat(false);
                _isPlayerInCombatWithTimeout = IsPlayerInCombat();
                _isEnemyAttackingPlayer = Enemy.IsEnemyAttackingPlayer(false);
                _isInvulnerable = IsInvulnerable();
                _isInvulnerableFromDodge = IsInvulnerableFromDodge();
                _playerCombatLastEnemy = Enemy._lastEnemyToAttackPlayer;
                _playerCombatGraceTimeLeft = Enemy.timeOfLastAttack - Time.time;
                _isHazardAttackingPlayer = HazardController.IsHazardAttackingPlayer(false);
                _playerCombatLastHazard = HazardController._lastHazardToAttackPlayer;
                _playerCombatHazardGraceTimeLeft = HazardController.timeOfLastAttack - Time.time;
            }

            if (isAlive)
            {
                // Called for its side effect of switching combat or normal ambience; the return
                // value is ignored.
                IsPlayerInCombat();
                HandleClueHints();
                HandlePlayerInput();
            }
            else
            {
                // Pins the body where Died or ExitToMainMenu recorded it, so nothing moves it
                // afterwards.
                myTransform.position = deadPosition;
                myTransform.rotation = deadRotation;
            }

            UpdateCurrentRoom();
            UpdateCurrentPlayerPosition();
            UpdateAnimator();
            HandleCheatMode();
        }
    }

    private void FixedUpdate()
    {
        if (Singleton<GameController>.instance.hasStartedMission && !GameController.HasEndedMission)
        {
            // Target per-step displacement: camera-relative input times speed, with y replaced by
            // GameSettings.Gravity, all times fixedDeltaTime. moveDirection moves toward it by at
            // most 0.4 × fixedDeltaTime per step. At 0.02 s steps and speed 5, the target is 0.1
            // per step and the limit is 0.008, so starting from rest takes about 13 steps.
            if (isAlive)
            {
                //Get the moving direction
                var directionVector = CameraController.instance.transform.TransformDirection(inputVector.normalized);

                //Apply move speed in the direction
                directionVector *= currentMovespeed;

                //Apply gravity
                directionVector.y = Singleton<GameSettings>.instance.Gravity;

                //Apply delta time
                directionVector *= Time.fixedDeltaTime;

                //Gradually change movedirection to the direction vector
                moveDirection = Vector3.MoveTowards(moveDirection, directionVector, (Time.fixedDeltaTime * 0.4f));
            }


            // When neither control flag is set, only the external force is applied. Nothing moves
            // while the CharacterController is disabled.
            if ((canControl || canControlMovement) && Time.timeScale > 0)
            {
                if (characterController.enabled)
                {
                    characterController.Move(moveDirection + externalMoveForce);
                }
            }
            else
            {
                if (characterController.enabled)
                {
                    characterController.Move(externalMoveForce);
                }
            }
        }
    }

    /// <summary>
    /// Procedural levels get the position every frame, so ProceduralRoomGenerator can react to it.
    /// </summary>
    private void UpdateCurrentPlayerPosition()
    {
        if (Singleton<GameController>.instance.isProcedurallyGeneratedLevel)
        {
            Singleton<ProceduralRoomGenerator>.instance.UpdateCurrentPlayerPosition(myTransform.position);
        }
    }

    /// <summary>
    /// Finds which room contains the player, at most every 0.2 seconds, and reacts only when the
    /// result changes. It sets the room number, the inside flag and the gun-tail mixer effects, and
    /// tells the room and the procedural generator.
    /// </summary>
    private void UpdateCurrentRoom()
    {
        // In the shadow room the previous room, number and inside flag stay frozen.
        if (IsInShadowRoom())
        {
            return;
        }

        if (roomUpdateTimer < Time.time)
        {
            roomUpdateTimer = Time.time + roomUpdateRate;

            // Tests a point 0.5 units above the player's position. If rooms overlap, the first
            // room in GetRooms order wins.
            var curRoom = Singleton<RoomController>.instance.GetRooms()
                                                   .FirstOrDefault(room => room.HasPointWithinBounds(Singleton<PlayerController>.instance.transform.position + (Vector3.up * 0.5f)));

            if (roomUpdateLastRoomInfo != curRoom)
            {
                roomUpdateLastRoomInfo = curRoom;
                if (curRoom != null)
                {
                    // The room is told only on the frame the player first enters it, not on every
                    // search.
                    curRoom.PlayerEnteredRoom();

                    currentRoomNumber = curRoom.GetRoomNumber();
                    isPlayerInside = !curRoom.IsOutside;
                    OnEnteredHouse(isPlayerInside);
                    // The procedural generator is updated only in these four scenes.
                    if (GameController.IsCurrentScene(SceneName.ProceduralLevel) || GameController.IsCurrentScene(SceneName.ProceduralLevelBuilder) ||
                        GameController.IsCurrentScene(SceneName.Tutorial1) || GameController.IsCurrentScene(SceneName.Tutorial3))
                    {
                        Singleton<ProceduralRoomGenerator>.instance.UpdateCurrentPlayerRoom(curRoom.proceduralRoom);
                    }
                }
                else
                {
                    // Outside every room the number becomes -1 and the player counts as outdoors;
                    // no enter event is raised.
                    currentRoomNumber = -1;
                    isPlayerInside = false;
                    if (GameController.IsCurrentScene(SceneName.ProceduralLevel) || GameController.IsCurrentScene(SceneName.ProceduralLevelBuilder) ||
                        GameController.IsCurrentScene(SceneName.Tutorial1) || GameController.IsCurrentScene(SceneName.Tutorial3))
                    {
                        Singleton<ProceduralRoomGenerator>.instance.UpdateCurrentPlayerRoom(null);
                    }
                }

                // Gun-tail mixer effects follow the inside flag on every change, including when
                // the player leaves all rooms.
                Singleton<SoundController>.instance.SetGunTailMixerEffects(isPlayerInside);
            }
        }
    }

    private void HandleClueHints()
    {
        HandleThermalScannerHint();
        HandleParabolicMicHint();
    }

    /// <summary>
    /// Thermal breath vapour created in Start. Its start-color alpha serves as the thermal hint
    /// strength.
    /// </summary>
    private ParticleSystem thermalBreathParticles;

    /// <summary>
    /// Shows closeness to the nearest important thermal clue as the alpha of the breath vapour. The
    /// vapour's colour stays as it is and only transparency changes.
    /// </summary>
    private void HandleThermalScannerHint()
    {
        var closestClueInfo = Singleton<ClueController>.instance.GetDistanceFromClosestImportantClue(Singleton<PlayerController>.instance, ItemType.Thermal);

        if (closestClueInfo.clue != null)
        {
            // Distance is clamped to at most the range maximum, so alpha never drops below 0. For
            // a range of 2 to 10, a distance of 6 gives 1 − 4/8 = 0.5, and anything under 2 gives
            // 1.
            closestClueInfo.distance = Mathf.Clamp(closestClueInfo.distance, 0f, Singleton<GameSettings>.instance.ThermalScannerHintRange.max);

            var value = 0f;
            if (closestClueInfo.distance < Singleton<GameSettings>.instance.ThermalScannerHintRange.min)
            {
                value = 1f;
            }
            else
            {
                var range = Singleton<GameSettings>.instance.ThermalScannerHintRange.max - Singleton<GameSettings>.instance.ThermalScannerHintRange.min;
                value = 1f - ((closestClueInfo.distance - Singleton<GameSettings>.instance.ThermalScannerHintRange.min) / range);
            }

            var main = thermalBreathParticles.main;
            var mainColor = main.startColor.color;
            main.startColor = new Color(mainColor.r, mainColor.g, mainColor.b, value);

        }
        else
        {
            var main = thermalBreathParticles.main;
            // The alpha is only written back to 0 if it is not already 0.
            if (main.startColor.color.a != 0f)
            {
                var mainColor = main.startColor.color;
                {
                    var mainA = thermalBreathParticles.main;
                    mainA.startColor = new Color(mainColor.r, mainColor.g, mainColor.b, 0f);
                }
            }

        }
    }

    /// <summary>
    /// Sets each parabolic clue's background volume from its distance to the player and lowers the
    /// music bus as the strongest clue gets closer.
    /// </summary>
    private void HandleParabolicMicHint()
    {
        var allParabolicClues = Singleton<ClueController>.instance.GetAllImportantClues().Where(clue => clue.InvestigationClueType == InvestigationClueType.ParabolicMic).ToList();
        var overallLevel = 0f;

        foreach (var clue in allParabolicClues)
        {
            // Distance is measured on the ground plane only (x and z).
            var distanceToClue = Vector2.Distance(new Vector2(clue.transform.position.x, clue.transform.position.z),
                new Vector2(Singleton<PlayerController>.instance.transform.position.x, Singleton<PlayerController>.instance.transform.position.z));

            // Clues more than 2.75 units above the player count as out of range. Clues below the
            // player are not excluded.
            if (clue.transform.position.y >= myTransform.position.y)
            {
                var heightDifference = clue.transform.position.y - myTransform.position.y;
                if (heightDifference > 2.75f)
                {
                    distanceToClue = float.PositiveInfinity;
                }
            }

            // Inside the range, volume falls linearly from 1 at min to 0 at max. For a range of 3
            // to 13, a distance of 8 gives 0.5. Closer than min always gives 1.
            if (distanceToClue < Singleton<GameSettings>.instance.ParabolicMicHintRange.max && distanceToClue >= Singleton<GameSettings>.instance.ParabolicMicHintRange.min)
            {
                var range = Singleton<GameSettings>.instance.ParabolicMicHintRange.max - Singleton<GameSettings>.instance.ParabolicMicHintRange.min;
                var value = 1f - ((distanceToClue - Singleton<GameSettings>.instance.ParabolicMicHintRange.min) / range);

                clue.AdjustParabolicMicBackgroundVolume(Mathf.Clamp01(value));

                // overallLevel keeps the strongest clue's level.
                if (value > overallLevel)
                {
                    overallLevel = value;
                }
            }
            else if (distanceToClue < Singleton<GameSettings>.instance.ParabolicMicHintRange.min)
            {
                clue.AdjustParabolicMicBackgroundVolume(1f);
                overallLevel = 1f;
            }
            else
            {
                clue.AdjustParabolicMicBackgroundVolume(0f);
            }
        }

        // The music bus goes from 0 when no clue is near to DroneAmbienceParabolicLevel at full
        // strength. For example, an overall level of 0.5 gives the midpoint between the two.
        if (Singleton<GameSettings>.instance.RemoveDroneAmbienceForParabolic)
        {
            Singleton<SoundController>.instance.SetAudioMixerVolume(AudioMixerType.Music,
                Mathf.Lerp(Singleton<GameSettings>.instance.DroneAmbienceParabolicLevel, 0f, 1f - overallLevel));
        }
    }

    /// <summary>
    /// Raycasts at most every 0.04 seconds and returns the cached stats in between. A miss keeps
    /// the previous surface.
    /// </summary>
    public SurfaceInfoStats UpdateSurfaceInfoType()
    {
        if (surfaceInfoCheckTimer < Time.time)
        {
            surfaceInfoCheckTimer = Time.time + 0.04f;
            RaycastHit hit;
            // The ray starts 1 unit above the player and reaches 1.25 units down, so it detects
            // floor or surface colliders down to 0.25 below the player's position.
            if (Physics.Raycast(myTransform.position + (Vector3.up * 1f), Vector3.down, out hit, 1.25f, LayerMask.GetMask(Layers.Floor, Layers.SurfaceInfo)))
            {
                currentSurfaceInfoStats = hit.transform.gameObject.GetSurfaceInfoStats();
            }
        }

        return currentSurfaceInfoStats;
    }

    public bool IsDodging()
    {
        return playerStatusController.dodging;
    }

    /// <summary>
    /// UV clues need the blacklight, meaning the flashlight is not in use. Every other clue needs
    /// an equipped scanner whose item type converts to the clue's type.
    /// </summary>
    public bool IsCorrectGadgetEquippedForClue(ClueMono clue)
    {
        if (clue.InvestigationClueType == InvestigationClueType.UV)
        {
            return !inventory.IsUsingFlashlight();
        }

        return IsUsingScanner() && inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType.ToClueType() == clue.InvestigationClueType;
    }

    /// <summary>
    /// Being without the flashlight counts as using the blacklight.
    /// </summary>
    public bool IsUsingBlacklight()
    {
        return !inventory.IsUsingFlashlight();
    }

    /// <summary>
    /// True only when the right hand holds an EMF, parabolic or thermal item; the other scanner
    /// checks build on this.
    /// </summary>
    public bool IsUsingScanner()
    {
        return inventory.IsTorsoItemEquipped(TorsoPosition.RightHand) && (inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Emf ||
                                                                          inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Parabolic ||
                                                                          inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Thermal);
    }

    public bool IsUsingThermalScanner()
    {
        return IsUsingScanner() && inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Thermal;
    }

    public bool IsUsingParabolicMic()
    {
        return IsUsingScanner() && inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Parabolic;
    }

    public bool IsUsingEmfScanner()
    {
        return IsUsingScanner() && inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats.itemType == ItemType.Emf;
    }

    /// <summary>
    /// Each frame without a gun, picks what to highlight under the cursor. With a scanner or the
    /// blacklight, only clues qualify; otherwise only environment objects do.
    /// </summary>
    private void Interact()
    {
        if (!isPlacingSummonCircle)
        {
            if (IsUsingScanner() || !inventory.IsUsingFlashlight())
            {
                HighlightInvestigationObjects(HighlightableObjectType.Clue);
            }
            else
            {
                HighlightInvestigationObjects(HighlightableObjectType.Environment);
            }
        }
    }

    /// <summary>
    /// Gun counterpart of Interact; it is skipped while placing the summon circle.
    /// </summary>
    private void InteractWithGun()
    {
        if (!isPlacingSummonCircle)
        {
            SelectCombatObjects();
        }
    }

    /// <summary>
    /// Among everything under the cursor, highlights the closest object that matches the type, can
    /// be highlighted and is visible from the player. It also sets the cursor icon to match. With
    /// no candidate, the old highlight is removed and the cursor turns generic.
    /// </summary>
    private void HighlightInvestigationObjects(HighlightableObjectType highlightableObjectType)
    {
        var raycastHits = CameraController.instance.GetMouseOverGameObjects();
        var highlightable = default(IHighlightableObject);
        var distanceToHighlight = 999999f;

        if (raycastHits.Length > 0)
        {
            foreach (var hit in raycastHits)
            {
                var currentHighlight = hit.transform.gameObject.GetHighlightableObject();

                if (currentHighlight != null && currentHighlight.CanHighlight())
                {
                    if (currentHighlight.GetHighlightableObjectType() == highlightableObjectType || highlightableObjectType == HighlightableObjectType.Any)
                    {
                        // Line of sight is tested from 1 unit above the player's position to the
                        // cursor hit point, against floor, door and wall layers.
                        var checkForWalls = Physics.Linecast(myTransform.position + Vector3.up, hit.point, out var wallHit,
                                                             LayerMask.GetMask(Layers.Floor, Layers.Doors, Layers.Walls));

                        if (checkForWalls)
                        {
                            // If the first blocker is the object's own collider, it counts as
                            // visible.
                            if (wallHit.transform.GetInstanceID().Equals(currentHighlight.myGameObject.GetCollider().transform.GetInstanceID()))
                            {
                                checkForWalls = false;
                            }
                        }

                        // Objects inside the player's current room qualify even when blocked;
                        // otherwise the line must be clear. Among qualifying objects, the closest
                        // to the player wins.
                        if ((isPlayerInside && Singleton<RoomController>.instance.GetRoom(currentRoomNumber).IsHighlightableObjectInRoom(currentHighlight)) || !checkForWalls)
                        {
                            var distance = Vector3.Distance(myTransform.position, currentHighlight.myGameObject.transform.position);
                            if (distance < distanceToHighlight)
                            {
                                distanceToHighlight = distance;
                                highlightable = currentHighlight;
                            }
                        }
                        else if (currentHighlight.myGameObject.CompareTag(Tags.CarInventory))
                        {
                            // The car inventory is taken even when blocked, and it replaces any
                            // earlier pick without a distance comparison.
                            highlightable = currentHighlight;
                        }
                    }
                }
            }
        }

        if (highlightable != null)
        {
            MouseCursors.UpdateMouseIcon(highlightable.GetMouseIcon());

            if (HighlightedObjectExists(currentHighlightedObject))
            {
                currentHighlightedObject.ShowHighlight(false);
            }

            // The old highlight is switched off first, even if it is the same object.
            // ShowHighlight(true) returns the object that is stored as the new current highlight.
            currentHighlightedObject = highlightable.ShowHighlight(true);
        }
        else
        {
            if (HighlightedObjectExists(currentHighlightedObject))
            {
                currentHighlightedObject.ShowHighlight(false);
                currentHighlightedObject = null;
            }

            MouseCursors.UpdateMouseIcon(CursorType.Generic);
        }
    }

    /// <summary>
    /// Gun-mode counterpart of the search highlight. It picks the closest active
    /// InteractableCombatObject under the cursor with a clear line from the player, and also tests
    /// the Highlight layer. It has no same-room exception.
    /// </summary>
    private void SelectCombatObjects()
    {
        var raycastHits = CameraController.instance.GetMouseOverGameObjects();
        var highlightable = default(InteractableCombatObject);
        var distanceToHighlight = 999999f;

        if (raycastHits.Length > 0)
        {
            foreach (var hit in raycastHits)
            {
                var currentHighlight = hit.transform.GetComponent<InteractableCombatObject>();

                if (currentHighlight != null && currentHighlight.Active())
                {
                    var checkForWalls = Physics.Linecast(myTransform.position + Vector3.up, hit.point, out var wallHit,
                                                         LayerMask.GetMask(Layers.Floor, Layers.Doors, Layers.Walls, Layers.Highlight));

                    if (checkForWalls)
                    {
                        if (wallHit.transform.GetInstanceID().Equals(currentHighlight.transform.GetInstanceID()))
                        {
                            checkForWalls = false;
                        }
                    }

                    //COLLIDE WITH WALLS DONT ALLOW TARGETING INTERACTABLE
                    if (!checkForWalls)
                    {
                        var distance = Vector3.Distance(myTransform.position, currentHighlight.transform.position);
                        if (distance < distanceToHighlight)
                        {
                            distanceToHighlight = distance;
                            highlightable = currentHighlight;
                        }
                    }
                }
            }
        }


        // The previous selection is always unselected and the new one selected, even when they are
        // the same object, so both calls run every frame while the cursor rests on it.
        if (currentInteractableCombatObject != null)
        {
            currentInteractableCombatObject.Unselected();
        }

        currentInteractableCombatObject = null;

        if (highlightable != null)
        {
            currentInteractableCombatObject = highlightable;
            currentInteractableCombatObject.Selected();
        }
    }

    /// <summary>
    /// A reference counts only if it is set and the object reports it has not been destroyed.
    /// </summary>
    private bool HighlightedObjectExists(IHighlightableObject highlightableObject)
    {
        return highlightableObject != null && !highlightableObject.HasBeenDestroyed();
    }

    /// <summary>
    /// Carries out a click on the highlighted object according to its object type. Each type has
    /// its own range check and shows a get-closer message when too far. Types not listed here do
    /// nothing.
    /// </summary>
    private void DoSearchActionsOnObject(IHighlightableObject highlightableObject)
    {
        var objectType = highlightableObject.myGameObject.GetObjectType();
        switch (objectType)
        {
            case ObjectType.UtilityBox:
                // Range is measured between the box's pivot and the player's pivot.
                if (Vector3.Distance(highlightableObject.myGameObject.transform.position, transform.position) < Singleton<GameSettings>.instance.ClueCollectionDistance)
                {
                    var electricalBox = highlightableObject.myGameObject.GetComponent<ElectricalBox>();
                    if (electricalBox != null)
                    {
                        // An electrical box reacts at once; gas and storage boxes first play the
                        // collect animation.
                        electricalBox.GotClicked();
                    }

                    var gasBox = highlightableObject.myGameObject.GetComponent<GasBox>();
                    if (gasBox != null)
                    {
                        CanControl(false);
                        // The collect pose argument is 1 when the collider's top is below 1 unit
                        // of height, and 0 otherwise.
                        animationController.CollectClue(gasBox.gameObject.GetCollider().bounds.max.y < 1f ? 1 : 0);
                        gasBox.ShowHighlight(false);
                        // The box is clicked 0.5 seconds later, after the collect animation ends.
                        // This method does not restore control.
                        this.ExecuteAfter(0.5f, () =>
                        {
                            animationController.EndCollectClue();
                            gasBox.GotClicked();
                        });
                    }

                    var storageBox = highlightableObject.myGameObject.GetComponent<StorageBox>();
                    if (storageBox != null)
                    {
                        CanControl(false);
                        animationController.CollectClue(storageBox.gameObject.GetCollider().bounds.max.y < 1f ? 1 : 0);
                        storageBox.ShowHighlight(false);
                        this.ExecuteAfter(0.5f, () =>
                        {
                            animationController.EndCollectClue();
                            storageBox.GotClicked();
                        });
                    }
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to interact with utility box"));
                }

                break;
            // The NPC uses its own distance setting; the click goes to its
            // NpcEnvironmentController if one is present.
            case ObjectType.NPC:
                if (Vector3.Distance(highlightableObject.myGameObject.transform.position, transform.position) < Singleton<GameSettings>.instance.NPCInteractionDistance)
                {
                    var npcEnvironmentController = highlightableObject.myGameObject.GetComponent<NpcEnvironmentController>();
                    if (npcEnvironmentController != null)
                    {
                        npcEnvironmentController.GotClicked();
                    }
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to interact with NPC"));
                }

                break;
            case ObjectType.Clue:
                var clueMono = highlightableObject.myGameObject.GetClueMono();
                // With the thermal scanner, a clue can be collected at any distance.
                if (CanCollectClue(clueMono) || IsUsingThermalScanner())
                {
                    CollectClue(clueMono);
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to collect the clue"));
                }

                break;
            case ObjectType.TrapItem:
            case ObjectType.DetectorItem:
            case ObjectType.BaitItem:
                // Trap, detector and bait items share the item-collection distance and the timed
                // pickup.
                if (CanCollectItem(highlightableObject.myGameObject))
                {
                    CollectItem(highlightableObject.myGameObject);
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to collect the item"));
                }

                break;
            case ObjectType.CarInventory:
                // Measured to the nearest point on the car's collider, not to its pivot.
                if (Vector3.Distance(myTransform.position, highlightableObject.myGameObject.GetCollider().bounds.ClosestPoint(myTransform.position)) < Singleton<GameSettings>.instance.CarInventoryInteractionDistance)
                {
                    // During combat, using the car presses the retreat button instead of opening
                    // the trunk.
                    if (IsPlayerInCombat(false))
                    {
                        Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().ClickedRetreatButton(true);
                    }
                    else
                    {
                        ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
                    }
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to open the inventory"));
                }

                break;
            case ObjectType.BlacklightClueHint:
                // Within range this only shows a hint message; nothing is collected.
                if (Vector3.Distance(myTransform.position, highlightableObject.myGameObject.GetCollider().bounds.ClosestPoint(myTransform.position)) < Singleton<GameSettings>.instance.ClueCollectionDistance)
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Hmm you might need a blacklight here..."));
                }

                break;
            case ObjectType.Door:
                // Door range is measured to the nearest point of the door's collider.
                if (Vector3.Distance(myTransform.position, highlightableObject.myGameObject.GetCollider().bounds.ClosestPoint(myTransform.position)) < Singleton<GameSettings>.instance.DoorActivationDistance)
                {
                    var door = highlightableObject.myGameObject.GetComponentInParent<DoorObject>();
                    // A charm in hand, while any is left, is set on a closed door that holds none;
                    // otherwise the click opens or closes it (a warded door starts the charm's removal).
                    var charm = inventory.GetItemFromTorso(TorsoPosition.RightHand) as CharmItem;
                    if (charm != null && charm.inventoryItem.quantity > 0 && !door.IsOpen() && !door.IsProtectedFromAttacks())
                    {
                        charm.UseCharm(door);
                    }
                    else
                    {
                        door.Toggle(myTransform);
                    }
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Get closer to open the door"));
                }

                break;
        }
    }

    /// <summary>
    /// Returns whether the combat object performed its action; HandleMainFire fires the gun when it
    /// did not.
    /// </summary>
    private bool DoCombatActionsOnObject(InteractableCombatObject combatObject)
    {
        return combatObject.PerformCombatAction();
    }

    /// <summary>
    /// Horizontal distance from the player to the nearest point on the clue's collider. Height is
    /// dropped, so a clue on a shelf above the player counts as close.
    /// </summary>
    private bool CanCollectClue(ClueMono clue)
    {
        var closestPoint = clue.gameObject.GetCollider().bounds.ClosestPoint(myTransform.position);
        closestPoint.y = 0f;

        var playerPosition = myTransform.position;
        playerPosition.y = 0f;

        return Vector3.Distance(closestPoint, playerPosition) < Singleton<GameSettings>.instance.ClueCollectionDistance;
    }

    /// <summary>
    /// Unlike clues, items are measured between pivots in full 3D.
    /// </summary>
    private bool CanCollectItem(GameObject itemGo)
    {
        return Vector3.Distance(itemGo.transform.position, myTransform.position) < Singleton<GameSettings>.instance.ItemCollectionDistance;
    }

    /// <summary>
    /// A thermal or parabolic scanner records the clue. EMF and no scanner fall through to the
    /// level-item or normal pickup path.
    /// </summary>
    public void CollectClue(ClueMono clue)
    {
        if (IsUsingScanner() && !IsUsingEmfScanner())
        {
            if (IsUsingThermalScanner())
            {
                StartCoroutine(CollectThermalClueCo(clue));
            }
            else if (IsUsingParabolicMic())
            {
                StartCoroutine(CollectParabolicMicClueCo(clue));
            }
        }
        else if (clue.IsLevelItem())
        {
            StartCoroutine(CollectLevelItemClueDelayCo(clue));
        }
        else
        {
            StartCoroutine(CollectClueDelayCo(clue));
        }
    }

    /// <summary>
    /// Takes a thermal picture of the clue, waits for the recording, then collects the clue or
    /// plays the wrong-clue sound. Control is removed for the whole duration.
    /// </summary>
    private IEnumerator CollectThermalClueCo(ClueMono clue)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.ThermalScannerRecording, default(Vector3));
        CanControl(false);

        // Correctness is decided before the wait, so changing gadgets during the recording does
        // not affect the result.
        var isCorrectClue = clue != null && Singleton<ClueController>.instance.IsImportantClue(clue) && IsCorrectGadgetEquippedForClue(clue);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().TakePictureWithThermal(isCorrectClue);

        yield return new WaitForSeconds(Singleton<GameSettings>.instance.ThermalScannerRecordingDuration);

        if (isCorrectClue)
        {
            Singleton<ClueController>.instance.CollectClue(clue);
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectWrongClue, myTransform.position);
        }

        CanControl(true);
    }

    /// <summary>
    /// Records the clue with the parabolic mic. Item clues, and clues without stats, also play a
    /// pickup with a clue label. The result is decided up front and applied after the waits.
    /// </summary>
    private IEnumerator CollectParabolicMicClueCo(ClueMono clue)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.ParabolicMicRecording, myTransform.position);
        CanControl(false);

        var isCorrectClue = clue != null && Singleton<ClueController>.instance.IsImportantClue(clue) && IsCorrectGadgetEquippedForClue(clue);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().RecordWithParabolicMic();

        // Long path: item recording time, then the pickup animation for ItemCollectionDuration,
        // then 0.5 seconds with the gadget hidden.
        if (isCorrectClue && (clue.ClueStats == null || clue.ClueStats.ClueType == ClueType.Item))
        {
            yield return new WaitForSeconds(Singleton<GameSettings>.instance.ParabolicMicRecordingDurationItemPickup);

            // The right-hand gadget is hidden during the pickup and shown again after it.
            inventory.GetItemFromTorso(TorsoPosition.RightHand).go.SetActive(false);
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.InteractWithClue, clue.transform.position);
            animationController.CollectClue(clue.myGameObject.GetCollider().bounds.max.y < 1f ? 1 : 0);

            var clueText = Instantiate(Singleton<Prefabs>.instance.CluesTextSpawner);
            clueText.transform.SetParent(Singleton<UIController>.instance.GetPanel<GameUIPanel>().transform);
            clueText.transform.localScale = Vector3.one;

            var clueTextSpawner = clueText.GetComponent<UiClueTextSpawner>();
            clueTextSpawner.cluePos = clue.transform.position;
            clueTextSpawner.rightClue = isCorrectClue;
            clueTextSpawner.clueText = "Suspisious?";
            clueText.SetActive(true);

            yield return new WaitForSeconds(Singleton<GameSettings>.instance.ParabolicMicItemCollectionDuration);

            animationController.EndCollectClue();
            yield return new WaitForSeconds(0.5f);
            inventory.GetItemFromTorso(TorsoPosition.RightHand).go.SetActive(true);
        }
        else
        {
            yield return new WaitForSeconds(Singleton<GameSettings>.instance.ParabolicMicRecordingDuration);
        }

        if (isCorrectClue)
        {
            Singleton<ClueController>.instance.CollectClue(clue);
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.ParabolicMicRecordingWrong, myTransform.position);
        }

        CanControl(true);
    }

    /// <summary>
    /// Normal pickup with an animation and a floating label. The label gets whether the clue is
    /// right, and collection or the wrong-clue sound follows after the delay.
    /// </summary>
    private IEnumerator CollectClueDelayCo(ClueMono clue)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.InteractWithClue, clue.transform.position);
        CanControl(false);
        animationController.CollectClue(clue.myGameObject.GetCollider().bounds.max.y < 1f ? 1 : 0);
        clue.ShowHighlight(false);

        var clueText = Instantiate(Singleton<Prefabs>.instance.CluesTextSpawner);
        clueText.transform.SetParent(Singleton<UIController>.instance.GetPanel<GameUIPanel>().transform);
        clueText.transform.localScale = Vector3.one;

        var isCorrectClue = Singleton<ClueController>.instance.IsImportantClue(clue) && IsCorrectGadgetEquippedForClue(clue);

        var clueTextSpawner = clueText.GetComponent<UiClueTextSpawner>();
        clueTextSpawner.cluePos = clue.transform.position;
        clueTextSpawner.rightClue = isCorrectClue;
        clueTextSpawner.clueText = "Suspisious?";
        clueText.SetActive(true);

        // The two waits add up to ClueCollectionDelay. For example, a 2 second delay is split into
        // 1.5 seconds, then EndCollectClue, then 0.5 seconds.
        yield return new WaitForSeconds(Singleton<GameSettings>.instance.ClueCollectionDelay - 0.5f);

        animationController.EndCollectClue();
        yield return new WaitForSeconds(0.5f);

        if (isCorrectClue)
        {
            Singleton<ClueController>.instance.CollectClue(clue);
        }
        else
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectWrongClue, myTransform.position);
        }

        CanControl(true);
    }

    /// <summary>
    /// Level-item clues have no label, no gadget check and no sound at the start. They are always
    /// passed to CollectLevelItemClue.
    /// </summary>
    private IEnumerator CollectLevelItemClueDelayCo(ClueMono clue)
    {
        CanControl(false);
        animationController.CollectClue(clue.myGameObject.GetCollider().bounds.max.y < 1f ? 1 : 0);
        clue.ShowHighlight(false);

        // The first wait is at least 0.3 seconds, so the total is at least 0.8 seconds. For
        // example, a delay of 0.6 gives 0.3 + 0.5.
        yield return new WaitForSeconds(Mathf.Max(0.3f, Singleton<GameSettings>.instance.LevelItemClueCollectionDelay - 0.5f));

        animationController.EndCollectClue();
        yield return new WaitForSeconds(0.5f);

        Singleton<ClueController>.instance.CollectLevelItemClue(clue);
        CanControl(true);
    }

    private void CollectItem(GameObject itemGo)
    {
        StartCoroutine(CollectItemDelayCo(itemGo));
    }

    /// <summary>
    /// Picks up a trap, detector or bait item over TrapCollectionDelay with control removed.
    /// Whatever was in the right hand is toggled off during the pickup and toggled on again
    /// afterwards.
    /// </summary>
    private IEnumerator CollectItemDelayCo(GameObject itemGo)
    {
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.GenericPickupItemInLevel, default(Vector3));
        CanControl(false);
        animationController.CollectClue(itemGo.GetCollider().bounds.max.y < 1f ? 1 : 0);

        // Saved so that the same item type can be toggled back at the end.
        var item = inventory.GetItemFromTorso(TorsoPosition.RightHand);
        if (item != null)
        {
            inventory.ToggleItem(item.inventoryItem.itemStats.itemType);
        }

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(itemGo, Singleton<GameSettings>.instance.TrapCollectionDelay);
        yield return new WaitForSeconds(Singleton<GameSettings>.instance.TrapCollectionDelay - 0.5f);

        animationController.EndCollectClue();
        yield return new WaitForSeconds(0.5f);

        if (item != null)
        {
            inventory.ToggleItem(item.inventoryItem.itemStats.itemType);
        }

        // The highlight reference is cleared before pickup, since the picked-up object no longer
        // serves as a target.
        currentHighlightedObject = null;
        itemGo.GetComponent<ItemMono>().PickupItem();
        CanControl(true);
    }

    /// <summary>
    /// Called each frame while movement is allowed. It chooses a target speed from the equipment,
    /// sprint, slow effects and the stats multiplier, then eases currentMovespeed toward it.
    /// FixedUpdate turns that speed into motion.
    /// </summary>
    private void Move()
    {
        var targetMovespeed = 0f;
        inputVector = new Vector3(Singleton<InputManager>.instance.horizontal, 0f, Singleton<InputManager>.instance.vertical);

        // With no input the target is 0, so the player decelerates at the acceleration rate.
        if (inputVector.x != 0f || inputVector.z != 0f)
        {
            targetMovespeed = GetTargetMovespeed();
            OnMove();

            // Sprinting needs the flashlight (not the blacklight), no scanner, no gun being
            // reloaded, the sprint key held and current motion less than 90° from facing.
            var wantsToSprint = inventory.IsUsingFlashlight() && !IsUsingScanner() && (!HasGunEquipped() || !GetEquippedGun().IsReloading()) &&
                                Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Sprint)) &&
                                Vector3.Angle(myTransform.forward, moveDirection) < 90f;

            if (wantsToSprint)
            {
                // If an equipment skill disables sprinting, the target stays at the base speed and
                // the sprint flag is not changed here.
                if (!Singleton<PlayerStats>.instance.IsDisabledByEquipmentSkill(BonusStatType.DisableSprint))
                {
                    sprinting = true;
                    // Starting a sprint ends precision aiming, just as StopPrecisionAimingMode
                    // does.
                    Singleton<PlayerController>.instance.precisionCombatMode = false;
                    Singleton<PlayerController>.instance.GetAnimationController().SetLayerWeight("Aim", 0f);
                    Singleton<PlayerController>.instance.ResetFlashlightFromCombatMode();
                    OnSprinting();
                    targetMovespeed = runMovespeed;
                }
            }
            else
            {
                sprinting = false;
            }

            // Uses the first Slow or alert effect found. A percentage slow scales the speed, for
            // example 4 × (1 − 0.25) = 3, while a flat slow replaces it, even replacing the sprint
            // speed.
            if (currentEffects.Exists(x => x.effectType == EffectType.Slow || x.effectType == EffectType.FurnitureThrowerAlert))
            {
                var slowEffect = currentEffects.Find(x => x.effectType == EffectType.Slow || x.effectType == EffectType.FurnitureThrowerAlert) as SlowEffect;
                if (slowEffect.isPercentage)
                {
                    targetMovespeed *= 1f - slowEffect.slowPercentage;
                }
                else
                {
                    targetMovespeed = slowEffect.slowSpeed;
                }
            }

            // Stairs and kelpie slows multiply on top of each other and on top of the effect
            // above. For example, 3 × 0.8 × 0.5 = 1.2.
            if (currentEffects.Exists(x => x.effectType == EffectType.StairsSlow))
            {
                var stairsSlowEffect = currentEffects.Find(x => x.effectType == EffectType.StairsSlow) as StairsSlowEffect;
                targetMovespeed *= 1f - stairsSlowEffect.slowPercentage;
            }

            if (currentEffects.Exists(x => x.effectType == EffectType.KelpieSlowEffect))
            {
                var kelpieSlowEffect = currentEffects.Find(x => x.effectType == EffectType.KelpieSlowEffect) as KelpieSlowEffect;
                targetMovespeed *= 1f - kelpieSlowEffect.movespeedSlowPercentage;
            }

            // The PlayerStats multiplier applies last, to every case including sprint.
            targetMovespeed *= Singleton<PlayerStats>.instance.GetMovespeed();
        }
        else
        {
            targetMovespeed = 0f;
        }

        // With acceleration 10, going from 0 to a target of 4 takes 0.4 seconds.
        currentMovespeed = Mathf.MoveTowards(currentMovespeed, targetMovespeed, acceleration * Time.deltaTime);
    }

    /// <summary>
    /// The flashlight selects walk speed and the blacklight selects blacklight speed. A scanner
    /// overrides either of these, and otherwise a gun does.
    /// </summary>
    private float GetTargetMovespeed()
    {
        var targetMovespeed = !inventory.IsUsingFlashlight() ? blacklightMovespeed : walkMovespeed;

        if (IsUsingScanner())
        {
            targetMovespeed = gadgetMovespeed;
        }
        else if (HasGunEquipped())
        {
            targetMovespeed = combatMovespeed;
        }

        return targetMovespeed;
    }

    /// <summary>
    /// In precision mode, faces the nearest visible scene point under the mouse, sets the vertical
    /// aim of the animation and tilts the flashlight. In normal mode, or when nothing visible is
    /// hit, it turns toward the mouse point on the ground plane.
    /// </summary>
    private void Look()
    {
        if (precisionCombatMode)
        {
            var ray = CameraController.instance.GetMouseScreenToRay();
            // The ray reaches 100 units, and lookIgnoreMask drops player, enemy, room-collider and
            // ignore layers.
            var hits = Physics.RaycastAll(ray, 100f, lookIgnoreMask).ToList();

            // Iterating backwards lets RemoveAt drop entries without skipping the next one.
            for (var i = hits.Count - 1; i >= 0; i--)
            {
                // Procedural furniture that is not showing is ignored.
                if (hits[i].transform.gameObject.layer == LayerMask.NameToLayer(Layers.Furniture))
                {
                    var furniture = hits[i].transform.gameObject.GetProceduralFurniture();
                    if (furniture != null && !furniture.IsShowing())
                    {
                        hits.RemoveAt(i);
                        continue;
                    }
                }

                // Walls that are disabled or not casting shadows are ignored.
                if (hits[i].transform.gameObject.layer == LayerMask.NameToLayer(Layers.Walls))
                {
                    var wallRenderer = hits[i].transform.GetComponent<Renderer>();
                    if (wallRenderer != null && (!wallRenderer.enabled || wallRenderer.shadowCastingMode != UnityEngine.Rendering.ShadowCastingMode.On))
                    {
                        hits.RemoveAt(i);
                        continue;
                    }
                }

                // The same renderer test applies to every hit, not just walls, so any hit with a
                // disabled or non-shadow-casting renderer is dropped.
                var hitRenderer = hits[i].transform.GetComponent<Renderer>();
                if (hitRenderer != null && (!hitRenderer.enabled || hitRenderer.shadowCastingMode != UnityEngine.Rendering.ShadowCastingMode.On))
                {
                    hits.RemoveAt(i);
                }
            }

            // Sorted by distance so the first entry is the nearest remaining hit.
            hits = hits.OrderBy(hit => hit.distance).ToList();

            if (hits.Count > 0)
            {
                var closestHit = hits.First();
                var lookPoint = closestHit.point;
                // The look point is flattened to the player's height, so the body only turns
                // around the vertical axis.
                lookPoint.y = transform.position.y;
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(lookPoint - myTransform.position), Time.deltaTime * rotationSpeed);

                // Aim is measured from 1.52 units above the player's position. forwardDirection
                // reduces to twice the forward vector.
                var aimOrigin = myTransform.position + Vector3.up * 1.52f;
                var toTarget = closestHit.point - aimOrigin;
                var forwardDirection = aimOrigin + myTransform.forward * 2f - aimOrigin;
                // Signed angle, in degrees, between the direction to the target and forward,
                // measured about the player's right axis. atan2 of the two dot products gives the
                // full signed range.
                var verticalAngle = Mathf.Atan2(Vector3.Dot(myTransform.right, Vector3.Cross(toTarget, forwardDirection)), Vector3.Dot(toTarget, forwardDirection)) * Mathf.Rad2Deg;
                Singleton<PlayerController>.instance.GetAnimationController().SetVerticalAim(verticalAngle);

                // Maps the angle onto the flashlight range in reverse. For example, with a cursor
                // range of −30 to 30 and a flashlight range of 10 to 50, an angle of 0 gives
                // fraction 0.5 and a pitch of 30.
                var cursorAngleFraction = (verticalAngle - cursorAngleToPlayer.min) / (cursorAngleToPlayer.max - cursorAngleToPlayer.min);
                var flashlightAngle = Mathf.Lerp(flashlightVerticalAngle.max, flashlightVerticalAngle.min, cursorAngleFraction);
                flashlightAngle = Mathf.Clamp(flashlightAngle, flashlightVerticalAngle.min, flashlightVerticalAngle.max);
                flashlightMainLight.localEulerAngles = new Vector3(flashlightAngle, 0f, 0f);
            }
            else
            {
                LookTowardsMouse();
            }
        }
        else
        {
            LookTowardsMouse();
        }
    }

    /// <summary>
    /// Turns toward the mouse point on the aim plane, flattened to the player's height.
    /// </summary>
    private void LookTowardsMouse()
    {
        var mousePositionOnPlane = CameraController.instance.GetMousePositionOnPlane();
        // One retry if the camera reports NullVector. The second result is used as it is.
        if (mousePositionOnPlane == MyExtensions.NullVector)
        {
            mousePositionOnPlane = CameraController.instance.GetMousePositionOnPlane();
        }

        mousePositionOnPlane.y = transform.position.y;
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(mousePositionOnPlane - myTransform.position), Time.deltaTime * rotationSpeed);
    }

    /// <summary>
    /// Per-frame input. Escape is handled first. Movement, looking, actions and interaction need no
    /// UI window, some control and no pause menu. Inventory and journal keys have their own gate.
    /// Life regeneration runs last.
    /// </summary>
    private void HandlePlayerInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleEscapePressed();
        }

        // An open UI window blocks all gameplay input, even if control flags are set.
        if (!isShowingUiWindow && (canControl || canControlMovement))
        {
            if (Singleton<UIController>.HasInstance() && !Singleton<UIController>.instance.popupController.pauseMenuController.IsShowing())
            {
                if (canControlMovement)
                {
                    Move();
                }

                if (canControl)
                {
                    Look();
                    HandlePlayerActions();
                    // The furniture-thrower alert blocks item and medkit keys but not movement or
                    // firing.
                    if (!currentEffects.Exists(x => x.effectType == EffectType.FurnitureThrowerAlert))
                    {
                        HandlePlayerInventoryActions();
                    }

                    // With a gun, the cursor selects combat objects; without one, it highlights
                    // search targets if interaction is allowed.
                    if (hasGunEquipped)
                    {
                        InteractWithGun();
                    }
                    else if (canInteract)
                    {
                        Interact();
                    }
                }
            }
        }
        else
        {
            // While control is off or a window is open, the facing stays fixed. Releasing the
            // medkit key is checked here because starting a medkit removes control.
            myTransform.rotation = cantControlRotation;
            HandleStoppingMedkit();
        }

        // Menu keys work while a window is open, so the same key that opened a menu can close it.
        if (!isPlacingSummonCircle && !isRetreating && canToggleMenus)
        {
            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Inventory)))
            {
                // From gameplay or a quick-menu window, the inventory key opens the trunk view
                // when within car range and the player inventory otherwise. Otherwise, it closes
                // whichever of those panels is showing.
                if (!isShowingUiWindow || isShowingQuickMenuUi)
                {
                    // Car range is measured to the nearest point of the trunk's collider.
                    if (Vector3.Distance(myTransform.position, Singleton<TrunkInventoryController>.instance.gameObject.GetCollider().bounds.ClosestPoint(myTransform.position)) <
                        Singleton<GameSettings>.instance.CarInventoryInteractionDistance)
                    {
                        ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
                    }
                    else
                    {
                        ToggleInventory(InventoryToggleMode.Player);
                    }
                }
                else if (Singleton<UIController>.instance.IsShowingPanel<TrunkInventoryUIPanel>())
                {
                    ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
                }
                else if (Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>())
                {
                    ToggleInventory(InventoryToggleMode.Player);
                }
            }

            // Opens the journal from gameplay or a quick menu, and closes it only when the journal
            // itself is the panel showing.
            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Journal)) && canToggleJournalMenu)
            {
                if (!isShowingUiWindow || isShowingQuickMenuUi)
                {
                    ToggleJournal();
                }
                else if (Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>())
                {
                    ToggleJournal();
                }
            }
        }

        // Regeneration is per second, scaled by frame time. For example, 2 per second at 60 fps
        // adds about 0.033 per frame, even with a window open.
        if (canHealWithLifeRegeneration)
        {
            if (Singleton<PlayerStats>.instance.HasLifeRegeneration())
            {
                AddHealth(Singleton<PlayerStats>.instance.GetLifeRegenerationPerSecond() * Time.deltaTime);
            }
        }
    }
    
	/// <summary>
	/// Escape closes the topmost thing in a fixed order: key-binding capture, settings, pause menu,
	/// then quick menus, box panels, summon circle placement and retreat. Only when nothing is open
	/// does it show the pause menu.
	/// </summary>
	private void HandleEscapePressed()
    {
        // Other popups and an electrical box that is opening consume Escape.
        if (Singleton<UIController>.instance.popupController.IsShowing() || Singleton<ElectricalBoxController>.instance.IsOpening())
        {
            return;
        }

        // Inside the pause menu, Escape first cancels a key-binding capture, then leaves settings,
        // then closes the pause menu.
        if (Singleton<UIController>.instance.popupController.pauseMenuController.IsShowing())
        {
            if (SettingsMenuController.IsShowing())
            {
                if (Singleton<UIController>.instance.popupController.settingsController.IsChangingKeyBinding())
                {
                    Singleton<UIController>.instance.popupController.settingsController.CancelChangingKeyBinding();
                }
                else
                {
                    Singleton<UIController>.instance.popupController.settingsController.OnBackClicked();
                }
            }
            else
            {
                Singleton<UIController>.instance.popupController.pauseMenuController.Show(false);
            }
        }
        else if (Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>() || Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>() || 
            Singleton<UIController>.instance.skillUpgradeTable.IsShowing())
        {
            // Closing a quick menu here also clears the window flags and restores control in one
            // step.
            CloseAnyOpenQuickMenus();
            ShowingUiWindow(false);
            IsShowingQuickMenuUi(false);
            CanControl(true);
        }
        else if (Singleton<ElectricalBoxController>.instance.IsShowing())
        {
            Singleton<ElectricalBoxController>.instance.Show(false, null);
        }
        else if (Singleton<GasBoxController>.instance.IsShowing())
        {
            Singleton<GasBoxController>.instance.Show(false);
        }
        else if (Singleton<StorageBoxController>.instance.IsShowing())
        {
            Singleton<StorageBoxController>.instance.Show(false);
        }
        else if (IsPlacingSummonCircle())
        {
            // A running ritual cannot be cancelled by Escape.
            if (!isDoingSummoningRitual)
            {
                IsPlacingSummonCircle(false);
            }
        }
        else if (isRetreating)
        {
            CancelRetreating();
        }
        else
        {
            // Nothing else was open, so Escape pauses the game.
            Singleton<UIController>.instance.popupController.pauseMenuController.Show(true);
        }
    }

    /// <summary>
    /// Aborts a retreat in progress: stops the coroutine and car sound, hides the timer, shows the
    /// player, turns the trunk lights off and returns control. It does nothing if no retreat
    /// coroutine is stored.
    /// </summary>
    private void CancelRetreating()
    {
        if (RetreatingCoroutine != null)
        {
            StopCoroutine(RetreatingCoroutine);
            if (retreatingCarStartAudio)
            {
                retreatingCarStartAudio.Stop();
            }

            RetreatingCoroutine = null;
            isRetreating = false;
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().HideInteractionTimer();
            ShowPlayerGraphics(true, false);
            Singleton<TrunkInventoryController>.instance.TurnLightsOn(false);
            CanControl(true);
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowRetreatCancelMessage(false);
        }
    }

    /// <summary>
    /// Main click. With a gun and not sprinting, it tries the selected combat object and fires if
    /// that fails. Without a gun, it uses the item (unless sprinting) and, with interaction
    /// allowed, also clicks the highlighted object in the same press. Nothing happens while hiding.
    /// </summary>
    private void HandleMainFire()
    {
        if (!isHiding)
        {
            if (hasGunEquipped)
            {
                if (!sprinting)
                {
                    if (currentInteractableCombatObject != null)
                    {
                        var didGetObject = DoCombatActionsOnObject(currentInteractableCombatObject);

                        // PerformCombatAction returned false, so the shot goes to the gun instead.
                        if (!didGetObject)
                        {
                            UseInventoryItem(0);
                        }
                    }
                    else
                    {
                        UseInventoryItem(0);
                    }
                }
            }
            else
            {
                if (!sprinting)
                {
                    UseInventoryItem(0);
                }

                if (canInteract)
                {
                    if (HighlightedObjectExists(currentHighlightedObject))
                    {
                        DoSearchActionsOnObject(currentHighlightedObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fire type 1 goes to the inventory item without the hiding or sprint checks.
    /// </summary>
    private void HandleSecondaryFire()
    {
        UseInventoryItem(1);
    }

    /// <summary>
    /// Fire type 2, likewise unchecked.
    /// </summary>
    private void HandleThirdFire()
    {
        UseInventoryItem(2);
    }

    /// <summary>
    /// 0, 1 and 2 stand for main, secondary and third fire; InventoryController.UseItem decides
    /// what each does.
    /// </summary>
    private void UseInventoryItem(int fireType)
    {
        inventory.UseItem(fireType);
    }

    /// <summary>
    /// Builds a camera-space roll direction from held movement keys. Diagonals come first, then
    /// single keys, and the result is normalized later in DoDodge.
    /// </summary>
    private Vector3 GetRollDirection()
    {
        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Left)) && Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Forward)))
        {
            return new Vector3(-0.5f, 0, 0.5f);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Right)) && Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Forward)))
        {
            return new Vector3(0.5f, 0, 0.5f);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Left)) && Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Backward)))
        {
            return new Vector3(-0.5f, 0, -0.5f);
        }
            
        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Right)) && Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Backward)))
        {
            return new Vector3(0.5f, 0, -0.5f);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Left)))
        {
            return new Vector3(-1, 0, 0);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Right)))
        {
            return new Vector3(1, 0, 0);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Forward)))
        {
            return new Vector3(0, 0, 1);
        }

        if (Input.GetKey(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Backward)))
        {
            return new Vector3(0, 0, -1);
        }
        
        // With no key held, the player's world forward is returned and then passed through the
        // camera's TransformDirection like the key vectors.
        return transform.forward;
    }

    /// <summary>
    /// Counts the roll, converts the key direction from camera space to world space and starts the
    /// dodge with a unit vector.
    /// </summary>
    public void DoDodge()
    {
        Singleton<GameDataController>.instance.AddToTotalDodgeRolls();

        var dir = GetRollDirection();

        var directionVector = CameraController.instance.transform.TransformDirection(dir);

        playerStatusController.Dodge(directionVector.normalized);
    }

    /// <summary>
    /// Handles dodge, unequip-all, the three fire keys and the trap detonator. While the summon
    /// circle is being placed, only unequip-all and the right mouse cancel work.
    /// </summary>
    private void HandlePlayerActions()
    {
        if (!isPlacingSummonCircle)
        {
            //Dodge key
            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Dodge)) && canDodge && !IsDodging() &&
                !Singleton<PlayerStats>.instance.IsDisabledByEquipmentSkill(BonusStatType.DisableDodge))
            {
                // The blacklight or a scanner is put away before the roll; UnequipItems then turns
                // the torch back on.
                if (!inventory.IsUsingFlashlight() || IsUsingScanner())
                {
                    UnequipItems(false);
                }

                DoDodge();
            }
        }

        //Unequip items
        if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.UnequipAllItems)) &&
            (!HasGunEquipped() || (HasGunEquipped() && !GetEquippedGun().IsReloading() && GetEquippedGun().CanHolster())))
        {
            // Unequip-all swaps a blacklight in the left hand back to the torch and empties the
            // right hand. It is refused while a gun is reloading or cannot be holstered.
            var leftItem = inventory.GetItemFromTorso(TorsoPosition.LeftHand);
            if (leftItem != null)
            {
                if (!inventory.IsUsingFlashlight())
                {
                    inventory.ToggleItem(ItemType.Torch);
                }
            }

            var rightItem = inventory.GetItemFromTorso(TorsoPosition.RightHand);
            if (rightItem != null)
            {
                inventory.UnequipRHandItem();
                Singleton<PlayerController>.instance.GetAnimationController().SetLayerWeight("Aim", 0f);
            }
        }

        if (!isPlacingSummonCircle)
        {
            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.MainFire)))
            {
                HandleMainFire();
            }

            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.SecondaryFire)))
            {
                HandleSecondaryFire();
            }

            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThirdFire)))
            {
                HandleThirdFire();
            }

            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.RemoteTrapDetonator)))
            {
                inventory.ActivateTrapsOnScreen();
            }
        }
        else
        {
            // The right mouse button cancels summon circle placement.
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                IsPlacingSummonCircle(false);
            }
        }
    }

    /// <summary>
    /// Releasing the medkit key ends a time-based medkit early. A stimpack is not stopped this way.
    /// </summary>
    private void HandleStoppingMedkit()
    {
        if (Input.GetKeyUp(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Medkit)) && isUsingTimeBasedMedkit)
        {
            var medkitStats = (MedkitStats) inventory.GetItemFromTorso(TorsoPosition.RightHand).inventoryItem.itemStats;
            if (medkitStats.medkitType != MedkitType.Stimpack)
            {
                StopUsingMedkit(medkitStats.medkitType);
            }
        }
    }

    /// <summary>
    /// Empties the right hand. Unless the call comes from a completed mission, it also makes sure
    /// the torch is on, drops the aim layer and hides the stats panel.
    /// </summary>
    public void UnequipItems(bool isFromCompletedMission = false)
    {
        //Unequip weapon or item
        if (inventory.IsTorsoItemEquipped(TorsoPosition.RightHand))
        {
            inventory.UnequipRHandItem();
        }

        //Turn back on the torch
        if (!isFromCompletedMission)
        {
            if (!inventory.IsUsingFlashlight())
            {
                inventory.ToggleItem(ItemType.Torch);
            }

            Singleton<PlayerController>.instance.GetAnimationController().SetLayerWeight("Aim", 0f);
            Singleton<UIController>.instance.GetPanel<EquipmentStatsUIPanel>().HideStatsPanel();
        }
    }

    /// <summary>
    /// Stops motion and lets the animation call onKickedDoor at its own moment.
    /// </summary>
    public void DoKickDoorAnimation(Action onKickedDoor)
    {
        moveDirection = Vector3.zero;
        animationController.KickDoor(onKickedDoor);
    }

    /// <summary>
    /// Item hotkeys. At most one equip key is handled per frame because of the else-if chain, and
    /// all of them are refused while a gun cannot be holstered. Medkit and stimpack keys are
    /// checked regardless.
    /// </summary>
    private void HandlePlayerInventoryActions()
    {
        if (isPlacingSummonCircle)
        {
            return;
        }

        if (!HasGunEquipped() || (HasGunEquipped() && GetEquippedGun().CanHolster()))
        {
            if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Torch)))
            {
                if (canToggleTorch)
                {
                    inventory.ToggleItem(ItemType.Torch);
                }
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Emf)))
            {
                inventory.ToggleItem(ItemType.Emf);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ParabolicMic)))
            {
                inventory.ToggleItem(ItemType.Parabolic);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThermalScanner)))
            {
                inventory.ToggleItem(ItemType.Thermal);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Gun)))
            {
                if (canDrawGun)
                {
                    inventory.ToggleItem(ItemType.Gun);
                }
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Sidearm)))
            {
                if (canDrawGun)
                {
                    inventory.ToggleItem(ItemType.Sidearm);
                }
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.BossTrap)))
            {
                inventory.ToggleItem(ItemType.BossTrap);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Coutermeasure)))
            {
                inventory.ToggleItem(ItemType.Countermeasure);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ExtraGear1)))
            {
                inventory.ToggleExtraGear(0);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ExtraGear2)))
            {
                inventory.ToggleExtraGear(1);
            }
            else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.ThrowExtraGearItem)) && !IsSprinting() && canThrowThrowables&& !IsUsingScanner())
            {
                // Throwing needs no sprint, permission to throw and no scanner in hand.
                inventory.ThrowExtraGearThrowable();
            }
        }

        // Medkit keys are outside the holster check, so they reach UseMedkit even while a gun
        // cannot be holstered.
        if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Medkit)))
        {
            UseMedkit();
        }
        else if (Input.GetKeyDown(Singleton<LocalSettings>.instance.playerKeyBindings.GetKeycodeFromBinding(KeyBindingType.Stimpack)))
        {
            UseStimpack();
        }
    }

    /// <summary>
    /// Checks, in order, that the medkit is unlocked, that no combat is on, that the gun is
    /// holstered, that charge remains and that health is below max, showing a message for the first
    /// check that fails. It then starts the timed medkit.
    /// </summary>
    public void UseMedkit()
    {
        if (isUsingTimeBasedMedkit)
        {
            return;
        }
        
        var featureItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Medkit);
        if (featureItem != null)
        {
            // A generic medkit with a required skill is blocked only when neither that skill nor
            // the game-points medkit skill is unlocked, and it has no skill debuffs listed.
            if (((MedkitStats) featureItem.itemStats).medkitType == MedkitType.Generic
                && featureItem.itemStats.requiredSkill != null
                && !Singleton<GameDataController>.instance.IsSkillUnlocked(featureItem.itemStats.requiredSkill)
                && !Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.gamePointsMedkitSkill)
                && (featureItem.itemStats.requiredSkillDebuffs == null || featureItem.itemStats.requiredSkillDebuffs.Count == 0))
            {
                Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Need {0} skill to use {1}", featureItem.itemStats.requiredSkill.name, featureItem.itemStats.myName));
                return;
            }

            var medkitStats = (MedkitStats) featureItem.itemStats;
            if (medkitStats.medkitType != MedkitType.Stimpack)
            {
                // Uses the false form of the combat check, which can report out of combat earlier
                // than the default form.
                if (!IsPlayerInCombat(false))
                {
                    if (!HasGunEquipped())
                    {
                        if (medkitStats.juiceLeft > 0)
                        {
                            if (Singleton<PlayerStats>.instance.GetCurrentHealth() >= Singleton<PlayerStats>.instance.GetMaxHealth())
                            {
                                Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Already at max health!"));
                            }
                            else
                            {
                                StartUsingMedkit(ItemType.Medkit);
                            }
                        }
                        else
                        {
                            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("You have used up all of your {0}!", medkitStats.medkitType != MedkitType.Stimpack ? "medkit" : "stimpacks"));
                        }
                    }
                    else
                    {
                        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Holster gun to use medkit"));
                    }
                }
                else
                {
                    Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Can't use medkit during combat, find a safe place!"));
                }
            }
        }
    }

    /// <summary>
    /// Stimpacks have a cooldown. They can be used with a gun unless it is being drawn. The
    /// vampiric syringe skips the full-health check.
    /// </summary>
    public void UseStimpack()
    {
        if (isUsingTimeBasedMedkit)
        {
            return;
        }
        
        var featureItem = Singleton<ItemDatabase>.instance.GetPlayerItem(ItemType.Stimpack);
        if (featureItem != null)
        {
            var medkitStats = (MedkitStats) featureItem.itemStats;
            if (medkitStats.medkitType == MedkitType.Stimpack)
            {
                if (stimpackUseTimer < Time.time)
                {
                    // The cooldown starts on any attempt that gets past the timer, even if a later
                    // check refuses. For example, with a 3 second cooldown, pressing at 10 s
                    // blocks presses until 13 s.
                    stimpackUseTimer = Time.time + medkitStats.stimpackUseCooldown;
                    if (!HasGunEquipped() || !GetEquippedGun().IsDrawingGun())
                    {
                        if (medkitStats.juiceLeft > 0f)
                        {
                            if (medkitStats.stimpackType == StimpackType.VampiricSyringe)
                            {
                                StartUsingStimpack(ItemType.Stimpack);
                            }
                            else if (Singleton<PlayerStats>.instance.GetCurrentHealth() >= Singleton<PlayerStats>.instance.GetMaxHealth())
                            {
                                Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("Already at max health!"));
                            }
                            else
                            {
                                StartUsingStimpack(ItemType.Stimpack);
                            }
                        }
                        else
                        {
                            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowMessage(string.Format("You have used up all of your {0}!", medkitStats.medkitType != MedkitType.Stimpack ? "medkits" : "stimpacks"));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces any earlier medkit sound, marks the timed medkit as running, puts the medkit in
    /// hand and removes control until StopUsingMedkit.
    /// </summary>
    private void StartUsingMedkit(ItemType itemType)
    {
        if (usingMedkitAudio != null)
        {
            usingMedkitAudio.Stop();
            usingMedkitAudio = null;
        }
        usingMedkitAudio = MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.EquippedMedkit, default(Vector3));
        isUsingTimeBasedMedkit = true;
        inventory.ToggleMedkitItem(itemType);
        CanControl(false);
    }

    /// <summary>
    /// Saves the left-hand item and removes control. isUsingTimeBasedMedkit is not set here.
    /// </summary>
    private void StartUsingStimpack(ItemType itemType)
    {
        itemBeforeUsingStimpack = inventory.GetItemFromTorso(TorsoPosition.LeftHand);
        inventory.ToggleMedkitItem(itemType);
        CanControl(false);
    }

    /// <summary>
    /// A non-stimpack stops its sound and empties the right hand. A stimpack only shows the saved
    /// left-hand item again. Both clear the medkit flag and return control.
    /// </summary>
    public void StopUsingMedkit(MedkitType medkitType)
    {
        if (medkitType != MedkitType.Stimpack)
        {
            if (usingMedkitAudio != null)
            {
                usingMedkitAudio.Stop();
                usingMedkitAudio = null;
            }

            inventory.UnequipRHandItem(false);
        }
        else if (itemBeforeUsingStimpack != null)
        {
            itemBeforeUsingStimpack.go.SetActive(true);
        }

        isUsingTimeBasedMedkit = false;
        CanControl(true);
    }

    /// <summary>
    /// Quick-menu button; it only opens the journal and never closes it.
    /// </summary>
    public void ToggleJournalFromQuickMenuButtons()
    {
        if (!Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>())
        {
            ToggleJournal();
        }
    }

    /// <summary>
    /// Quick-menu button; like the inventory key, it picks the trunk view when in car range.
    /// </summary>
    public void ToggleInventoryFromQuickMenuButtons()
    {
        if (!Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>())
        {
            if (Vector3.Distance(myTransform.position, Singleton<TrunkInventoryController>.instance.gameObject.GetCollider().bounds.ClosestPoint(myTransform.position)) <
                Singleton<GameSettings>.instance.CarInventoryInteractionDistance)
            {
                ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
            }
            else
            {
                ToggleInventory(InventoryToggleMode.Player);
            }
        }
    }

    /// <summary>
    /// Opens the skill table only from gameplay or another quick menu, closing that menu first.
    /// </summary>
    public void ToggleSkillsFromQuickMenuButtons()
    {
        if (!isShowingUiWindow || isShowingQuickMenuUi)
        {
            CloseAnyOpenQuickMenus();
            Singleton<UIController>.instance.skillUpgradeTable.Show(true, false, true);
        }
    }

    /// <summary>
    /// Used when taking damage. It closes quick menus only if a window is open and the player
    /// inventory panel is not showing, and short-circuiting skips CloseAnyOpenQuickMenus otherwise.
    /// </summary>
    public bool ForceCloseQuickMenus()
    {
        return IsShowingUiWindow() && !Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>() && CloseAnyOpenQuickMenus();
    }

    /// <summary>
    /// Closes every open journal, skill table or inventory view and reports whether anything
    /// closed.
    /// </summary>
    public bool CloseAnyOpenQuickMenus()
    {
        var didClose = false;

        if (Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>())
        {
            ToggleJournal();
            didClose = true;
        }

        if (Singleton<UIController>.instance.skillUpgradeTable.screenGo.activeSelf)
        {
            Singleton<UIController>.instance.skillUpgradeTable.Toggle(false, true);
            didClose = true;
        }

        // The trunk view also shows the player panel, so it is checked first and closed as a
        // whole.
        if (Singleton<UIController>.instance.IsShowingPanel<TrunkInventoryUIPanel>())
        {
            ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
            didClose = true;
        }
        else if (Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>())
        {
            ToggleInventory(InventoryToggleMode.Player);
            didClose = true;
        }

        return didClose;
    }

    /// <summary>
    /// Opens or closes the journal. Opening closes other quick menus and removes control. Closing
    /// hides its popups, restores control and hides the quick menu. It does nothing while paused.
    /// </summary>
    public void ToggleJournal()
    {
        if (Singleton<UIController>.instance.popupController.pauseMenuController.IsShowing())
        {
            return;
        }

        if (Singleton<UIController>.instance.IsShowingPanel<JournalUIPanel>())
        {
            // The journal stays open while clues are being analysed.
            if (!Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.isAnalysingClues)
            {
                Singleton<UIController>.instance.HidePanel<JournalUIPanel>();
                Singleton<UIController>.instance.GetPanel<JournalUIPanel>().ShowMarker(false);
                Singleton<JournalWeaknessExploitationPopup>.instance.HideAllPopups();
                JournalHoverItemPopup.Instance.Hide();
                if (Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup != null)
                {
                    Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalAllClueBonusStatsPopup.Hide();
                }
                MouseCursors.ShowMouse(true);
                ShowingUiWindow(false);
                IsShowingQuickMenuUi(false);
                CanControl(true);
                Singleton<UIController>.instance.quickMenuController.Show(false);
            }
        }
        else
        {
            // Opening closes other quick menus first, so only one quick menu shows at a time.
            CloseAnyOpenQuickMenus();
            Singleton<UIController>.instance.quickMenuController.Show(true);
            Singleton<UIController>.instance.ShowPanel<JournalUIPanel>();
            Singleton<UIController>.instance.GetPanel<JournalUIPanel>().journalTreeController.UpdateDeductionSkillLocks();
            ShowingUiWindow(true);
            IsShowingQuickMenuUi(true);
            CanControl(false);
        }
    }

    /// <summary>
    /// Opens or closes the player inventory or the combined trunk view. Opening removes control and
    /// shows the quick menu, and closing reverses that. Nothing happens while paused or when
    /// inventory toggling is disabled.
    /// </summary>
    public void ToggleInventory(InventoryToggleMode mode)
    {
        if (Singleton<UIController>.instance.popupController.pauseMenuController.IsShowing())
        {
            return;
        }

        if (!canToggleInventory)
        {
            return;
        }

        if (mode == InventoryToggleMode.Player)
        {
            if (Singleton<UIController>.instance.IsShowingPanel<PlayerInventoryUIPanel>())
            {
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerInventoryHide, default(Vector3));
                Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().HideItemStatsWindows();
                Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().HidePlayerStatsWindow();
                Singleton<UIController>.instance.HidePanel<PlayerInventoryUIPanel>();
                ShowingUiWindow(false);
                IsShowingQuickMenuUi(false);
                CanControl(true);
                Singleton<UIController>.instance.quickMenuController.Show(false);
            }
            else
            {
                CloseAnyOpenQuickMenus();
                Singleton<UIController>.instance.quickMenuController.Show(true);
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerInventoryShow, default(Vector3));
                MouseCursors.UpdateMouseIcon(CursorType.Generic);
                Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdateItems();
                Singleton<UIController>.instance.ShowPanel<PlayerInventoryUIPanel>();
                ShowingUiWindow(true);
                IsShowingQuickMenuUi(true);
                CanControl(false);
            }
        }
        else if (mode == InventoryToggleMode.PlayerAndTrunk)
        {
            if (Singleton<UIController>.instance.IsShowingPanel<TrunkInventoryUIPanel>())
            {
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.TrunkInventoryHide, default(Vector3));
                Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().HideItemStatsWindows();
                Singleton<UIController>.instance.GetPanel<TrunkInventoryUIPanel>().HideItemStatsWindows();
                Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().HidePlayerStatsWindow();
                Singleton<UIController>.instance.HidePanel<PlayerInventoryUIPanel>();
                Singleton<UIController>.instance.HidePanel<TrunkInventoryUIPanel>();
                Singleton<TrunkInventoryController>.instance.CloseSideDoor();
                ShowingUiWindow(false);
                IsShowingQuickMenuUi(false);
                CanControl(true);
                Singleton<UIController>.instance.quickMenuController.Show(false);
            }
            else
            {
                // During a live boss fight the trunk cannot be opened, and the request starts a
                // retreat instead.
                if (!Singleton<GameController>.instance.hasSummonedBoss || Singleton<GameController>.instance.didKillBoss)
                {
                    CloseAnyOpenQuickMenus();
                    Singleton<UIController>.instance.quickMenuController.Show(true);
                    MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.TrunkInventoryShow, default(Vector3));
                    Singleton<TrunkInventoryController>.instance.OpenSideDoor();
                    CanControl(false);
                    ShowingUiWindow(true);
                    IsShowingQuickMenuUi(true);
                    // Control is removed at once, but the panels appear 0.35 seconds later, after
                    // the side door starts opening.
                    this.ExecuteAfter(0.35f, () =>
                    {
                        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerInventoryShow, default(Vector3));
                        MouseCursors.UpdateMouseIcon(CursorType.Generic);
                        Singleton<UIController>.instance.GetPanel<PlayerInventoryUIPanel>().UpdateItems();
                        Singleton<UIController>.instance.ShowPanel<PlayerInventoryUIPanel>();
                        Singleton<UIController>.instance.ShowPanel<TrunkInventoryUIPanel>();
                    });
                }
                else
                {
                    Retreat();
                }
            }
        }
    }

    /// <summary>
    /// Closes the trunk view if it is open and starts the retreat. The coroutine handle is stored
    /// so that damage or Escape can stop it.
    /// </summary>
    public void Retreat(bool fromCombat = false)
    {
        if (Singleton<UIController>.instance.IsShowingPanel(PanelEnum.TrunkInventory))
        {
            Singleton<PlayerController>.instance.ToggleInventory(InventoryToggleMode.PlayerAndTrunk);
        }
        RetreatingCoroutine = StartCoroutine(RetreatCo(fromCombat));
    }

    /// <summary>
    /// Hides the player at the car and waits out the engine attempts, then ends the mission as a
    /// retreat and drives the car away. The full wait happens when the mission is not complete or
    /// the retreat comes from combat; otherwise it takes 2 seconds.
    /// </summary>
    private IEnumerator RetreatCo(bool fromCombat)
    {
        Singleton<PlayerController>.instance.CanControl(false);
        // Waits one physics step after removing control before marking the retreat and hiding the
        // player.
        yield return new WaitForFixedUpdate();
        isRetreating = true;
        Singleton<PlayerController>.instance.ShowPlayerGraphics(false, true);
        Singleton<TrunkInventoryController>.instance.TurnLightsOn(true);
        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowRetreatCancelMessage(true);

        // Tutorial 1 always takes the short path unless fromCombat is set.
        if ((GameController.Config.sceneToLoad != SceneName.Tutorial1 && !Singleton<UIController>.instance.GetPanel<GameUIPanel>().CheckMissionCompletionStatus()) || fromCombat)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineStartFailed, myTransform.position);
            float retreatDuration = !fromCombat ? Singleton<GameSettings>.instance.RetreatDuration : Singleton<GameSettings>.instance.RetreatDuration + 2f;
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(Singleton<TrunkInventoryController>.instance.gameObject, retreatDuration);
            Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject();
            // The total equals retreatDuration. For D = 8 and a random value r = 5: 3 s, a failed
            // start, 4 s, the engine start, then 1 s. r lies between 2 and D − 2.
            var randomValue = UnityEngine.Random.Range(2f, retreatDuration - 2f);
            yield return new WaitForSeconds(retreatDuration - randomValue);
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineStartFailed, myTransform.position);
            yield return new WaitForSeconds(randomValue - 1f);
            retreatingCarStartAudio = MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineStart, myTransform.position);
            yield return new WaitForSeconds(1f);
        }
        else
        {
            Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowInteractionTimer(Singleton<TrunkInventoryController>.instance.gameObject, 2f);
            Singleton<PlayerController>.instance.DeselectCurrentHighlightedObject();
            yield return new WaitForSeconds(1f);
            retreatingCarStartAudio = MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CarEngineStart, myTransform.position);
            yield return new WaitForSeconds(1f);
        }

        Singleton<UIController>.instance.GetPanel<GameUIPanel>().ShowRetreatCancelMessage(false);

        Singleton<GameController>.instance.RetreatedMission();
        // Clearing the alive flag stops input handling, just as death does.
        isAlive = false;

        if (!Singleton<GameController>.instance.DisableDrivingIntoMission)
        {
            // The drive runs on GameController, so it depends on that object's lifetime rather
            // than this one's.
            Singleton<GameController>.instance.StartCoroutine(DriveOutOfMissionCo());
        }

        RetreatingCoroutine = null;
    }

    /// <summary>
    /// Moves the car 12 units along its forward over about one second of physics steps. At 0.02 s
    /// steps that is 50 moves, the last one at a fraction of 0.98.
    /// </summary>
    private IEnumerator DriveOutOfMissionCo()
    {
        var elapsedTime = 0f;
        var carTransform = Singleton<TrunkInventoryController>.instance.transform;
        var startPosition = Singleton<TrunkInventoryController>.instance.transform.position;
        var targetPositon = Singleton<TrunkInventoryController>.instance.transform.position + (Singleton<TrunkInventoryController>.instance.transform.forward * 12f);

        while (elapsedTime < 1f)
        {
            carTransform.position = Vector3.Lerp(startPosition, targetPositon, elapsedTime);
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Same teardown as Died: counts a death, stops the coroutines, pins the pose and plays the
    /// death animation and sound. It then exits to the menu without raising OnDied, failing the
    /// mission or unlocking the achievement.
    /// </summary>
    public void ExitToMainMenu()
    {
        Singleton<GameDataController>.instance.AddToTotalDeaths();
        playerStatusController.StopAllCoroutines();
        animationController.StopAllCoroutines();
        inventory.StopAllCoroutines();

        deadPosition = myTransform.position;
        deadRotation = myTransform.rotation;

        isAlive = false;
        CanControl(false);
        animationController.Died(false);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerDeath, myTransform.position);
        Singleton<GameController>.instance.ExitToMainMenu();
    }

    /// <summary>
    /// Ends the run: notifies listeners, stops coroutines on the status, animation and inventory
    /// components, pins the current pose, removes control, plays the death animation and sound,
    /// fails the mission and unlocks the first-death achievement.
    /// </summary>
    private void Died(bool alreadyOnGround = false)
    {
        // OnDied runs first, while the shadow-room flag still holds its value.
        OnDied(IsInShadowRoom());
        Singleton<GameDataController>.instance.AddToTotalDeaths();
        // Stopping these coroutines ends any get-hit, animation or item sequence still in
        // progress.
        playerStatusController.StopAllCoroutines();
        animationController.StopAllCoroutines();
        inventory.StopAllCoroutines();

        deadPosition = myTransform.position;
        deadRotation = myTransform.rotation;

        isAlive = false;
        CanControl(false);
        animationController.Died(alreadyOnGround);
        MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.PlayerDeath, myTransform.position);
        Singleton<GameController>.instance.FailedMission();
        SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DIED_FOR_FIRST_TIME);
    }

    /// <summary>
    /// Animator update step; it only forwards to UpdateAnimatorSpeed.
    /// </summary>
    private void UpdateAnimator()
    {
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Sends the local move direction to the animator, scaled 0 to 1 for walking and 1 to 2 between
    /// walk and run. For example, with walk 4, run 7 and speed 5.5, the value is Lerp(1, 2, 0.5) =
    /// 1.5. Mathf.Lerp clamps the fraction.
    /// </summary>
    private void UpdateAnimatorSpeed()
    {
        var vector = transform.InverseTransformDirection(moveDirection);
        vector.y = 0;
        vector = vector.normalized;

        if (!inventory.IsUsingFlashlight())
        {
            vector *= Mathf.Lerp(0f, 1f, currentMovespeed / blacklightMovespeed);
        }
        else if (IsUsingScanner())
        {
            vector *= Mathf.Lerp(0f, 1f, currentMovespeed / gadgetMovespeed);
        }
        else if (HasGunEquipped())
        {
            // With a gun, the run blend starts above walkMovespeed but is measured from
            // combatMovespeed.
            if (currentMovespeed > walkMovespeed)
            {
                vector *= Mathf.Lerp(1f, 2f, (currentMovespeed - combatMovespeed) / (runMovespeed - combatMovespeed));
            }
            else
            {
                vector *= Mathf.Lerp(0f, 1f, currentMovespeed / combatMovespeed);
            }
        }
        else if (currentEffects.Exists(x => x.effectType == EffectType.FurnitureThrowerAlert))
        {
            // During the furniture-thrower alert, the blend is measured against alertMovespeed
            // instead.
            vector *= Mathf.Lerp(0f, 1f, currentMovespeed / Singleton<PlayerController>.instance.alertMovespeed);
        }
        else
        {
            if (currentMovespeed > walkMovespeed)
            {
                vector *= Mathf.Lerp(1f, 2f, (currentMovespeed - walkMovespeed) / (runMovespeed - walkMovespeed));
            }
            else
            {
                vector *= Mathf.Lerp(0f, 1f, currentMovespeed / walkMovespeed);
            }
        }

        animationController.SetPlayerSpeed(vector);
    }

    /// <summary>
    /// Dev-only keys, active only while the dev UI is showing: god mode, clue mode, collecting
    /// clues, tutorial shortcuts and 20 test damage. One key per frame because of the else-if
    /// chain.
    /// </summary>
    private void HandleCheatMode()
    {
        if (Singleton<UIController>.instance.GetPanel<DevUIPanel>().IsShowingDevUI())
        {
            if (Input.GetKeyDown(KeyCode.C))
            {
                Singleton<GameController>.instance.ToggleGodMode();
            }
            else if (Input.GetKeyDown(KeyCode.X))
            {
                Singleton<GameController>.instance.ToggleClueMode();
            }
            else if (Input.GetKeyDown(KeyCode.P))
            {
                // In Tutorial 3, P kills every enemy instead of collecting a clue.
                if (GameController.LoadedSceneName == SceneName.Tutorial1 || SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString())
                {
                    if (Singleton<ClueController>.instance.GetAllImportantClues().Count > 0)
                    {
                        Singleton<ClueController>.instance.CollectClue(Singleton<ClueController>.instance.GetAllImportantClues().RandomElement());
                    }
                }
                else if (GameController.LoadedSceneName == SceneName.Tutorial3 || SceneManager.GetActiveScene().name == SceneName.Tutorial3.ToString())
                {
                    for (int i = 0; i < Enemy.allEnemies.Count; i++)
                    {
                        Enemy.allEnemies[i].TakeDamage(9999999, 0f, default(RaycastHit), default(Vector3), false, true);
                    }
                }
                else
                {
                    if (Singleton<ClueController>.instance.GetAllImportantClues().Count > 0)
                    {
                        Singleton<ClueController>.instance.CollectClue(Singleton<ClueController>.instance.GetAllImportantClues().RandomElement());
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.O))
            {
                if (Singleton<ClueController>.instance.GetAllImportantClues().Where(x => x.InvestigationClueType == InvestigationClueType.Emf).ToList().Count > 0)
                {
                    Singleton<ClueController>.instance.CollectClue(Singleton<ClueController>.instance.GetAllImportantClues().Where(x => x.InvestigationClueType == InvestigationClueType.Emf).ToList().RandomElement());
                }
            }
            else if (Input.GetKeyDown(KeyCode.L))
            {
                if (Singleton<ClueController>.instance.GetAllImportantClues().Where(x => x.InvestigationClueType == InvestigationClueType.UV).ToList().Count > 0)
                {
                    Singleton<ClueController>.instance.CollectClue(Singleton<ClueController>.instance.GetAllImportantClues().Where(x => x.InvestigationClueType == InvestigationClueType.UV).ToList().RandomElement());
                }
            }
            else if (Input.GetKeyDown(KeyCode.T))
            {
                // Goes through normal TakeDamage, so invulnerability, dodge and scaling still
                // apply.
                TakeDamage(20f);
            }
            else if (Input.GetKeyDown(KeyCode.H))
            {
                if (GameController.LoadedSceneName == SceneName.Tutorial1 || SceneManager.GetActiveScene().name == SceneName.Tutorial1.ToString())
                {
                    Singleton<PlayerController>.instance.CanToggleInventory(true);
                    Singleton<UIController>.instance.GetElement<UIButtonElement>(TrunkInventoryElementEnum.Button.RetreatButton).GetButton().interactable = true;
                    MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
                    Singleton<GameDataController>.instance.CompleteQuest(QuestConfigs.so.tutorial1Quest);
                    Singleton<GameDataController>.instance.BeginQuest(QuestConfigs.so.tutorial2Quest);
                }
            }
        }
    }

    /// <summary>
    /// Sprinting into a door opens it. While the player is being thrown, hitting walls, doors or
    /// furniture can break furniture, spawn falling rocks, and either stop the throw at the
    /// obstacle or send the player through an unlocked door.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.layer == LayerMask.NameToLayer(Layers.Doors))
        {
            if (IsSprinting())
            {
                var doorSprintCollider = hit.gameObject.GetComponent<DoorSprintCollider>();
                if (doorSprintCollider)
                {
                    doorSprintCollider.OpenDoorsFromSprint(myTransform);
                }

                var doubleDoorSprintCollider = hit.gameObject.GetComponent<DoubleDoorSprintCollider>();
                if (doubleDoorSprintCollider)
                {
                    doubleDoorSprintCollider.OpenDoorsFromSprint(myTransform);
                }
            }
        }

        // Wall and door hits count as an explosion; furniture hits do not.
        if (playerStatusController.beingThrownBackwards)
        {
            if (hit.gameObject.layer == LayerMask.NameToLayer(Layers.Walls) ||
                hit.gameObject.layer == LayerMask.NameToLayer(Layers.Doors) ||
                hit.gameObject.layer == LayerMask.NameToLayer(Layers.Furniture))
            {
                var explosion = false;
                if (hit.gameObject.layer != LayerMask.NameToLayer(Layers.Furniture))
                {
                    explosion = true;
                }

                if (hit.gameObject.GetComponent<BreakableObject>())
                {
                    // Furniture breaks only when the throw's destruction flags include
                    // BreakFurniture.
                    if (playerStatusController.throwPlayerDestructionType.HasFlag(MeleeAttackDestructionType.BreakFurniture))
                    {
                        hit.gameObject.GetComponent<BreakableObject>().Break();
                    }
                }
                
                if (explosion)
                {
                    HandleFallingRocks(hit.point);
                }

                // A chance of 0 or less always stops the throw at the obstacle. For example, with
                // 0.25, a roll of 0.1 sends the player through a door and a roll of 0.6 stops the
                // throw.
                if (Singleton<GameSettings>.instance.ChanceToBeThrownThroughDoor <= 0f || UnityEngine.Random.value > Singleton<GameSettings>.instance.ChanceToBeThrownThroughDoor)
                {
                    playerStatusController.ThrownHitBackWall(true);
                }
                else
                {
                    if (hit.gameObject.layer == LayerMask.NameToLayer(Layers.Doors))
                    {
                        var door = hit.gameObject.GetComponentInParent<DoorObject>();
                        if (door)
                        {
                            // A key-locked door stays shut, and the throw does not stop at the
                            // wall in that case either.
                            if (!door.IsLockedByKey())
                            {
                                door.ForceDoorOpenByPlayer(transform, false);
                            }
                        }
                    }
                    else
                    {
                        playerStatusController.ThrownHitBackWall(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Time.time before which no more rocks spawn, giving a 2 second cooldown between rock falls.
    /// </summary>
    private float fallingRocksTimer;
    /// <summary>
    /// Spawns falling rocks at most once every 2 seconds. A BreakWalls throw spawns one rock 1 unit
    /// above each collider within 1.5 units of the impact. Any other throw spawns one rock at the
    /// player, facing forward.
    /// </summary>
    private void HandleFallingRocks(Vector3 impactPosition)
    {
        if (fallingRocksTimer < Time.time)
        {
            fallingRocksTimer = Time.time + 2f;
            if (playerStatusController.throwPlayerDestructionType.HasFlag(MeleeAttackDestructionType.BreakWalls))
            {
                var colliders = Physics.OverlapSphere(impactPosition, 1.5f);
                foreach (var collider in colliders)
                {
                    var rocks = Instantiate(Singleton<Prefabs>.instance.FallingRocks[UnityEngine.Random.Range(0, Singleton<Prefabs>.instance.FallingRocks.Length)],
                        collider.transform.position + Vector3.up, Quaternion.identity);
                    rocks.SetActive(true);
                    Singleton<LocalSettings>.instance.PutObjectInGarbage(rocks.transform);
                }
            }
            else
            {
                var rocks = Instantiate(Singleton<Prefabs>.instance.FallingRocks[UnityEngine.Random.Range(0, Singleton<Prefabs>.instance.FallingRocks.Length)],
                    myTransform.position, Quaternion.LookRotation(myTransform.forward));
                rocks.SetActive(true);
                Singleton<LocalSettings>.instance.PutObjectInGarbage(rocks.transform);
            }
        }
    }

    /// <summary>
    /// Delegate types for the public events declared at the top; each event field starts as a no-op
    /// lambda.
    /// </summary>
    public delegate void OnMoveEvent();
    public delegate void SprintingDel();
    public delegate void OnDodgeEvent();
    public delegate void OnPlayerDamageEvent(MeleeAttackPlayerFeedbackType feedbackType);
    public delegate void OnEnteredHouseEvent(bool isPlayerInside);
    public delegate void OnDiedEvent(bool wasInShadowRoom);
}
