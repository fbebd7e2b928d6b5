/*
 * Runs a journal deduction board where collected clue entries are dragged onto empty slots of the
 * same ClueType, arranged in four tiers: Summon, Identity, Weakness1 and Weakness2. Initialize
 * must run before any other member, since it gathers the canvas, the slots, the UI children and
 * the minion deduction panel and subscribes to slot events. A drag starts in OnBeginDrag, which
 * makes a clone that Update moves under the mouse each frame, and DroppedItem places the clue on
 * release. Each drop re-checks every tier, and a fully filled tier opens its option picker once.
 * The chosen option starts a timed analysis coroutine that records whether the pick matched and
 * reports levels 1 to 3 to PlayerStats and GameController. The controller also applies the death
 * penalty to the entries that are left and rebuilds the list of selected clue bonus stats.
 */
#pragma warning disable 108

#pragma warning disable 114

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class JournalTreeController:MonoBehaviour
{

    /// <summary>
    /// Every slot found under this object by Initialize. All tier checks, glow passes and
    /// nearest-slot searches iterate this list, so it stays empty until Initialize runs.
    /// </summary>
    private List<JournalItemSlot> journalItemSlots = new List<JournalItemSlot>();

    /// <summary>
    /// Entries still in the scroll view and free to drag. AddJournalItem appends to this list, and
    /// DroppedItem moves the placed entry over to usedJournalItems.
    /// </summary>
    private List<JournalItem> journalItems = new List<JournalItem>();

    /// <summary>
    /// Entries already placed in a slot. GetJournalItems returns these after the unplaced entries.
    /// </summary>
    private List<JournalItem> usedJournalItems = new List<JournalItem>();

    /// <summary>
    /// Bonus stat controllers of filled slots, added by ShowMinionEnemyCo.
    /// OnBonusStatSelectedForClue filters them by slotType, and UpdateCurrentClueBonuses reads
    /// their selector buttons.
    /// </summary>
    private List<JournalItemSlotBonusStatsController> allClueBonusStatsControllers = new List<JournalItemSlotBonusStatsController>();

    /// <summary>
    /// Rebuilt in place by UpdateCurrentClueBonuses. GetAllClueBonusStats hands out this same
    /// instance, so callers that keep it see later rebuilds.
    /// </summary>
    private List<BonusStat> allClueBonusStats = new List<BonusStat>();

    /// <summary>
    /// Template that AddJournalItem clones. The template's parent is the container that new entries
    /// are placed under.
    /// </summary>
    public JournalItem journalItemPrefab;

    /// <summary>
    /// Played when a drop lands in a slot, and skipped when left unassigned.
    /// </summary>
    public MyAudioEventData droppedItemInSlotAudio;

    public MyAudioEventData analysingAudio;

    public MyAudioEventData analysingCompleteAudio;

    public MyAudioEventData selectedClueBonusAudio;

    public Color slotHoveringItemColor;

    public Color slotDraggingItemColor;

    public Color slotPlacingItemColor;

    /// <summary>
    /// Scroll-view entry the current drag started from. It is faded to half opacity during the
    /// drag, then destroyed if placed or returned to full opacity if not.
    /// </summary>
    private JournalItem currentScrollviewJournalItem;

    /// <summary>
    /// Clone that follows the mouse. A non-null value means a drag is in progress, which gates
    /// Update and blocks a second OnBeginDrag.
    /// </summary>
    private Transform currentDraggedTransform;

    /// <summary>
    /// Taken from the same draggable as currentScrollviewJournalItem. Its clue's ClueType decides
    /// which slots count as matching.
    /// </summary>
    private JournalItem currentDraggedJournalItem;

    /// <summary>
    /// Last entry passed to HighlightPotentialSlots, kept so that HideAllJournalItemHighlights can
    /// switch its highlight off.
    /// </summary>
    private JournalItem currentTargetHighlightedJournalItem;

    private Canvas canvas;

    /// <summary>
    /// Label under IdentitySlots/EnemyClue that AnalyseIdentityCo fills with the displayed boss
    /// name in upper case.
    /// </summary>
    private Text enemyText;

    /// <summary>
    /// Set the first time the Identity tier fills and its picker opens automatically, so refilling
    /// the tier does not reopen it. The next two flags do the same for Weakness1 and Weakness2.
    /// </summary>
    private bool hasShownIdentityOptions;

    private bool hasShownWeakness1Options;

    private bool hasShownWeakness2Options;

    /// <summary>
    /// Set once the analysis for level 1 ends, whether the pick was right or wrong.
    /// HasDecipheredLevel reads this flag and the next two.
    /// </summary>
    private bool hasDecipheredIdentity;

    private bool hasDecipheredWeakness1;

    private bool hasDecipheredWeakness2;

    /// <summary>
    /// Whether the level 1 pick matched. HasDecipheredLevelCorrectly reads this flag and the next
    /// two.
    /// </summary>
    private bool hasDecipheredIdentityCorrectly;

    private bool hasDecipheredWeakness1Correctly;

    private bool hasDecipheredWeakness2Correctly;

    /// <summary>
    /// Overlays under DeductionSkillLocks/Level1..3. UpdateDeductionSkillLocks shows each one while
    /// its skill is still locked.
    /// </summary>
    private GameObject deductionSkillLockLevel1;

    private GameObject deductionSkillLockLevel2;

    private GameObject deductionSkillLockLevel3;

    private JournalMinionEnemyDeductions minionEnemyDeductions;

    /// <summary>
    /// Together with the three flags below, this ensures ShowMinionEnemyCo runs at most once for
    /// each slotType from 0 to 3.
    /// </summary>
    private bool hasShownMinionEnemySummoningSlot;

    private bool hasShownMinionEnemyIdentitySlot;

    private bool hasShownMinionEnemyWeakness1Slot;

    private bool hasShownMinionEnemyWeakness2Slot;

    /// <summary>
    /// Both static events start as empty delegates from the static constructor, so they can be
    /// invoked with no subscribers without a null check.
    /// </summary>
    public static JournalTreeController.OnDecipheredEnemyCorrectlyEvent OnDecipheredEnemyCorrectly;

    public static JournalTreeController.OnClueDroppedInSlotEvent OnClueDroppedInSlot;

    public JournalTreeController()
    {
    }

    /// <summary>
    /// True while an analysis coroutine is in its timed phase, from the start flag until the
    /// completion audio.
    /// </summary>
    public bool isAnalysingClues { get; private set; }

    static JournalTreeController()
    {
        JournalTreeController.OnDecipheredEnemyCorrectly = delegate()
        {
        };
        JournalTreeController.OnClueDroppedInSlot = delegate()
        {
        };
    }

    /// <summary>
    /// Overwrites all six decipher flags and touches no UI. Each level is first cleared, then
    /// marked deciphered if its wrong or right argument is true, and marked correct only if its
    /// right argument is true, so right wins when both are set. For example, (true, false, false,
    /// false, false, true) leaves identity deciphered but wrong, Weakness1 not deciphered, and
    /// Weakness2 deciphered and correct.
    /// </summary>
    public void HackDecipherWeaknesses(bool decipherWrongIdentity, bool decipherRightIdentity, bool decipherWrongWeakness1, bool decipherRightWeakness1, bool decipherWrongWeakness2, bool decipherRightWeakness2)
    {
        this.hasDecipheredIdentity = false;
        this.hasDecipheredWeakness1 = false;
        this.hasDecipheredWeakness2 = false;
        this.hasDecipheredIdentityCorrectly = false;
        this.hasDecipheredWeakness1Correctly = false;
        this.hasDecipheredWeakness2Correctly = false;
        if (decipherWrongIdentity || decipherRightIdentity)
        {
            this.hasDecipheredIdentity = true;
            if (decipherRightIdentity)
            {
                this.hasDecipheredIdentityCorrectly = true;
            }
        }
        if (decipherWrongWeakness1 || decipherRightWeakness1)
        {
            this.hasDecipheredWeakness1 = true;
            if (decipherRightWeakness1)
            {
                this.hasDecipheredWeakness1Correctly = true;
            }
        }
        if (decipherWrongWeakness2 || decipherRightWeakness2)
        {
            this.hasDecipheredWeakness2 = true;
            if (decipherRightWeakness2)
            {
                this.hasDecipheredWeakness2Correctly = true;
            }
        }
    }

    /// <summary>
    /// Relies on Initialize having found a JournalMinionEnemyDeductions child.
    /// </summary>
    public void HideMinionDeductionPopups()
    {
        this.minionEnemyDeductions.HideAllPopups();
    }

    /// <summary>
    /// Only empty slots lose their glow. Filled slots keep their look.
    /// </summary>
    public void HideAllJournalItemHighlights()
    {
        if (this.currentTargetHighlightedJournalItem != null)
        {
            this.currentTargetHighlightedJournalItem.ShowHighlight(false);
        }
        List<JournalItemSlot> emptySlots = (from slot in this.journalItemSlots
        where slot.IsEmpty()
        select slot).ToList<JournalItemSlot>();
        emptySlots.ForEach(delegate(JournalItemSlot slot)
        {
            slot.HideGlow();
        });
    }

    public List<BonusStat> GetAllClueBonusStats()
    {
        return this.allClueBonusStats;
    }

    public List<JournalItem> GetUsedJournalItems()
    {
        return this.usedJournalItems;
    }

    /// <summary>
    /// Uses the overlays cached by Initialize. Each one is active exactly while GameDataController
    /// reports its ghost deduction skill as not unlocked.
    /// </summary>
    public void UpdateDeductionSkillLocks()
    {
        this.deductionSkillLockLevel1.SetActive(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel1Skill));
        this.deductionSkillLockLevel2.SetActive(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel2Skill));
        this.deductionSkillLockLevel3.SetActive(!Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel3Skill));
    }

    /// <summary>
    /// Only empties the unplaced list. The entries' GameObjects are not destroyed here, and
    /// usedJournalItems is left untouched.
    /// </summary>
    public void RemoveAllCluesFromExitToMenu()
    {
        this.journalItems.Clear();
    }

    /// <summary>
    /// Applies the death penalty to unplaced entries. Key items are dropped permanently, quest
    /// items are set aside so they can't be chosen, a random share of the rest is removed, and the
    /// quest items are then appended back. The return value counts only the random removals, not
    /// the keys.
    /// </summary>
    public int RemoveRandomCluesFromDeath()
    {
        this.journalItems.RemoveAll((JournalItem x) => x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.Key);
        List<JournalItem> items = new List<JournalItem>();
        items = (from x in this.journalItems
        where x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.QuestItem
        select x).ToList<JournalItem>();
        this.journalItems.RemoveAll((JournalItem x) => x.clueMono.ClueStats.ClueType == ClueType.Item && x.clueMono.ClueStats.ClueItemType == ClueItemType.QuestItem);
        // clueDeathPenaltyMulti acts as the fraction kept. For example, 7 entries with a
        // multiplier of 0.5 give 3.5, which Mathf.RoundToInt turns into 4 (it rounds .5 to even)
        // and FloorToInt turns into 3 when clueDeathPenaltyRoundDown is set.
        float cluesToRemoveExact = (float)this.journalItems.Count * (1f - RpgDataConfigs.so.clueDeathPenaltyMulti);
        int cluesToRemove = (!RpgDataConfigs.so.clueDeathPenaltyRoundDown) ? Mathf.RoundToInt(cluesToRemoveExact) : Mathf.FloorToInt(cluesToRemoveExact);
        for (int i = 0; i < cluesToRemove; i++)
        {
            this.journalItems.RandomElementAndRemove<JournalItem>();
        }
        // Protected quest items return at the end of the list, after the surviving entries.
        items.ForEach(delegate(JournalItem x)
        {
            this.journalItems.Add(x);
        });
        return cluesToRemove;
    }

    /// <summary>
    /// The Identity Clue slot is known to hold a clue only after its picker has been shown, so
    /// Blood is returned as the default before that.
    /// </summary>
    public ClueFamilyType GetIdentityClueSlotFamilyType()
    {
        if (this.hasShownIdentityOptions)
        {
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Identity && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            return journalItemClueSlot.clueMono.ClueStats.FamilyType;
        }
        return ClueFamilyType.Blood;
    }

    /// <summary>
    /// Builds a new list on each call, with unplaced entries first and placed ones after them.
    /// </summary>
    public List<JournalItem> GetJournalItems()
    {
        List<JournalItem> list = new List<JournalItem>();
        list.AddRange(this.journalItems);
        list.AddRange(this.usedJournalItems);
        return list;
    }

    /// <summary>
    /// Levels 1, 2 and 3 map to identity, Weakness1 and Weakness2. Any other value returns false.
    /// </summary>
    public bool HasDecipheredLevelCorrectly(int level)
    {
        if (level == 1)
        {
            return this.hasDecipheredIdentityCorrectly;
        }
        if (level == 2)
        {
            return this.hasDecipheredWeakness1Correctly;
        }
        return level == 3 && this.hasDecipheredWeakness2Correctly;
    }

    public bool HasDecipheredLevel(int level)
    {
        if (level == 1)
        {
            return this.hasDecipheredIdentity;
        }
        if (level == 2)
        {
            return this.hasDecipheredWeakness1;
        }
        return level == 3 && this.hasDecipheredWeakness2;
    }

    /// <summary>
    /// The clone is activated, set up with the clue and hooked to OnBeginDrag. It is then parented
    /// beside the prefab and given unit scale, because SetParent keeps world scale by default.
    /// </summary>
    public void AddJournalItem(ClueMono clue)
    {
        JournalItem journalItem = UnityEngine.Object.Instantiate<JournalItem>(this.journalItemPrefab);
        journalItem.gameObject.SetActive(true);
        journalItem.Setup(clue);
        journalItem.GetComponent<UiDraggable>().OnBeginDrag += new UiDraggable.OnBeginDragEvent(this.OnBeginDrag);
        journalItem.transform.SetParent(this.journalItemPrefab.transform.parent);
        journalItem.transform.localScale = Vector3.one;
        this.journalItems.Add(journalItem);
    }

    /// <summary>
    /// Records the entry even when state is false. When true, empty slots whose ClueType matches
    /// the entry's clue get the potential glow, and the null checks in the filter mean a null entry
    /// lights nothing. When false, every empty slot's glow is cleared whatever the entry is.
    /// </summary>
    public void HighlightPotentialSlots(JournalItem journalItem, bool state)
    {
        this.currentTargetHighlightedJournalItem = journalItem;
        if (state)
        {
            List<JournalItemSlot> potentialSlots = (from slot in this.journalItemSlots
            where slot != null && journalItem != null && journalItem.clueMono != null && slot.IsEmpty() && slot.ClueType == journalItem.clueMono.ClueStats.ClueType
            select slot).ToList<JournalItemSlot>();
            potentialSlots.ForEach(delegate(JournalItemSlot s)
            {
                s.ShowPotentialGlow();
            });
        }
        else
        {
            List<JournalItemSlot> emptySlots = (from slot in this.journalItemSlots
            where slot.IsEmpty()
            select slot).ToList<JournalItemSlot>();
            emptySlots.ForEach(delegate(JournalItemSlot slot)
            {
                slot.HideGlow();
            });
        }
    }

    /// <summary>
    /// Works only during a drag. Each frame it converts the mouse position into canvas-local and
    /// then world space to move the clone. It finds the nearest empty matching slot within
    /// JournalItemSlotDragDropDistance, gives every matching slot the dragging glow and then
    /// overrides the nearest with the placing glow.
    /// </summary>
    private void Update()
    {
        if (this.currentDraggedTransform != null)
        {
            Vector2 position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform, Input.mousePosition, this.canvas.worldCamera, out position);
            this.currentDraggedTransform.position = this.canvas.transform.TransformPoint(position);
            JournalItemSlot journalItemSlot = null;
            // 9999 is only a starting value; the distance setting limits the real range. For
            // example, with a setting of 50 and slots at 30 and 20 units, the slot at 20 is
            // chosen.
            float closestDistance = 9999f;
            foreach (JournalItemSlot current in this.journalItemSlots)
            {
                if (current.IsEmpty() && current.ClueType == this.currentDraggedJournalItem.clueMono.ClueStats.ClueType)
                {
                    float distance = Vector2.Distance(this.currentDraggedTransform.position, current.transform.position);
                    if (distance < Singleton<GameSettings>.instance.JournalItemSlotDragDropDistance && distance < closestDistance)
                    {
                        journalItemSlot = current;
                        closestDistance = distance;
                    }
                }
            }
            List<JournalItemSlot> matchingSlots = (from slot in this.journalItemSlots
            where slot.IsEmpty() && slot.ClueType == this.currentDraggedJournalItem.clueMono.ClueStats.ClueType
            select slot).ToList<JournalItemSlot>();
            matchingSlots.ForEach(delegate(JournalItemSlot slot)
            {
                slot.ShowDraggingGlow();
            });
            if (journalItemSlot != null)
            {
                journalItemSlot.ShowPlacingGlow();
            }
            // Release is polled here on the left button rather than taken from a drag-end event.
            if (Input.GetMouseButtonUp(0))
            {
                this.DroppedItem();
            }
        }
    }

    /// <summary>
    /// Ignored while a clone exists. The clone is parented to this controller and made the last
    /// sibling so it draws above the board, while the original stays faded in the scroll view.
    /// </summary>
    private void OnBeginDrag(UiDraggable uiDraggable)
    {
        if (this.currentDraggedTransform == null)
        {
            MyEventController.PlayAudioEvent(Singleton<AudioEventData>.instance.MenuUIItemClicked, default(Vector3));
            this.currentScrollviewJournalItem = uiDraggable.GetComponent<JournalItem>();
            this.currentScrollviewJournalItem.Fade(0.5f);
            this.currentDraggedTransform = UnityEngine.Object.Instantiate<Transform>(uiDraggable.transform);
            this.currentDraggedTransform.SetParent(base.transform);
            this.currentDraggedTransform.SetAsLastSibling();
            this.currentDraggedTransform.localScale = Vector3.one;
            this.currentDraggedJournalItem = uiDraggable.GetComponent<JournalItem>();
        }
    }

    /// <summary>
    /// Repeats Update's nearest-slot search and also requires the slot to be active in the
    /// hierarchy. A hit places the clue, re-checks all tiers, moves the entry to the used list,
    /// fires OnClueDroppedInSlot and destroys the scroll-view original. A miss restores full
    /// opacity. The clone is destroyed in both cases, and drag state and empty-slot glows are
    /// always reset.
    /// </summary>
    private void DroppedItem()
    {
        if (this.currentDraggedTransform != null)
        {
            bool foundSlot = false;
            JournalItemSlot journalItemSlot = null;
            float closestDistance = 9999f;
            foreach (JournalItemSlot current in this.journalItemSlots)
            {
                if (current.gameObject.activeInHierarchy && current.IsEmpty() && current.ClueType == this.currentDraggedJournalItem.clueMono.ClueStats.ClueType)
                {
                    float distance = Vector2.Distance(this.currentDraggedTransform.position, current.transform.position);
                    if (distance < Singleton<GameSettings>.instance.JournalItemSlotDragDropDistance && distance < closestDistance)
                    {
                        journalItemSlot = current;
                        closestDistance = distance;
                        foundSlot = true;
                    }
                }
            }
            if (foundSlot)
            {
                if (this.droppedItemInSlotAudio)
                {
                    MyEventController.PlayAudioEvent(this.droppedItemInSlotAudio, default(Vector3));
                }
                journalItemSlot.PlacedItem(this.currentDraggedJournalItem.clueMono);
                // Runs after PlacedItem so the filled slot no longer reports empty. All four tiers
                // are checked, since one drop can complete any of them.
                this.CheckSummoningSlots();
                this.CheckIdentitySlots();
                this.CheckWeakness1Slots();
                this.CheckWeakness2Slots();
                // Entries are matched by GameObject instance ID. First requires the dragged entry
                // to still be in journalItems and throws otherwise.
                this.usedJournalItems.Add(this.journalItems.First((JournalItem item) => item.gameObject.GetInstanceID() == this.currentScrollviewJournalItem.gameObject.GetInstanceID()));
                this.journalItems.RemoveAll((JournalItem item) => item.gameObject.GetInstanceID() == this.currentScrollviewJournalItem.gameObject.GetInstanceID());
                JournalTreeController.OnClueDroppedInSlot();
                UnityEngine.Object.Destroy(this.currentScrollviewJournalItem.gameObject);
            }
            else
            {
                this.currentScrollviewJournalItem.Fade(1f);
            }
            UnityEngine.Object.Destroy(this.currentDraggedTransform.gameObject);
        }
        this.currentDraggedTransform = null;
        this.currentDraggedJournalItem = null;
        this.currentScrollviewJournalItem = null;
        List<JournalItemSlot> emptySlots = (from slot in this.journalItemSlots
        where slot.IsEmpty()
        select slot).ToList<JournalItemSlot>();
        emptySlots.ForEach(delegate(JournalItemSlot slot)
        {
            slot.HideGlow();
        });
    }

    private void OnClueSelected(ClueMono clueMono)
    {
    }

    /// <summary>
    /// Reads the option chosen in the Identity Clue slot, compares it with the clue's stats through
    /// MatchesNameType and starts the identity analysis with the result.
    /// </summary>
    private void OnClueStatIdentityChosen(ClueMono clueMono)
    {
        JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.ClueType == ClueType.Clue && slot.DeductionType == JournalItemDeductionType.Identity) as JournalItemClueSlot;
        bool isCorrect = journalItemClueSlot.clueMono.ClueStats.MatchesNameType(journalItemClueSlot.ChosenClueStatsOption);
        base.StartCoroutine(this.AnalyseIdentityCo(isCorrect));
    }

    /// <summary>
    /// Same as the identity handler but for the Weakness1 Clue slot, analysed as level 2.
    /// </summary>
    private void OnClueStatWeakness1Chosen(ClueMono clueMono)
    {
        JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.ClueType == ClueType.Clue && slot.DeductionType == JournalItemDeductionType.Weakness1) as JournalItemClueSlot;
        bool isCorrect = journalItemClueSlot.clueMono.ClueStats.MatchesNameType(journalItemClueSlot.ChosenClueStatsOption);
        base.StartCoroutine(this.AnalyseCluesCo(2, isCorrect));
    }

    /// <summary>
    /// Same as the identity handler but for the Weakness2 Clue slot, analysed as level 3.
    /// </summary>
    private void OnClueStatWeakness2Chosen(ClueMono clueMono)
    {
        JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.ClueType == ClueType.Clue && slot.DeductionType == JournalItemDeductionType.Weakness2) as JournalItemClueSlot;
        bool isCorrect = journalItemClueSlot.clueMono.ClueStats.MatchesNameType(journalItemClueSlot.ChosenClueStatsOption);
        base.StartCoroutine(this.AnalyseCluesCo(3, isCorrect));
    }

    /// <summary>
    /// Only the Summon tier is re-evaluated, so a removal can hide IdentitySlots and disable the
    /// summon button again. The other tiers' shown flags stay set.
    /// </summary>
    private void OnClueRemovedFromSlot(ClueType clueType)
    {
        this.CheckSummoningSlots();
    }

    /// <summary>
    /// Every controller of the pressed button's tier receives ChoseBonus with that button, and then
    /// the combined bonus list is rebuilt.
    /// </summary>
    private void OnBonusStatSelectedForClue(JournalItemSlotBonusStatsButton button, int slotType)
    {
        MyEventController.PlayAudioEvent(this.selectedClueBonusAudio, default(Vector3));
        (from x in this.allClueBonusStatsControllers
        where x.slotType == slotType
        select x).ToList<JournalItemSlotBonusStatsController>().ForEach(delegate(JournalItemSlotBonusStatsController x)
        {
            x.ChoseBonus(button);
        });
        this.UpdateCurrentClueBonuses();
    }

    /// <summary>
    /// Each controller whose selector button reports a selection adds a general bonus if the audio
    /// investigation skill is unlocked and a specific bonus for its deducted minion type if the
    /// visual one is, so 0, 1 or 2 stats per controller. PlayerStats is notified after every
    /// rebuild.
    /// </summary>
    private void UpdateCurrentClueBonuses()
    {
        if (this.allClueBonusStats == null)
        {
            this.allClueBonusStats = new List<BonusStat>();
        }
        this.allClueBonusStats.Clear();
        foreach (JournalItemSlotBonusStatsController current in this.allClueBonusStatsControllers)
        {
            if (current.selectorButton.didSelectThisBonus)
            {
                if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationAudioSkill1))
                {
                    this.allClueBonusStats.Add(current.selectorButton.clueMono.GetGeneralBonusStatWithRarity());
                }
                if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationVisualSkill1))
                {
                    this.allClueBonusStats.Add(current.selectorButton.clueMono.GetSpecificBonusStatWithRarity(current.selectorButton.deductedMinionType));
                }
            }
        }
        Singleton<PlayerStats>.instance.OnSelectedJournalClueBonus();
    }

    /// <summary>
    /// slotType 0 to 3 maps to the Summon, Identity, Weakness1 and Weakness2 tiers. Only the summon
    /// call passes playAnalyseClueProcess as true, which adds the timed analysis phase. The deduced
    /// minion type comes from minionEnemyDeductions, and each filled slot of the tier gets bonus
    /// option buttons only when at least one investigation skill is unlocked.
    /// </summary>
    private IEnumerator ShowMinionEnemyCo(int slotType, bool playAnalyseClueProcess = false)
    {
        if (playAnalyseClueProcess)
        {
            this.isAnalysingClues = true;
            if (this.analysingAudio)
            {
                MyEventController.PlayAudioEvent(this.analysingAudio, default(Vector3));
            }
            base.transform.FindChild("SummonSlots/Analysing").gameObject.SetActive(true);
            // The SummonSlots/Analysing indicator stays visible for JournalClueAnalysisDuration,
            // waited out through MyExtensions.WaitForRealTime.
            yield return base.StartCoroutine(MyExtensions.WaitForRealTime(Singleton<GameSettings>.instance.JournalClueAnalysisDuration));
            base.transform.FindChild("SummonSlots/Analysing").gameObject.SetActive(false);
        }
        EnemyMinionType deductedMinionType = this.minionEnemyDeductions.DidDeduct(slotType);
        // Summon is the default for slotType 0 and for any value not matched below.
        JournalItemDeductionType slotDeductionType = JournalItemDeductionType.Summon;
        if (slotType == 1)
        {
            slotDeductionType = JournalItemDeductionType.Identity;
        }
        else if (slotType == 2)
        {
            slotDeductionType = JournalItemDeductionType.Weakness1;
        }
        else if (slotType == 3)
        {
            slotDeductionType = JournalItemDeductionType.Weakness2;
        }
        if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationAudioSkill1) || Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.investigationVisualSkill1))
        {
            foreach (JournalItemSlot slot2 in this.journalItemSlots.Where((JournalItemSlot slot) => slot.DeductionType == slotDeductionType))
            {
                if (!slot2.IsEmpty())
                {
                    JournalItemSlotBonusStatsButton journalItemSlotBonusStatsButton = slot2.bonusStatsController.CreateStatOptionButtons(slotType, slot2.clueMono, deductedMinionType);
                    // Each created button reports selections to OnBonusStatSelectedForClue, and
                    // its controller is recorded for the later rebuild.
                    journalItemSlotBonusStatsButton.OnBonusSelected += new JournalItemSlotBonusStatsButton.OnBonusSelectedEvent(this.OnBonusStatSelectedForClue);
                    this.allClueBonusStatsControllers.Add(slot2.bonusStatsController);
                }
            }
        }
        if (playAnalyseClueProcess)
        {
            if (this.analysingCompleteAudio)
            {
                MyEventController.PlayAudioEvent(this.analysingCompleteAudio, default(Vector3));
            }
            this.isAnalysingClues = false;
        }
        yield return null;
        yield break;
    }

    /// <summary>
    /// Also true when no Summon slots exist. The summon button's interactable state tracks the
    /// filled state, and IdentitySlots does too but only once the level 1 skill is unlocked.
    /// </summary>
    private void CheckSummoningSlots()
    {
        bool allSlotsFilled = true;
        foreach (JournalItemSlot journalItemSlot in from slot in this.journalItemSlots
        where slot.DeductionType == JournalItemDeductionType.Summon
        select slot)
        {
            if (journalItemSlot.IsEmpty())
            {
                allSlotsFilled = false;
                break;
            }
        }
        if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel1Skill))
        {
            base.transform.FindChild("IdentitySlots").gameObject.SetActive(allSlotsFilled);
        }
        base.transform.FindChild("SummonEnemyButton").GetComponent<Button>().interactable = allSlotsFilled;
        if (allSlotsFilled && !this.hasShownMinionEnemySummoningSlot)
        {
            this.hasShownMinionEnemySummoningSlot = true;
            // Started on GameController, so the coroutine is hosted there rather than on this
            // object. It runs only the first time the tier fills.
            Singleton<GameController>.instance.StartCoroutine(this.ShowMinionEnemyCo(0, true));
        }
    }

    /// <summary>
    /// Also true when no Identity slots exist. The first time the tier fills, the picker on its
    /// Clue slot opens; the cast assumes that slot is a JournalItemClueSlot.
    /// </summary>
    private void CheckIdentitySlots()
    {
        bool allSlotsFilled = true;
        foreach (JournalItemSlot journalItemSlot in from slot in this.journalItemSlots
        where slot.DeductionType == JournalItemDeductionType.Identity
        select slot)
        {
            if (journalItemSlot.IsEmpty())
            {
                allSlotsFilled = false;
                break;
            }
        }
        if (allSlotsFilled && !this.hasShownIdentityOptions)
        {
            this.hasShownIdentityOptions = true;
            base.transform.FindChild("WeaknessLevel2/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Identity && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        }
    }

    /// <summary>
    /// Same pattern as CheckIdentitySlots for the Weakness1 tier.
    /// </summary>
    private void CheckWeakness1Slots()
    {
        bool allSlotsFilled = true;
        foreach (JournalItemSlot journalItemSlot in from slot in this.journalItemSlots
        where slot.DeductionType == JournalItemDeductionType.Weakness1
        select slot)
        {
            if (journalItemSlot.IsEmpty())
            {
                allSlotsFilled = false;
                break;
            }
        }
        if (allSlotsFilled && !this.hasShownWeakness1Options)
        {
            this.hasShownWeakness1Options = true;
            base.transform.FindChild("WeaknessLevel2/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Weakness1 && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        }
    }

    /// <summary>
    /// Same pattern for the Weakness2 tier, which hides the WeaknessLevel3 selector when its picker
    /// opens.
    /// </summary>
    private void CheckWeakness2Slots()
    {
        bool allSlotsFilled = true;
        foreach (JournalItemSlot journalItemSlot in from slot in this.journalItemSlots
        where slot.DeductionType == JournalItemDeductionType.Weakness2
        select slot)
        {
            if (journalItemSlot.IsEmpty())
            {
                allSlotsFilled = false;
                break;
            }
        }
        if (allSlotsFilled && !this.hasShownWeakness2Options)
        {
            this.hasShownWeakness2Options = true;
            base.transform.FindChild("WeaknessLevel3/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Weakness2 && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        }
    }

    /// <summary>
    /// Shows the analysing indicator for JournalClueAnalysisDuration, then reveals WeaknessLevel2
    /// only on Hunting or Scouting2 missions with the level 2 skill. It re-shows the Identity
    /// selector so the picker can be reopened, then displays a boss name and records the level 1
    /// result.
    /// </summary>
    private IEnumerator AnalyseIdentityCo(bool isCorrect)
    {
        this.isAnalysingClues = true;
        if (this.analysingAudio)
        {
            MyEventController.PlayAudioEvent(this.analysingAudio, default(Vector3));
        }
        base.transform.FindChild("IdentitySlots/Analysing").gameObject.SetActive(true);
        yield return base.StartCoroutine(MyExtensions.WaitForRealTime(Singleton<GameSettings>.instance.JournalClueAnalysisDuration));
        base.transform.FindChild("IdentitySlots/Analysing").gameObject.SetActive(false);
        if (GameController.Config.missionType == MissionType.Hunting || GameController.Config.missionType == MissionType.Scouting2)
        {
            if (Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel2Skill))
            {
                base.transform.FindChild("WeaknessLevel2").gameObject.SetActive(true);
            }
        }
        base.transform.FindChild("IdentitySlots/Selector").gameObject.SetActive(true);
        // A decoy boss is fetched first, passing Poltergeists and the current boss's enemyType to
        // GetRandomBossEnemyExcluding. The decoy is shown only after a wrong pick, since a correct
        // pick replaces it with the current boss.
        BossEnemyStats chosenBoss = ConfigData.enemyConfig.GetRandomBossEnemyExcluding(FamilyTraitAttribute.Poltergeists, Singleton<GameController>.instance.currentBossEnemyStats.enemyType);
        this.hasDecipheredIdentityCorrectly = isCorrect;
        if (isCorrect)
        {
            JournalTreeController.OnDecipheredEnemyCorrectly();
            chosenBoss = Singleton<GameController>.instance.currentBossEnemyStats;
            SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.DECIPHERED_IDENTITY);
        }
        this.enemyText.text = chosenBoss.myName.ToUpper();
        if (!this.hasShownMinionEnemyIdentitySlot)
        {
            this.hasShownMinionEnemyIdentitySlot = true;
            // Minion slotType 1 runs only the first time, without the analysis phase.
            Singleton<GameController>.instance.StartCoroutine(this.ShowMinionEnemyCo(1, false));
        }
        if (this.analysingCompleteAudio)
        {
            MyEventController.PlayAudioEvent(this.analysingCompleteAudio, default(Vector3));
        }
        this.isAnalysingClues = false;
        // The popup and the deciphered flag are set after isAnalysingClues clears. Level 1 goes to
        // GameController with the correctness result.
        Singleton<JournalWeaknessExploitationPopup>.instance.Setup(true, chosenBoss);
        this.hasDecipheredIdentity = true;
        Singleton<PlayerStats>.instance.OnDecipheredClue();
        Singleton<GameController>.instance.OnDecipheredClue(1, isCorrect);
        yield break;
    }

    /// <summary>
    /// weaknessLevel 2 or 3 selects the WeaknessLevel2 or WeaknessLevel3 object. The Symbol image
    /// is hidden during the wait, and afterwards the question mark is removed and the symbol shown.
    /// A correct pick shows the icon from GetChosenWeaknessIcon for that level, and a wrong pick
    /// shows a random icon from that level's list.
    /// </summary>
    private IEnumerator AnalyseCluesCo(int weaknessLevel, bool isCorrect)
    {
        this.isAnalysingClues = true;
        if (this.analysingAudio)
        {
            MyEventController.PlayAudioEvent(this.analysingAudio, default(Vector3));
        }
        // For example, weaknessLevel 2 builds the path "WeaknessLevel2".
        Transform weaknessTrans = base.transform.FindChild("WeaknessLevel" + weaknessLevel.ToString());
        Image symbolImage = weaknessTrans.FindChild("Symbol").GetComponent<Image>();
        symbolImage.gameObject.SetActive(false);
        weaknessTrans.FindChild("Analysing").gameObject.SetActive(true);
        yield return base.StartCoroutine(MyExtensions.WaitForRealTime(Singleton<GameSettings>.instance.JournalClueAnalysisDuration));
        weaknessTrans.FindChild("Analysing").gameObject.SetActive(false);
        weaknessTrans.FindChild("question_mark").gameObject.SetActive(false);
        symbolImage.gameObject.SetActive(true);
        if (weaknessLevel == 2)
        {
            // Level 3 is revealed only on Hunting missions, a narrower rule than level 2's Hunting
            // or Scouting2, and only with the level 3 skill.
            if (GameController.Config.missionType == MissionType.Hunting && Singleton<GameDataController>.instance.IsSkillUnlocked(SkillUpgradeConfigs.so.ghostDeductionLevel3Skill))
            {
                base.transform.FindChild("WeaknessLevel3").gameObject.SetActive(true);
            }
            base.transform.FindChild("WeaknessLevel2/Selector").gameObject.SetActive(true);
            this.hasDecipheredWeakness1Correctly = isCorrect;
            if (isCorrect)
            {
                symbolImage.sprite = Singleton<GameController>.instance.currentBossEnemyStats.GetChosenWeaknessIcon(2);
            }
            else
            {
                symbolImage.sprite = Singleton<GameController>.instance.currentBossEnemyStats.bossWeaknessesLevel2.RandomElement<BossWeaknessStats>().Icon;
            }
            if (!this.hasShownMinionEnemyWeakness1Slot)
            {
                this.hasShownMinionEnemyWeakness1Slot = true;
                Singleton<GameController>.instance.StartCoroutine(this.ShowMinionEnemyCo(2, false));
            }
            this.hasDecipheredWeakness1 = true;
        }
        else if (weaknessLevel == 3)
        {
            base.transform.FindChild("WeaknessLevel3/Selector").gameObject.SetActive(true);
            this.hasDecipheredWeakness2Correctly = isCorrect;
            if (isCorrect)
            {
                symbolImage.sprite = Singleton<GameController>.instance.currentBossEnemyStats.GetChosenWeaknessIcon(3);
            }
            else
            {
                symbolImage.sprite = Singleton<GameController>.instance.currentBossEnemyStats.bossWeaknessesLevel3.RandomElement<BossWeaknessStats>().Icon;
            }
            if (!this.hasShownMinionEnemyWeakness2Slot)
            {
                this.hasShownMinionEnemyWeakness2Slot = true;
                Singleton<GameController>.instance.StartCoroutine(this.ShowMinionEnemyCo(3, false));
            }
            this.hasDecipheredWeakness2 = true;
        }
        if (this.analysingCompleteAudio)
        {
            MyEventController.PlayAudioEvent(this.analysingCompleteAudio, default(Vector3));
        }
        this.isAnalysingClues = false;
        Singleton<PlayerStats>.instance.OnDecipheredClue();
        // Any weaknessLevel other than 2 or 3 still reaches this point but sets no level flags.
        Singleton<GameController>.instance.OnDecipheredClue(weaknessLevel, isCorrect);
        yield break;
    }

    /// <summary>
    /// Must run before the other members because it caches the canvas, the slots, the enemy label,
    /// the lock overlays and the minion deductions, and calls Setup on each slot. Each call adds
    /// listeners and subscriptions again, so calling it twice doubles the handlers.
    /// </summary>
    public void Initialize()
    {
        this.canvas = base.gameObject.GetComponentInParentRecursive<Canvas>(false);
        this.journalItemSlots = base.gameObject.GetAllComponents<JournalItemSlot>(false).ToList<JournalItemSlot>();
        this.journalItemSlots.ForEach(delegate(JournalItemSlot slot)
        {
            slot.Setup();
        });
        this.enemyText = base.transform.FindChild("IdentitySlots/EnemyClue/Text").GetComponent<Text>();
        // Each selector button hides itself and reopens its tier's picker, so the player can
        // choose again. The next choice raises onClueStatChosen and reruns that tier's analysis.
        base.transform.FindChild("IdentitySlots/Selector").GetComponent<Button>().onClick.AddListener(delegate()
        {
            base.transform.FindChild("IdentitySlots/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Identity && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        });
        base.transform.FindChild("WeaknessLevel2/Selector").GetComponent<Button>().onClick.AddListener(delegate()
        {
            base.transform.FindChild("WeaknessLevel2/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Weakness1 && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        });
        base.transform.FindChild("WeaknessLevel3/Selector").GetComponent<Button>().onClick.AddListener(delegate()
        {
            base.transform.FindChild("WeaknessLevel3/Selector").gameObject.SetActive(false);
            JournalItemClueSlot journalItemClueSlot = this.journalItemSlots.First((JournalItemSlot slot) => slot.DeductionType == JournalItemDeductionType.Weakness2 && slot.ClueType == ClueType.Clue) as JournalItemClueSlot;
            journalItemClueSlot.ShowItemOptions(journalItemClueSlot.clueMono);
        });
        foreach (JournalItemSlot journalItemSlot in this.journalItemSlots)
        {
            if (journalItemSlot.ClueType == ClueType.Clue)
            {
                // The cast assumes every slot with ClueType Clue is a JournalItemClueSlot. Its
                // DeductionType picks which chosen-option handler it reports to.
                JournalItemClueSlot journalItemClueSlot = journalItemSlot as JournalItemClueSlot;
                if (journalItemClueSlot.DeductionType == JournalItemDeductionType.Identity)
                {
                    journalItemClueSlot.onClueStatChosen += new JournalItemClueSlot.OnClueStatChosenEvent(this.OnClueStatIdentityChosen);
                }
                else
                {
                    if (journalItemClueSlot.DeductionType == JournalItemDeductionType.Weakness1)
                    {
                        journalItemClueSlot.onClueStatChosen += new JournalItemClueSlot.OnClueStatChosenEvent(this.OnClueStatWeakness1Chosen);
                    }
                    else
                    {
                        if (journalItemClueSlot.DeductionType == JournalItemDeductionType.Weakness2)
                        {
                            journalItemClueSlot.onClueStatChosen += new JournalItemClueSlot.OnClueStatChosenEvent(this.OnClueStatWeakness2Chosen);
                        }
                    }
                }
            }
            // Every slot, Clue or not, reports removals and selections.
            journalItemSlot.onClueRemovedFromSlot += new JournalItemSlot.OnClueRemovedFromSlotEvent(this.OnClueRemovedFromSlot);
            journalItemSlot.onClueSelected += new JournalItemSlot.OnClueStatSelectedEvent(this.OnClueSelected);
        }
        this.deductionSkillLockLevel1 = base.transform.FindChild("DeductionSkillLocks/Level1").gameObject;
        this.deductionSkillLockLevel2 = base.transform.FindChild("DeductionSkillLocks/Level2").gameObject;
        this.deductionSkillLockLevel3 = base.transform.FindChild("DeductionSkillLocks/Level3").gameObject;
        // Passing true includes inactive children in the search.
        this.minionEnemyDeductions = base.transform.GetComponentInChildren<JournalMinionEnemyDeductions>(true);
    }

    /// <summary>
    /// Parameterless delegate types behind the two static events.
    /// </summary>
    public delegate void OnClueDroppedInSlotEvent();

    public delegate void OnDecipheredEnemyCorrectlyEvent();
}
