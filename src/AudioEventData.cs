/*
 * Loads the sound event assets from Resources in Awake and keeps each one in a public field, so
 * other code can pass it straight to MyEventController's PlayAudioEvent methods. The class is
 * reached through its Singleton base. The fields stay null until Awake has run, so a script that
 * reads them during its own Awake may see null, depending on Unity's script order. A field is tied
 * to its asset only by the path string in Awake. A wrong or moved path leaves the field null, and
 * the play methods then return null without playing a sound or raising an error.
 */
using UnityEngine;

public class AudioEventData : Singleton<AudioEventData>
{
    /// <summary>
    /// HideInInspector keeps these public, serialized fields out of the Inspector, since Awake
    /// replaces the loaded fields at startup and any value set there would not survive.
    /// </summary>
    [HideInInspector] public MyAudioEventData MenuUIItemClicked;

    [HideInInspector] public MyAudioEventData BlackmarketItemHover;
    
    [HideInInspector] public MyAudioEventData MainMenuButtonHover;

    /// <summary>
    /// The music and ambience events are plain MyAudioEventData with no loop setting of their own.
    /// Whether one loops depends only on the caller choosing PlayAudioEventLooped.
    /// </summary>
    [HideInInspector] public MyAudioEventData MenuMusic;
    
    [HideInInspector] public MyAudioEventData OverworldMusic;
    
    [HideInInspector] public MyAudioEventData BarMusic;
    
    [HideInInspector] public MyAudioEventData InGameAmbience;
    
    [HideInInspector] public MyAudioEventData InGameCombatAmbience;
    
    [HideInInspector] public MyAudioEventData CutsceneMusic;

    [HideInInspector] public MyAudioEventData LightRain;
    
    [HideInInspector] public MyAudioEventData HeavyRain;
    
    [HideInInspector] public MyAudioEventData ThunderStrike;

    [HideInInspector] public MyAudioEventData Victory;

    [HideInInspector] public MyAudioEventData PlayerDeath;

    [HideInInspector] public MyAudioEventData InteractWithClue;
    
    /// <summary>
    /// Each clue outcome is a separate asset, so the calling code picks the field. Each asset can
    /// still hold several clips, and PlayAudioEvent picks one of them at random.
    /// </summary>
    [HideInInspector] public MyAudioEventData CollectWrongClue;
    [HideInInspector] public MyAudioEventData CollectRightClue;
    [HideInInspector] public MyAudioEventData CollectedUselessClue;
    [HideInInspector] public MyAudioEventData CollectedCommonClue;
    [HideInInspector] public MyAudioEventData CollectedValuableClue;
    [HideInInspector] public MyAudioEventData CollectedRareClue;

    /// <summary>
    /// Each door state change has its own asset rather than one asset with indexed clips, so
    /// callers select the sound by field, not by clip index.
    /// </summary>
    [HideInInspector] public MyAudioEventData DoorJammed;
    [HideInInspector] public MyAudioEventData DoorGotUnjammed;
    [HideInInspector] public MyAudioEventData DoorHandleShot;
    [HideInInspector] public MyAudioEventData DoorKickedOpen;
    [HideInInspector] public MyAudioEventData DoorOpen;
    [HideInInspector] public MyAudioEventData DoorClosed;
    [HideInInspector] public MyAudioEventData DoorUnlockedByKey;

    /// <summary>
    /// The enemy events load from per-enemy subfolders under Enemy in Awake.
    /// </summary>
    [HideInInspector] public MyAudioEventData CursedDollTaunt;
    [HideInInspector] public MyAudioEventData CursedDollExplode;

    [HideInInspector] public MyAudioEventData RadarCautionAlert;

    [HideInInspector] public MyAudioEventData GhastTaunt;

    [HideInInspector] public MyAudioEventData CarEngineStartFailed;
    [HideInInspector] public MyAudioEventData CarEngineStart;
    [HideInInspector] public MyAudioEventData CarEngineParked;
    [HideInInspector] public MyAudioEventData CarEngineDriving;
    [HideInInspector] public MyAudioEventData CarReversing;

    [HideInInspector] public MyAudioEventData EmfBackgroundStatic;
    [HideInInspector] public MyAudioEventData EmfForegroundStatic;
    [HideInInspector] public MyAudioEventData EmfBuzzer;
    [HideInInspector] public MyAudioEventData EmfNoiseStatic;

    [HideInInspector] public MyAudioEventData ParabolicMicBackgroundStatic;
    [HideInInspector] public MyAudioEventData ParabolicMicCursor;
    [HideInInspector] public MyAudioEventData ParabolicNoiseStatic;

    [HideInInspector] public MyAudioEventData ThermalScannerFlash;
    [HideInInspector] public MyAudioEventData ThermalScannerRecording;
    [HideInInspector] public MyAudioEventData ThermalNoiseStatic;
    [HideInInspector] public MyAudioEventData ThermalSnowStatic;

    [HideInInspector] public MyAudioEventData ParabolicMicRecording;
    [HideInInspector] public MyAudioEventData ParabolicMicRecordingWrong;

    [HideInInspector] public MyAudioEventData PistolFire;

    [HideInInspector] public MyAudioEventData CameraGlitchLight;

    /// <summary>
    /// These equip events come from two folders: Human for trap and throwable, and Equipment/Emf
    /// for the three scanner tools.
    /// </summary>
    [HideInInspector] public MyAudioEventData PlayerLevelUp;
    [HideInInspector] public MyAudioEventData EquippedTrap;
    [HideInInspector] public MyAudioEventData EquippedThrowable;
    [HideInInspector] public MyAudioEventData EquippedEmf;
    [HideInInspector] public MyAudioEventData EquippedParabolic;
    [HideInInspector] public MyAudioEventData EquippedThermal;

    [HideInInspector] public MyAudioEventData JournalPageFlip;
    [HideInInspector] public MyAudioEventData JournalSignMinionBonusesHover;

    [HideInInspector] public MyAudioEventData PlayerInventoryShow;
    [HideInInspector] public MyAudioEventData PlayerInventoryHide;

    [HideInInspector] public MyAudioEventData TrunkInventoryShow;
    [HideInInspector] public MyAudioEventData TrunkInventoryHide;

    /// <summary>
    /// There is one inventory-drop event per item kind. The mapping from an item to its field lives
    /// in the calling code, not here.
    /// </summary>
    [HideInInspector] public MyAudioEventData DroppedGunInInventoryPistol;
    [HideInInspector] public MyAudioEventData DroppedGunInInventoryRevolver;
    [HideInInspector] public MyAudioEventData DroppedGunInInventorySmg;
    [HideInInspector] public MyAudioEventData DroppedGunInInventoryShotgun;
    [HideInInspector] public MyAudioEventData DroppedGunInInventoryCarbine;
    [HideInInspector] public MyAudioEventData DroppedArmorInInventoryLight;
    [HideInInspector] public MyAudioEventData DroppedArmorInInventoryHeavy;
    [HideInInspector] public MyAudioEventData DroppedBulletsInInventoryPistol;
    [HideInInspector] public MyAudioEventData DroppedBulletsInInventoryRevolver;
    [HideInInspector] public MyAudioEventData DroppedBulletsInInventorySmg;
    [HideInInspector] public MyAudioEventData DroppedBulletsInInventoryShotgun;
    [HideInInspector] public MyAudioEventData DroppedBulletsInInventoryCarbine;
    [HideInInspector] public MyAudioEventData DroppedHeadgearInInventory;
    [HideInInspector] public MyAudioEventData DroppedBootsInInventory;
    [HideInInspector] public MyAudioEventData DroppedEmfInInventory;
    [HideInInspector] public MyAudioEventData DroppedParabolicInInventory;
    [HideInInspector] public MyAudioEventData DroppedThermalInInventory;
    [HideInInspector] public MyAudioEventData DroppedGenericInInventory;
    
    /// <summary>
    /// The roll sounds are split by armor weight, so the caller has to pick the light or heavy
    /// field to match the armor worn.
    /// </summary>
    [HideInInspector] public MyAudioEventData RollLightArmor;
    [HideInInspector] public MyAudioEventData RollHeavyArmor;
    [HideInInspector] public MyAudioEventData PickupItemFromInventorySlot;
    
    [HideInInspector] public MyAudioEventData EquippedMedkit;
    [HideInInspector] public MyAudioEventData GenericPickupItemInLevel;
    [HideInInspector] public MyAudioEventData GetHitThrownFly;
    [HideInInspector] public MyAudioEventData GunCriticalHit;
    [HideInInspector] public MyAudioEventData PlayerEvadedAttack;

    /// <summary>
    /// Awake runs once when this object is created, before Start. The loads here are synchronous,
    /// so the frame that creates the object pays for reading all of these assets.
    /// </summary>
    protected override void Awake()
    {
        // The base Awake runs first, so the Singleton base finishes its own Awake work before any
        // asset is loaded.
        base.Awake();
        
        // Resources.Load takes a path relative to a Resources folder, without a file extension. It
        // returns null if no MyAudioEventData asset is found at that path.
        MenuUIItemClicked = Resources.Load<MyAudioEventData>("EventData/Audio/UI/MenuUIItemClicked");
        
        // Subfolders nest in the path with forward slashes, here UI and then Blackmarket.
        BlackmarketItemHover = Resources.Load<MyAudioEventData>("EventData/Audio/UI/Blackmarket/BlackmarketItemHover");

        MenuMusic = Resources.Load<MyAudioEventData>("EventData/Audio/Music/MenuMusic");
        OverworldMusic = Resources.Load<MyAudioEventData>("EventData/Audio/Music/OverworldMusic");
        // "[special]" is literally part of the asset name, both here and on the next line.
        // Renaming either asset without changing its string leaves the field null.
        BarMusic = Resources.Load<MyAudioEventData>("EventData/Audio/Music/[special]BarMusic");
        InGameAmbience = Resources.Load<MyAudioEventData>("EventData/Audio/Music/[special]InGameAmbience");
        InGameCombatAmbience = Resources.Load<MyAudioEventData>("EventData/Audio/Music/InGameCombatAmbience");
        CutsceneMusic = Resources.Load<MyAudioEventData>("EventData/Audio/Music/CutsceneMusic");

        // Env holds the weather events here and, further down, the Door and Car subfolders. Each
        // path is spelled out in full, so moving a folder means editing every matching line.
        LightRain = Resources.Load<MyAudioEventData>("EventData/Audio/Env/LightRain");
        HeavyRain = Resources.Load<MyAudioEventData>("EventData/Audio/Env/HeavyRain");
        ThunderStrike = Resources.Load<MyAudioEventData>("EventData/Audio/Env/ThunderStrike");
        
        Victory = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/Victory");
        
        PlayerDeath = Resources.Load<MyAudioEventData>("EventData/Audio/Human/PlayerDeath");

        // All clue events share one folder, but each is a separate lookup. A misspelled path nulls
        // only its own field, and the others still load.
        InteractWithClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/InteractWithClue");
        CollectWrongClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectWrongClue");
        CollectRightClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectRightClue");
        CollectedUselessClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectedUselessClue");
        CollectedCommonClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectedCommonClue");
        CollectedValuableClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectedValuableClue");
        CollectedRareClue = Resources.Load<MyAudioEventData>("EventData/Audio/Human/InteractWithClue/CollectedRareClue");

        // The door paths all sit under Env/Door. This folder has to stay in step with these
        // strings.
        DoorJammed = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorJammed");
        DoorGotUnjammed = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorGotUnjammed");
        DoorHandleShot = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorHandleShot");
        DoorKickedOpen = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorKickedOpen");
        DoorOpen = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorOpen");
        DoorClosed = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorClosed");
        DoorUnlockedByKey = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Door/DoorUnlockedByKey");

        // Enemy sounds are split into one subfolder per enemy: CursedDoll here and Ghast a few
        // lines below.
        CursedDollTaunt = Resources.Load<MyAudioEventData>("EventData/Audio/Enemy/CursedDoll/CursedDollTaunt");
        CursedDollExplode = Resources.Load<MyAudioEventData>("EventData/Audio/Enemy/CursedDoll/CursedDollExplode");

        RadarCautionAlert = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Radar/RadarCautionAlert");

        GhastTaunt = Resources.Load<MyAudioEventData>("EventData/Audio/Enemy/Ghast/GhastTaunt");
        
        // The car events load from Env/Car, beside the weather and door events.
        CarEngineStartFailed = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Car/CarEngineStartFailed");
        CarEngineStart = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Car/CarEngineStart");
        CarEngineParked = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Car/CarEngineParked");
        CarEngineDriving = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Car/CarEngineDriving");
        CarReversing = Resources.Load<MyAudioEventData>("EventData/Audio/Env/Car/CarReversing");
        
        EmfBackgroundStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EmfBackgroundStatic");
        EmfForegroundStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EmfForegroundStatic");
        EmfBuzzer = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EmfBuzzer");
        EmfNoiseStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EmfNoiseStatic");

        // The parabolic and thermal assets load from the Equipment/Emf folder, as do
        // ParabolicMicRecording and the scanner equip sounds further down. Moving those assets
        // elsewhere means changing all of these paths together.
        ParabolicMicBackgroundStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ParabolicMicBackgroundStatic");
        ParabolicMicCursor = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ParabolicMicCursor");
        ParabolicNoiseStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ParabolicNoiseStatic");
        
        ThermalScannerFlash = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ThermalScannerFlash");
        ThermalScannerRecording = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ThermalScannerRecording");
        ThermalNoiseStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ThermalNoiseStatic");
        ThermalSnowStatic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ThermalSnowStatic");
        
        ParabolicMicRecording = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ParabolicMicRecording");
        ParabolicMicRecordingWrong = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/ParabolicMicRecordingWrong");

        // The asset name Pistol_Fire differs from the field name PistolFire. Only the path string
        // has to match the asset.
        PistolFire = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Guns/Fire/Pistol_Fire");
        
        CameraGlitchLight = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/CameraGlitchLight");

        // The Human folder supplies the level-up, trap and throwable sounds, while the next three
        // equip sounds come from Equipment/Emf.
        PlayerLevelUp = Resources.Load<MyAudioEventData>("EventData/Audio/Human/PlayerLevelUp");
        EquippedTrap = Resources.Load<MyAudioEventData>("EventData/Audio/Human/EquippedTrap");
        EquippedThrowable = Resources.Load<MyAudioEventData>("EventData/Audio/Human/EquippedThrowable");
        EquippedEmf = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EquippedEmf");
        EquippedParabolic = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EquippedParabolic");
        EquippedThermal = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Emf/EquippedThermal");

        // The journal, player inventory and trunk inventory events all load from Misc.
        JournalPageFlip = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/JournalPageFlip");
        JournalSignMinionBonusesHover = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/JournalSignMinionBonusesHover");

        PlayerInventoryShow = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/PlayerInventoryShow");
        PlayerInventoryHide = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/PlayerInventoryHide");

        TrunkInventoryShow = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/TrunkInventoryShow");
        TrunkInventoryHide = Resources.Load<MyAudioEventData>("EventData/Audio/Misc/TrunkInventoryHide");

        // The drop events all load from Equipment/InventoryDrops, as does
        // PickupItemFromInventorySlot further down. Each is a separate lookup, so one missing
        // asset affects only its own field.
        DroppedGunInInventoryPistol = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGunInInventoryPistol");
        DroppedGunInInventoryRevolver = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGunInInventoryRevolver");
        DroppedGunInInventorySmg = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGunInInventorySmg");
        DroppedGunInInventoryShotgun = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGunInInventoryShotgun");
        DroppedGunInInventoryCarbine = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGunInInventoryCarbine");
        DroppedArmorInInventoryLight = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedArmorInInventoryLight");
        DroppedArmorInInventoryHeavy = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedArmorInInventoryHeavy");
        DroppedBulletsInInventoryPistol = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBulletsInInventoryPistol");
        DroppedBulletsInInventoryRevolver = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBulletsInInventoryRevolver");
        DroppedBulletsInInventorySmg = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBulletsInInventorySmg");
        DroppedBulletsInInventoryShotgun = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBulletsInInventoryShotgun");
        DroppedBulletsInInventoryCarbine = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBulletsInInventoryCarbine");
        DroppedHeadgearInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedHeadgearInInventory");
        DroppedBootsInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedBootsInInventory");
        DroppedEmfInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedEmfInInventory");
        DroppedParabolicInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedParabolicInInventory");
        DroppedThermalInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedThermalInInventory");
        DroppedGenericInInventory = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/DroppedGenericInInventory");
        
        // Both roll sounds load from the Human folder, like PlayerDeath and PlayerEvadedAttack.
        RollLightArmor = Resources.Load<MyAudioEventData>("EventData/Audio/Human/RollLightArmor");
        RollHeavyArmor = Resources.Load<MyAudioEventData>("EventData/Audio/Human/RollHeavyArmor");
        PickupItemFromInventorySlot = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/InventoryDrops/PickupItemFromInventorySlot");
        
        // EquippedMedkit and GenericPickupItemInLevel sit directly under Equipment. GunCriticalHit
        // is under Equipment/Guns, beside the Fire folder used for PistolFire.
        EquippedMedkit = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/EquippedMedkit");
        GenericPickupItemInLevel = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/GenericPickupItemInLevel");
        GetHitThrownFly = Resources.Load<MyAudioEventData>("EventData/Audio/Human/GetHitThrownFly");
        GunCriticalHit = Resources.Load<MyAudioEventData>("EventData/Audio/Equipment/Guns/GunCriticalHit");
        PlayerEvadedAttack = Resources.Load<MyAudioEventData>("EventData/Audio/Human/PlayerEvadedAttack");
    }
}
