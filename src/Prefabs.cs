/*
 * Loads a fixed set of prefab assets from Resources once, when this singleton component wakes, and
 * keeps the references in public fields that other code reaches through Prefabs.instance. Nothing
 * is instantiated here; each field holds the loaded asset itself. The fields stay null until Awake
 * has run, so code that reads them before then sees null. A path with no asset behind it also
 * leaves its field null, without raising an error.
 */
using UnityEngine;

public class Prefabs : Singleton<Prefabs>
{

	/// <summary>
	/// Hidden from the inspector because Awake assigns every one of these fields from Resources, so
	/// any value set in a scene would be overwritten.
	/// </summary>
	[HideInInspector] public GameObject Debug3DText;
	[HideInInspector] public GameObject Player;
	[HideInInspector] public GameObject Camera;
	[HideInInspector] public GameObject Level1;
	[HideInInspector] public GameObject GhastSpawner;
	[HideInInspector] public GameObject GhastSpawner_Scouting;
	[HideInInspector] public GameObject Banshee;
	[HideInInspector] public GameObject Kelpie;
	[HideInInspector] public GameObject Nightmare;
	[HideInInspector] public GameObject Shadow;
	[HideInInspector] public GameObject Ghoul;
	[HideInInspector] public GameObject Spider;
	[HideInInspector] public GameObject FurnitureThrower;
	[HideInInspector] public GameObject FurnitureThrower_1x;
	[HideInInspector] public GameObject FurnitureThrower_2x;
	[HideInInspector] public GameObject CursedWallPainting;
	[HideInInspector] public GameObject CursedWallClock;
	[HideInInspector] public GameObject CreakingDoorSpawner;
	[HideInInspector] public GameObject Tutorial3CreakingDoorSpawner;
	[HideInInspector] public GameObject GroundHandSpawner;
	[HideInInspector] public GameObject CursedTvSpawner;
	[HideInInspector] public GameObject CursedLightsShadowBeastSpawner;
	[HideInInspector] public GameObject InfestedCorpse;
	[HideInInspector] public GameObject ParasiticCorpse;
	[HideInInspector] public GameObject ParasiticCorpseSingle;
	[HideInInspector] public GameObject DoorMimicSpawner;
	[HideInInspector] public GameObject TentacleSpawner;
	[HideInInspector] public GameObject TentacleSpawner_2x;
	[HideInInspector] public GameObject Spiderling;
	[HideInInspector] public GameObject SpiderlingPackSpawner;
	[HideInInspector] public GameObject BloodCrawler;
	[HideInInspector] public GameObject InventorySlotItem;
	[HideInInspector] public GameObject InventorySlotGlow;
	[HideInInspector] public GameObject InventorySlotLockedBySkill;
	[HideInInspector] public GameObject InventoryGunHolderSlotItem;
	[HideInInspector] public GameObject InventorySlotItemInfo;
	[HideInInspector] public GameObject CluesTextSpawner;
	[HideInInspector] public GameObject AoeEffect;
	[HideInInspector] public GameObject PlayerLevelUp;
	/// <summary>
	/// An array rather than a single prefab, filled with every GameObject found under one Resources
	/// folder.
	/// </summary>
	[HideInInspector] public GameObject[] FallingRocks;
	[HideInInspector] public GameObject ThermalBreathVapor;
	[HideInInspector] public GameObject PlayerHitBlood;
	[HideInInspector] public GameObject AcidRain;
	[HideInInspector] public GameObject LightRain;
	[HideInInspector] public GameObject HeavyRain;
	[HideInInspector] public GameObject LightningFlash;
	[HideInInspector] public GameObject BurntStatusIcon;
	[HideInInspector] public GameObject SummonCircleSilhoutte;
	[HideInInspector] public GameObject SummonCircleLevel;
	[HideInInspector] public GameObject GenericItemDrop;
	[HideInInspector] public GameObject GhoulPartsItemDrop;
	[HideInInspector] public GameObject EctoplasmItemDrop;
	[HideInInspector] public GameObject PoltergeistPartsItemDrop;
	[HideInInspector] public GameObject BlacklightClueGenerator;
	[HideInInspector] public GameObject SuccessfulDodgeCounterAttackEffect;
	[HideInInspector] public GameObject SuccessfulDodgeHealEffect;
	[HideInInspector] public GameObject VampireBloodSyringeEffect;
	[HideInInspector] public GameObject DoorShatter;
	[HideInInspector] public GameObject ItemSkillRequirementImage;
	[HideInInspector] public GameObject EpicMotherBird;
	[HideInInspector] public GameObject GenericHoverPopup;
	[HideInInspector] public GameObject UnlearnSkillButton;

    /// <summary>
    /// Resources.Load is synchronous, so every asset below is loaded before Awake returns.
    /// </summary>
    protected override void Awake()
	{
		// Runs the singleton registration first. If base.Awake destroys this component as a
		// duplicate, the loads below still run on it, because the return there only leaves the
		// base method and Unity carries out Destroy later.
		base.Awake();
		
		// Each path is relative to a Resources folder and has no file extension. Resources.Load
		// returns null for a path with no asset, and the as cast gives null for an asset that is
		// not a GameObject, so a wrong path only shows up later as a null field.
		this.Debug3DText = Resources.Load("Prefabs/Debug/Debug3DText") as GameObject;
		this.Player = Resources.Load("Prefabs/Player/Player") as GameObject;
		// The Camera field receives the CameraGoal asset, not a Camera component.
		this.Camera = Resources.Load("Prefabs/Camera/CameraGoal") as GameObject;
		this.Level1 = Resources.Load("Prefabs/Levels/Level1") as GameObject;
		this.GhastSpawner = Resources.Load("Prefabs/Enemies/GhastSpawner") as GameObject;
		this.GhastSpawner_Scouting = Resources.Load("Prefabs/Enemies/GhastSpawner_Scouting") as GameObject;
		// Kelpie is loaded before Banshee, the reverse of their field order; these loads are
		// independent, so their order has no effect.
		this.Kelpie = Resources.Load("Prefabs/Enemies/Kelpie") as GameObject;
		this.Banshee = Resources.Load("Prefabs/Enemies/Banshee") as GameObject;
		this.Nightmare = Resources.Load ("Prefabs/Enemies/Nightmare") as GameObject;
		this.Shadow = Resources.Load ("Prefabs/Enemies/Shadow") as GameObject;
		this.Ghoul = Resources.Load ("Prefabs/Enemies/Ghoul") as GameObject;
		this.Spider = Resources.Load ("Prefabs/Enemies/Spider") as GameObject;
		this.FurnitureThrower = Resources.Load ("Prefabs/Enemies/FurnitureThrower") as GameObject;
		this.FurnitureThrower_1x = Resources.Load ("Prefabs/Enemies/FurnitureThrower_1x") as GameObject;
		this.FurnitureThrower_2x = Resources.Load ("Prefabs/Enemies/FurnitureThrower_2x") as GameObject;
		// The two cursed wall fields receive spawner assets whose names differ from the field
		// names.
		this.CursedWallPainting = Resources.Load ("Prefabs/Enemies/CursedPaintingSpawner") as GameObject;
		this.CursedWallClock = Resources.Load ("Prefabs/Enemies/CursedClockSpawner") as GameObject;
		this.CreakingDoorSpawner = Resources.Load ("Prefabs/Enemies/CreakingDoorSpawner") as GameObject;
		this.Tutorial3CreakingDoorSpawner = Resources.Load ("Prefabs/Enemies/Tutorial3CreakingDoorSpawner") as GameObject;
		this.GroundHandSpawner = Resources.Load ("Prefabs/Enemies/GroundHandSpawner") as GameObject;
		this.CursedTvSpawner = Resources.Load ("Prefabs/Enemies/CursedTvSpawner") as GameObject;
		this.CursedLightsShadowBeastSpawner = Resources.Load ("Prefabs/Enemies/CursedLightsShadowBeastSpawner") as GameObject;
		this.InfestedCorpse = Resources.Load ("Prefabs/Enemies/InfestedCorpse") as GameObject;
		// Both corpse fields receive assets named CorpseParasiteSpawner and
		// CorpseParasiteSpawnerSingle.
		this.ParasiticCorpse = Resources.Load ("Prefabs/Enemies/CorpseParasiteSpawner") as GameObject;
		this.ParasiticCorpseSingle = Resources.Load ("Prefabs/Enemies/CorpseParasiteSpawnerSingle") as GameObject;
		this.DoorMimicSpawner = Resources.Load ("Prefabs/Enemies/DoorMimicSpawner") as GameObject;
		this.TentacleSpawner = Resources.Load ("Prefabs/Enemies/TentacleSpawner") as GameObject;
		this.TentacleSpawner_2x = Resources.Load ("Prefabs/Enemies/TentacleSpawner_2x") as GameObject;
		this.Spiderling = Resources.Load ("Prefabs/Enemies/Spiderling") as GameObject;
		this.SpiderlingPackSpawner = Resources.Load ("Prefabs/Enemies/SpiderlingPackSpawner") as GameObject;
		// BloodCrawler is loaded from the asset named Crawler.
		this.BloodCrawler = Resources.Load ("Prefabs/Enemies/Crawler") as GameObject;
		this.InventorySlotItem = Resources.Load ("Prefabs/UI/InventorySlotItem") as GameObject;
		this.InventorySlotGlow = Resources.Load ("Prefabs/UI/InventorySlotGlow") as GameObject;
		this.InventorySlotLockedBySkill = Resources.Load ("Prefabs/UI/InventorySlotLockedBySkill") as GameObject;
		this.InventoryGunHolderSlotItem = Resources.Load ("Prefabs/UI/InventoryGunHolderSlotItem") as GameObject;
		this.InventorySlotItemInfo = Resources.Load ("Prefabs/UI/InventorySlotItemInfo") as GameObject;
		this.CluesTextSpawner = Resources.Load ("Prefabs/UI/CluesTextSpawner") as GameObject;
		this.AoeEffect = Resources.Load ("Prefabs/FX/AoeEffect") as GameObject;
		this.PlayerLevelUp = Resources.Load ("Prefabs/FX/PlayerLevelUp") as GameObject;
		// LoadAll returns every GameObject in the FallingRocks folder and gives an empty array,
		// not null, when the folder has none.
		this.FallingRocks = Resources.LoadAll<GameObject> ("Prefabs/FX/FallingRocks");
		this.ThermalBreathVapor = Resources.Load ("Prefabs/FX/ThermalBreathVapor") as GameObject;
		this.PlayerHitBlood = Resources.Load ("Prefabs/FX/PlayerHitBlood") as GameObject;
		this.AcidRain = Resources.Load ("Prefabs/FX/AcidRain") as GameObject;
		this.LightRain = Resources.Load ("Prefabs/FX/LightRain") as GameObject;
		this.HeavyRain = Resources.Load ("Prefabs/FX/HeavyRain") as GameObject;
		this.LightningFlash = Resources.Load ("Prefabs/FX/LightningFlash") as GameObject;
		this.BurntStatusIcon = Resources.Load ("Prefabs/FX/BurntStatusIcon") as GameObject;
		// The asset names are spelled Silhoutte, and the load finds them only if the path repeats
		// that spelling exactly.
		this.SummonCircleSilhoutte = Resources.Load ("Prefabs/Player/SummonCircle/SummonCircle_Silhoutte") as GameObject;
		this.SummonCircleLevel = Resources.Load ("Prefabs/Player/SummonCircle/SummonCircle_Level") as GameObject;
		this.GenericItemDrop = Resources.Load ("Prefabs/Inventory/GenericItemDrop") as GameObject;
		this.GhoulPartsItemDrop = Resources.Load ("Prefabs/Inventory/GhoulPartsItemDrop") as GameObject;
		this.EctoplasmItemDrop = Resources.Load ("Prefabs/Inventory/EctoplasmItemDrop") as GameObject;
		this.PoltergeistPartsItemDrop = Resources.Load ("Prefabs/Inventory/PoltergeistPartsItemDrop") as GameObject;
		this.BlacklightClueGenerator = Resources.Load ("Prefabs/Env/BlacklightClueGenerator") as GameObject;
		this.SuccessfulDodgeCounterAttackEffect = Resources.Load ("Prefabs/FX/SuccessfulDodgeCounterAttackEffect") as GameObject;
		this.SuccessfulDodgeHealEffect = Resources.Load ("Prefabs/FX/SuccessfulDodgeHealEffect") as GameObject;
		this.VampireBloodSyringeEffect = Resources.Load ("Prefabs/FX/VampireBloodSyringeEffect") as GameObject;
		// The asset name contains a space and parentheses, and the path must reproduce them
		// exactly.
		this.DoorShatter = Resources.Load ("Prefabs/Env/Door (shatter)") as GameObject;
		this.ItemSkillRequirementImage = Resources.Load ("Prefabs/UI/ItemSkillRequirementImage") as GameObject;
		this.EpicMotherBird = Resources.Load ("Prefabs/Game/EpicMotherBird") as GameObject;
		this.GenericHoverPopup = Resources.Load ("Prefabs/UI/GenericHoverPopup") as GameObject;
		this.UnlearnSkillButton = Resources.Load ("Prefabs/UI/UnlearnSkillButton") as GameObject;
	}

}
