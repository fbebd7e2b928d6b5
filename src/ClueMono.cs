/*
 * Holds the runtime state of one clue object. Awake gives it an id from a shared static counter
 * and records its layer, then a SetAs or SetImportant call marks it important and picks its
 * ClueStats. Depending on InvestigationClueType, an important clue can show a thermal-layer clone
 * or own two looped, initially silent audio sources whose volumes callers drive through the Adjust
 * methods. CollectClue tears these down, reports the find to the clues panel and clears
 * importance. A rarity rolled from mission config later scales the bonus stats read from game
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class ThermalClueRenderer
{
    public Renderer rend;
    public Material mat;
}
public class ClueMono : MonoBehaviour, IHighlightableObject
{
    public delegate void OnDestroyedEvent(int id);
    /// <summary>
    /// Invoked from OnDestroy with this clue's id; the field starts as an empty lambda, so invoking
    /// it with no subscribers does nothing.
    /// </summary>
    public OnDestroyedEvent onDestroyed = (a) => { };

    /// <summary>
    /// Shared counter: each Awake takes the current value as its id and increments it, so ids
    /// follow creation order from the last reset.
    /// </summary>
    public static int ID;

    public int id { get; private set; }

    public bool important { get; private set; }
    public bool collected { get; private set; }

    [HideInInspector] public bool CantBePathologicClue;
    [HideInInspector] public bool CantBeThermalClue;

    public InvestigationClueType InvestigationClueType;
    public ClueStats ClueStats;
    public List<ClueStats> ClueOptionsInJournal = new List<ClueStats>();

    public bool isEnemyTrait { get; private set; }
    public List<ClueMono> linkedClues { get; private set; }
    public Enum EnemyAttribute { get; private set; }
    public LockedDoorKey LockedDoorKey { get; private set; }

    /// <summary>
    /// Shared across clues so consecutive parabolic mic clues step through the clip lists; -1 means
    /// no clip has been chosen since the last reset.
    /// </summary>
    static int ParabolicMicBackgroundAudioIndex = -1;
    static int ParabolicMicCursorAudioIndex = -1;

    GameObject thermalClone;
    AudioSource parabolicMicBackgroundAudioSource;
    AudioSource parabolicMicCursorAudioSource;
    int parabolicMicBackgroundAudioIndex;
    int parabolicMicCursorAudioIndex;
    public ClueRarity clueRarity { get; private set; }
    public MissionType missionTypeClueIsFrom { get; private set; }
    public float ParabolicMicBackgroundNormalizedVolume { get; private set; }

    GameObject clueCenterGo;
    bool hasBeenImportantClue;
    ProceduralFurniture proceduralFurniture;

    /// <summary>
    /// Root layer captured in Awake; un-highlighting writes this one value back to the root and to
    /// every qualifying child.
    /// </summary>
    int oldLayer;
    HighlightableObjectType highlightableObjectType;
    bool isLevelItem;

    /// <summary>
    /// After this the next clue gets id 0 and the next mic clue picks a random clip again.
    /// </summary>
    public static void ResetStaticVariables()
    {
        ID = 0;

        ParabolicMicBackgroundAudioIndex = -1;
        ParabolicMicCursorAudioIndex = -1;
    }
    public bool HasBeenImportantClue()
    {
        return hasBeenImportantClue;
    }
    /// <summary>
    /// Relies on Unity's overloaded equality, which reports a destroyed component as equal to null.
    /// </summary>
    public bool HasBeenDestroyed()
    {
        return this == null;
    }

    public GameObject myGameObject { get { return gameObject; } }
    /// <summary>
    /// While the thermal scanner is in use, state is ignored and oldLayer is restored. Otherwise
    /// true moves the root and each qualifying child, inactive ones included, to the Highlight
    /// layer, and false moves them to oldLayer. Children on enemy or IgnoreRaycast layers, tagged
    /// IgnoreHighlight, containing an Enemy or having a ParticleSystem keep their own layer.
    /// </summary>
    public IHighlightableObject ShowHighlight(bool state)
    {
        //hard coded checks... so that we don't highlight the enemies
        //but still highlight the highlight shader particle system
        if (Singleton<PlayerController>.instance.IsUsingThermalScanner())
        {
            // Thermal view takes precedence, so any highlight is cleared here rather than applied.
            gameObject.layer = oldLayer;

            Transform[] trans = gameObject.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trans.Length; i++)
            {
                if (trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.Enemies) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemyJoints) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.IgnoreRaycast) &&
                    trans[i].CompareTag(Tags.IgnoreHighlight) == false &&
                    trans[i].GetComponentInChildren<Enemy>() == null &&
                    trans[i].GetComponent<ParticleSystem>() == null)
                {
                    trans[i].gameObject.layer = oldLayer;
                }
            }

            return this;
        }

        if (state)
        {
            gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);

            Transform[] trans = gameObject.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trans.Length; i++)
            {
                if (trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.Enemies) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemyJoints) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.IgnoreRaycast) &&
                    trans[i].CompareTag(Tags.IgnoreHighlight) == false &&
                    trans[i].GetComponentInChildren<Enemy>() == null &&
                    trans[i].GetComponent<ParticleSystem>() == null)
                {
                    trans[i].gameObject.layer = LayerMask.NameToLayer(Layers.Highlight);
                }
            }
        }
        else
        {
            gameObject.layer = oldLayer;

            Transform[] trans = gameObject.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trans.Length; i++)
            {
                if (trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.Enemies) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemiesIgnoreDoors) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.EnemyJoints) &&
                    trans[i].gameObject.layer != LayerMask.NameToLayer(Layers.IgnoreRaycast) &&
                    trans[i].CompareTag(Tags.IgnoreHighlight) == false &&
                    trans[i].GetComponentInChildren<Enemy>() == null &&
                    trans[i].GetComponent<ParticleSystem>() == null)
                {
                    trans[i].gameObject.layer = oldLayer;
                }
            }
        }

        return this;
    }
    public HighlightableObjectType GetHighlightableObjectType()
    {
        // Level items report Environment instead of Clue.
        return isLevelItem == false ? HighlightableObjectType.Clue : HighlightableObjectType.Environment;
    }
    public CursorType GetMouseIcon()
    {
        if (Singleton<PlayerController>.instance.GetInventory().IsUsingFlashlight())
            return CursorType.Search;
        else
            return CursorType.Generic;
    }

    public Vector3 GetCenterPosition()
    {
        // clueCenterGo is a child tagged ClueCenter found in Awake; without one the object's own
        // position is used.
        if (clueCenterGo != null)
            return clueCenterGo.transform.position;

        return transform.position;
    }
    public bool CanHighlight()
    {
        // A disabled component or hidden procedural furniture blocks highlighting.
        return enabled && IsShowing();
    }
    public bool IsShowing()
    {
        return proceduralFurniture == null || (proceduralFurniture != null && proceduralFurniture.IsShowing());
    }

    /// <summary>
    /// Copies the configured rarity chances, boosts Valuable and Rare by the loot find percentage,
    /// sets Common to the remaining probability, then walks the chances from largest to smallest
    /// with a running sum. Example: Useless 0.3, Common 0.5, Valuable 0.15, Rare 0.05 with loot
    /// find 20 gives factor 1.2, so Valuable 0.18, Rare 0.06 and Common 1 - 0.54 = 0.46. A roll of
    /// 0.8 passes Common (0.46) and Useless (0.76) and lands on Valuable (0.94).
    /// </summary>
    public void SetClueRarityAndMissionTypeFromMissionConfig()
    {
        missionTypeClueIsFrom = GameController.Config.missionType;
        // Copies are filled so that multiplying chances leaves the config entries unchanged.
        List<ClueRarityChance> rarityChancesOrdered = new List<ClueRarityChance>();
        GameController.Config.clueRarities.ForEach(x => {
            ClueRarityChance newChance = new ClueRarityChance();
            newChance.chance = x.chance;
            newChance.clueRarity = x.clueRarity;
            rarityChancesOrdered.Add(newChance);
        });

        float extraLootFind = 1 + (Singleton<PlayerStats>.instance.GetLootFind() / 100f);
        foreach (ClueRarityChance chance in rarityChancesOrdered)
        {
            if (chance.clueRarity == ClueRarity.Valuable || chance.clueRarity == ClueRarity.Rare)
            {
                chance.chance *= extraLootFind;
            }
        }

        //order by most likely to not most likely. recalculate common. and then we have our chance.
        float totalChance = 0;
        foreach (ClueRarityChance chance in rarityChancesOrdered)
        {
            if (chance.clueRarity != ClueRarity.Common)
                totalChance += chance.chance;
        }

        //make sure we always have common
        if (rarityChancesOrdered.Exists(x => x.clueRarity == ClueRarity.Common))
            rarityChancesOrdered.First(x => x.clueRarity == ClueRarity.Common).chance = Mathf.Max(0, 1 - totalChance);

        //actually order them based on chance
        rarityChancesOrdered = rarityChancesOrdered.OrderByDescending(x => x.chance).ToList();

        //do our random
        float curr = 0;
        // Random.value lies in 0..1. If the roll exceeds the summed chances, for instance with no
        // Common entry, no entry matches and clueRarity keeps its previous value, which is Common
        // from Awake unless set earlier.
        float roll = UnityEngine.Random.value;
        foreach (ClueRarityChance chance in rarityChancesOrdered)
        {
            if (roll <= (chance.chance + curr))
            {
                clueRarity = chance.clueRarity;
                break;
            }

            curr += chance.chance;
        }

        //we could have unlucky cases here with higher rarities. but this should make up for it, and as chance should == common at this point, it will be common
        if (ClueStats.ClueType == ClueType.Item)
            clueRarity = ClueRarity.Common;
    }
    /// <summary>
    /// Rarities other than these four play nothing.
    /// </summary>
    public void PlayRarityCollectAudio()
    {
        if (clueRarity == ClueRarity.Useless)
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectedUselessClue, transform.position);
        else if (clueRarity == ClueRarity.Common)
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectedCommonClue, transform.position);
        else if (clueRarity == ClueRarity.Valuable)
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectedValuableClue, transform.position);
        else if (clueRarity == ClueRarity.Rare)
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectedRareClue, transform.position);
    }

    /// <summary>
    /// Objects with ProceduralAdvancedClueControls in their children hand the thermal display to
    /// that component. Others get a copy of the whole object on the Thermal layer, with every
    /// material slot swapped for the thermal clue material. Showing again or hiding destroys the
    /// previous copy first, so at most one clone is held.
    /// </summary>
    public void ShowThermalModel(bool state)
    {
        ProceduralAdvancedClueControls control = GetComponentInChildren<ProceduralAdvancedClueControls>();
        if (control == null)
        {
            if (state)
            {
                if (thermalClone != null)
                    Destroy(thermalClone);

                // The clone has no parent, so its local scale is set from the original's world
                // scale to keep its size.
                thermalClone = Instantiate(gameObject, transform.position, transform.rotation);

                thermalClone.transform.localScale = gameObject.transform.lossyScale;

                // Removing the copied ClueMono and all colliders leaves the clone as a visual
                // only.
                Destroy(thermalClone.GetComponent<ClueMono>());
                Collider[] collis = MyExtensions.GetAllComponents<Collider>(thermalClone, false);
                foreach (Collider collider in collis)
                    Destroy(collider);

                thermalClone.SetLayerRecursively(LayerMask.NameToLayer(Layers.Thermal));
                Renderer[] rends = MyExtensions.GetAllComponents<Renderer>(thermalClone, false);
                foreach (Renderer renderer in rends)
                {
                    if (renderer != null)
                    {
                        // Renderer.materials returns an array of instances; replacing every slot
                        // and assigning the array back puts the thermal material on each sub-mesh.
                        Material[] newMats = renderer.materials;
                        for (int j = 0; j < newMats.Length; j++)
                        {
                            newMats[j] = Singleton<Materials>.instance.ThermalClue;
                        }
                        renderer.materials = newMats;
                    }
                }
            }
            else
            {
                if (thermalClone != null)
                    Destroy(thermalClone);
            }
        }
        else if (control != null)
        {
            control.HandleThermalSubObjects(state);
        }
    }
    /// <summary>
    /// The mic sources exist only after SetImportant or SetAsLockedDoorKey ran with ParabolicMic.
    /// The normalized value is kept and mapped onto 0..static volume, where static volume is the
    /// event volume multiplied by ParabolicMicSoundMultiplier while the mic is in use; Mathf.Lerp
    /// clamps the input to 0..1. Example: volume 0.8, multiplier 1.5 and normalized 0.5 give 0.6.
    /// </summary>
    public void AdjustParabolicMicBackgroundVolume(float normalizedVolume)
    {
        ParabolicMicBackgroundNormalizedVolume = normalizedVolume;

        float staticVolume = Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic.volume * (Singleton<PlayerController>.instance.IsUsingParabolicMic() == false ? 1 : Singleton<GameSettings>.instance.ParabolicMicSoundMultiplier);
        parabolicMicBackgroundAudioSource.volume =
            Mathf.Lerp(0, staticVolume, normalizedVolume);
    }
    public void AdjustParabolicMicCursorVolume(float normalizedVolume)
    {
        // Same mapping for the cursor loop, but without the mic multiplier.
        parabolicMicCursorAudioSource.volume = Mathf.Lerp(0, Singleton<AudioEventData>.instance.ParabolicMicCursor.volume, normalizedVolume);
    }

    #region unity stuff
    void Awake()
    {
        // Post-increment: this clue gets the current counter value and the next clue gets one
        // more.
        id = ID++;

        oldLayer = gameObject.layer;

        clueRarity = ClueRarity.Common;
        missionTypeClueIsFrom = MissionType.Scouting;

        // Looked up once here; GetCenterPosition and IsShowing read these cached references.
        clueCenterGo = transform.FindWithTag(Tags.ClueCenter);
        proceduralFurniture = GetComponentInParent<ProceduralFurniture>();


    }
    void Start()
    {

    }
    void OnDestroy()
    {
        onDestroyed(id);
    }
    #endregion

    #region specific extra functions
    /// <summary>
    /// Reading .material gives each renderer its own material instance before tinting. Turning it
    /// on reactivates every renderer object and the root, and tints and highlights only important
    /// clues. Turning it off sets white and removes the highlight, but leaves the objects active
    /// and their shadows on.
    /// </summary>
    public void ToggleCheatMode(bool state)
    {
        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].material.color = state && important ? new Color(1, 0.45f, 0) : Color.white;
            rends[i].gameObject.SetActive(true);
            rends[i].shadowCastingMode = ShadowCastingMode.On;
        }

        if (state)
            gameObject.SetActive(true);

        ShowHighlight(state && important);
    }
    public void LinkedClue(ClueMono clue)
    {
        // linkedClues is created only by SetAsFragment or SetAsLockedDoorKey, so one of them must
        // run first.
        linkedClues.Add(clue);
    }
    public bool IsImportant()
    {
        return important;
    }
    public bool IsLevelItem()
    {
        return isLevelItem;
    }

    /// <summary>
    /// Only important clues tear down their thermal clone or mic loops and report the find.
    /// Afterwards collected is set and important cleared in every case, so a repeat call without
    /// re-marking does nothing visible. The wrong-clue sound plays only when a collected clue was
    /// made important again by a call other than SetAsForcedClue, which clears collected.
    /// </summary>
    public void CollectClue()
    {
        if (important == true)
        {
            if (InvestigationClueType == InvestigationClueType.ThermalScanner)
            {
                if (thermalClone != null)
                    Destroy(thermalClone);

                ProceduralAdvancedClueControls control = GetComponentInChildren<ProceduralAdvancedClueControls>();
                if (control != null)
                    control.HandleThermalSubObjects(false);

                SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.FOUND_THERMAL_CLUE);
            }
            else if (InvestigationClueType == InvestigationClueType.ParabolicMic)
            {
                // These sources exist only when setup used ParabolicMic.
                parabolicMicBackgroundAudioSource.Stop();
                parabolicMicCursorAudioSource.Stop();
            }

            if (collected == true)
            {
                MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.CollectWrongClue, transform.position);
            }
            else
            {
                Singleton<UIController>.instance.ShowPanel<CluesUIPanel>();
                Singleton<UIController>.instance.GetPanel<CluesUIPanel>().ShowClueFound(this);
            }
        }

        collected = true;
        important = false;
    }
    /// <summary>
    /// Skips the importance checks: the panel is shown and the object is deactivated, not
    /// destroyed.
    /// </summary>
    public void CollectLevelItemClue()
    {
        Singleton<UIController>.instance.ShowPanel<CluesUIPanel>();
        Singleton<UIController>.instance.GetPanel<CluesUIPanel>().ShowClueFound(this);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// For ParabolicMic both looped sources start at volume 0 and stay silent until the Adjust
    /// methods raise them.
    /// </summary>
    public void SetImportant(InvestigationClueType clueType)
    {
        MakeClueImportant();
        InvestigationClueType = clueType;

        if (this.InvestigationClueType == InvestigationClueType.ThermalScanner)
        {
        }
        else if (this.InvestigationClueType == InvestigationClueType.ParabolicMic)
        {
            // The first mic clue picks a random clip, since Random.Range excludes its upper bound;
            // later ones step to the next clip and wrap. Example with 3 clips: random 2, then 0,
            // then 1.
            if (ParabolicMicBackgroundAudioIndex == -1)
            {
                ParabolicMicBackgroundAudioIndex = UnityEngine.Random.Range(0, Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic.GetAudioClips().Length);
            }
            else
            {
                ParabolicMicBackgroundAudioIndex++;
                if (ParabolicMicBackgroundAudioIndex > Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic.GetAudioClips().Length - 1)
                    ParabolicMicBackgroundAudioIndex = 0;
            }

            parabolicMicBackgroundAudioIndex = ParabolicMicBackgroundAudioIndex;
            parabolicMicBackgroundAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic, parabolicMicBackgroundAudioIndex, Vector3.zero);
            parabolicMicBackgroundAudioSource.volume = 0;

            if (ParabolicMicCursorAudioIndex == -1)
            {
                ParabolicMicCursorAudioIndex = UnityEngine.Random.Range(0, Singleton<AudioEventData>.instance.ParabolicMicCursor.GetAudioClips().Length);
            }
            else
            {
                ParabolicMicCursorAudioIndex++;
                if (ParabolicMicCursorAudioIndex > Singleton<AudioEventData>.instance.ParabolicMicCursor.GetAudioClips().Length - 1)
                    ParabolicMicCursorAudioIndex = 0;
            }

            parabolicMicCursorAudioIndex = ParabolicMicCursorAudioIndex;
            parabolicMicCursorAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicMicCursor, parabolicMicCursorAudioIndex, Vector3.zero);
            parabolicMicCursorAudioSource.volume = 0;
        }
    }
    /// <summary>
    /// Disables ThrowableObject components in children, which SetNotImportant re-enables; nothing
    /// in this class clears hasBeenImportantClue.
    /// </summary>
    void MakeClueImportant()
    {
        important = true;
        hasBeenImportantClue = true;

        ThrowableObject[] throwables = GetComponentsInChildren<ThrowableObject>();
        foreach (ThrowableObject thrw in throwables)
            thrw.enabled = false;
    }

    /// <summary>
    /// Level items are not important, and GetHighlightableObjectType then reports Environment.
    /// </summary>
    public void SetAsLevelItem(ClueStats clueStats)
    {
        important = false;
        isLevelItem = true;
        ClueStats = clueStats;
    }
    /// <summary>
    /// Journal options are appended and shuffled, not replaced, so options from any earlier setup
    /// on this clue stay in the list.
    /// </summary>
    public void SetAsClue(ClueFamilyType familyType)
    {
        MakeClueImportant();

        ClueStats = ConfigData.clueConfig.GetUniqueClueStat(familyType);
        ClueOptionsInJournal.AddRange(ConfigData.clueConfig.GetClueStatsOptions(ClueStats.FamilyType));
        ClueOptionsInJournal.Shuffle();
    }
    /// <summary>
    /// Clears collected so an already collected object can be found again; a null clueStats falls
    /// back to a unique stat for the family.
    /// </summary>
    public void SetAsForcedClue(ClueFamilyType familyType, ClueStats clueStats)
    {
        collected = false;
        MakeClueImportant();

        if (clueStats != null)
        {
            ClueStats = clueStats;
        }
        else
        {
            ClueStats = ConfigData.clueConfig.GetUniqueClueStat(familyType);
        }

        ClueOptionsInJournal.AddRange(ConfigData.clueConfig.GetClueStatsOptions(ClueStats.FamilyType));
        ClueOptionsInJournal.Shuffle();
    }
    public void SetAsFragment()
    {
        MakeClueImportant();
        // The ingredient depends on the current InvestigationClueType, so that field must already
        // hold the intended type.
        ClueStats = ConfigData.clueConfig.GetRandomUniqueIngredient(InvestigationClueType);
        linkedClues = new List<ClueMono>();
    }
    public void SetAsLockedDoorKey(LockedDoorKey key, InvestigationClueType clueType)
    {
        MakeClueImportant();
        // Stored before the mic branch reads it below.
        InvestigationClueType = clueType;
        ClueStats = ConfigData.clueConfig.GetItem(ClueItemType.Key);
        LockedDoorKey = key;

        linkedClues = new List<ClueMono>();

        if (this.InvestigationClueType == InvestigationClueType.ThermalScanner)
        {
        }
        else if (this.InvestigationClueType == InvestigationClueType.ParabolicMic)
        {
            // Same shared rotation as SetImportant, so key and clue mic loops draw from one
            // sequence.
            if (ParabolicMicBackgroundAudioIndex == -1)
            {
                ParabolicMicBackgroundAudioIndex = UnityEngine.Random.Range(0, Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic.GetAudioClips().Length);
            }
            else
            {
                ParabolicMicBackgroundAudioIndex++;
                if (ParabolicMicBackgroundAudioIndex > Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic.GetAudioClips().Length - 1)
                    ParabolicMicBackgroundAudioIndex = 0;
            }

            parabolicMicBackgroundAudioIndex = ParabolicMicBackgroundAudioIndex;
            parabolicMicBackgroundAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicMicBackgroundStatic, parabolicMicBackgroundAudioIndex, Vector3.zero);
            parabolicMicBackgroundAudioSource.volume = 0;

            if (ParabolicMicCursorAudioIndex == -1)
            {
                ParabolicMicCursorAudioIndex = UnityEngine.Random.Range(0, Singleton<AudioEventData>.instance.ParabolicMicCursor.GetAudioClips().Length);
            }
            else
            {
                ParabolicMicCursorAudioIndex++;
                if (ParabolicMicCursorAudioIndex > Singleton<AudioEventData>.instance.ParabolicMicCursor.GetAudioClips().Length - 1)
                    ParabolicMicCursorAudioIndex = 0;
            }

            parabolicMicCursorAudioIndex = ParabolicMicCursorAudioIndex;
            parabolicMicCursorAudioSource = MyEventController.PlayAudioEventLooped(Singleton<AudioEventData>.instance.ParabolicMicCursor, parabolicMicCursorAudioIndex, Vector3.zero);
            parabolicMicCursorAudioSource.volume = 0;
        }
    }

    public void SetNotImportant()
    {
        important = false;

        ThrowableObject[] throwables = GetComponentsInChildren<ThrowableObject>();
        foreach (ThrowableObject thrw in throwables)
            thrw.enabled = true;
    }
    #endregion

    #region bonus stats

    /// <summary>
    /// Returns null when game settings have no entry for this clue's bonus stat type. The general
    /// stat is copied into a new BonusStat, so the rarity multiplier never changes the settings
    /// object. Example: a value of 10 with a Rare multiplier of 2 returns 20, and a rarity without
    /// an entry returns 10.
    /// </summary>
    public BonusStat GetGeneralBonusStatWithRarity()
    {
        BonusStat final = new BonusStat();

        JournalClueBonusStatContainer bonusStat = Singleton<GameSettings>.instance.JournalClueMinionBonusStats.FirstOrNull(x => x.clueBonusStatType == ClueStats.ClueBonusStatType);
        if (bonusStat != null)
        {
            JournalClueBonusStatRarityEffectContainer cont = bonusStat.clueRarityExtraBonuses.FirstOrNull(x => x.clueRarity == clueRarity);

            BonusStat bs = bonusStat.generalBonusStat;
            final.bonusStatType = bs.bonusStatType;
            final.affectAllGunTypes = bs.affectAllGunTypes;
            final.gunType = bs.gunType;
            final.minionType = bs.minionType;
            final.value = bs.value;
            if (cont != null)
                final.value *= cont.multiplier;

            return final;
        }

        return null;
    }
    /// <summary>
    /// Same lookup and rarity scaling as the general version, but it uses the specific stat and
    /// replaces its minion type with deductedMinionType, which defaults to None.
    /// </summary>
    public BonusStat GetSpecificBonusStatWithRarity(EnemyMinionType deductedMinionType = EnemyMinionType.None)
    {
        BonusStat final = new BonusStat();

        JournalClueBonusStatContainer bonusStat = Singleton<GameSettings>.instance.JournalClueMinionBonusStats.FirstOrNull(x => x.clueBonusStatType == ClueStats.ClueBonusStatType);
        if (bonusStat != null)
        {
            JournalClueBonusStatRarityEffectContainer cont = bonusStat.clueRarityExtraBonuses.FirstOrNull(x => x.clueRarity == clueRarity);

            BonusStat bs = bonusStat.specificBonusStat;
            final.bonusStatType = bs.bonusStatType;
            final.affectAllGunTypes = bs.affectAllGunTypes;
            final.gunType = bs.gunType;
            final.minionType = deductedMinionType;
            final.value = bs.value;
            if (cont != null)
                final.value *= cont.multiplier;

            return final;
        }

        return null;
    }

    #endregion
}
