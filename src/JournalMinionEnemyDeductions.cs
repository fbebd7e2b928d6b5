/*
 * Fills the four journal deduction slots, one per call, with a randomly chosen enemy kind from the
 * current mission's static spawns, without repeating a kind already shown. DidDeduct picks the
 * slot, gets a type from GetRandomEnemyFromMission, writes a plural title into the slot's Text and
 * passes the type to the slot's Setup for its hover description. usedSpawnTypes lives as long as
 * this component, so each call narrows the pool for the next. HideAllPopups closes every slot's
 * hover at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JournalMinionEnemyDeductions : MonoBehaviour
{
    public JournalMinionEnemyTypeHover summoningSlotGo;
    public JournalMinionEnemyTypeHover identitySlotGo;
    public JournalMinionEnemyTypeHover weakness1SlotGo;
    public JournalMinionEnemyTypeHover weakness2SlotGo;

    /// <summary>
    /// Enemy types already shown; related variants are added together so a kind cannot appear twice
    /// under different types.
    /// </summary>
    private List<EnemyMinionType> usedSpawnTypes = new List<EnemyMinionType>();

    public void HideAllPopups()
    {
        summoningSlotGo.HideHover();
        identitySlotGo.HideHover();
        weakness1SlotGo.HideHover();
        weakness2SlotGo.HideHover();
    }

    /// <summary>
    /// Slot 1, 2 and 3 select identity and the two weakness slots; 0 or any other value selects the
    /// summoning slot. When the pool is empty the returned None still goes through the title lookup
    /// and Setup like any other type.
    /// </summary>
    public EnemyMinionType DidDeduct(int slot)
    {
        JournalMinionEnemyTypeHover selectedSlot =  summoningSlotGo;
        if (slot == 1) selectedSlot = identitySlotGo;
        else if (slot == 2) selectedSlot = weakness1SlotGo;
        else if (slot == 3) selectedSlot = weakness2SlotGo;

        selectedSlot.gameObject.SetActive(true);
        EnemyMinionType minionType = GetRandomEnemyFromMission();
        selectedSlot.GetComponentInChildren<Text>().text = GetEnemyTitleFromMinionType(minionType);
        selectedSlot.Setup(minionType);
        return minionType;
    }

    private EnemyMinionType GetRandomEnemyFromMission()
    {
        // Copied so the removals below do not change the controller's spawn list.
        var enemyTypes = new List<EnemyMinionSpawnInfo>(HazardController.instance.enemyMinionStaticSpawns);
        // RemoveAll drops every entry of a used type, including duplicates in the spawn list.
        usedSpawnTypes.ForEach(y => enemyTypes.RemoveAll(x => x.minionType == y));
        // Types listed in the game settings can never be deduced.
        GameSettings.instance.JournalMinionEnemyExcludeFromDeduction.ForEach(y => enemyTypes.RemoveAll(x => x.minionType == y));
        if (enemyTypes.Count > 0)
        {
            EnemyMinionType type = enemyTypes.RandomElement().minionType;
            // Picking any of these four marks all four used, e.g. drawing CursedTv means later
            // calls cannot return ShadowBeast; the title switch below names the whole group
            // "Shadow Beasts".
            if (type == EnemyMinionType.ShadowBeast || type == EnemyMinionType.CreakingDoor || type == EnemyMinionType.CursedTv || type == EnemyMinionType.CursedLightsShadowBeast)
            {
                usedSpawnTypes.Add(EnemyMinionType.ShadowBeast);
                usedSpawnTypes.Add(EnemyMinionType.CreakingDoor);
                usedSpawnTypes.Add(EnemyMinionType.CursedTv);
                usedSpawnTypes.Add(EnemyMinionType.CursedLightsShadowBeast);
            }
            else if (type == EnemyMinionType.BloodCrawler || type == EnemyMinionType.CursedClock || type == EnemyMinionType.InfestedCorpse)
            {
                usedSpawnTypes.Add(EnemyMinionType.BloodCrawler);
                usedSpawnTypes.Add(EnemyMinionType.CursedClock);
                usedSpawnTypes.Add(EnemyMinionType.InfestedCorpse);

            }
            else if (type == EnemyMinionType.Tentacle || type == EnemyMinionType.Tentaclex2)
            {
                usedSpawnTypes.Add(EnemyMinionType.Tentacle);
                usedSpawnTypes.Add(EnemyMinionType.Tentaclex2);
            }
            else if (type == EnemyMinionType.ParasiticCorpse || type == EnemyMinionType.ParasiticCorpsex1)
            {
                usedSpawnTypes.Add(EnemyMinionType.ParasiticCorpse);
                usedSpawnTypes.Add(EnemyMinionType.ParasiticCorpsex1);
            }
            else usedSpawnTypes.Add(type);
            return type;
        }

        // Reached once every remaining type has been used or excluded; nothing is added to
        // usedSpawnTypes in that case.
        return EnemyMinionType.None;
    }

    string GetEnemyTitleFromMinionType(EnemyMinionType minionType)
    {

        // A configured journal entry takes priority, pluralised by appending "s" to its name.
        if (ClueConfigs.so.HasJournalEntryForCritter(minionType)){
            return ClueConfigs.so.GetJournalEntryForCritter(minionType).name + "s";
        }
        else
        {
            // Groups here match the exclusion groups above, so one group yields one title.
            switch (minionType)
            {
                case EnemyMinionType.CreakingDoor:
                case EnemyMinionType.CursedTv:
                case EnemyMinionType.ShadowBeast:
                case EnemyMinionType.CursedLightsShadowBeast: return "Shadow Beasts";

                case EnemyMinionType.BloodCrawler:
                case EnemyMinionType.CursedClock:
                case EnemyMinionType.InfestedCorpse: return "Blood Crawlers";

                case EnemyMinionType.Ghoul: return "Ghouls";

                case EnemyMinionType.ParasiticCorpse:
                case EnemyMinionType.ParasiticCorpsex1: return "Corpse Parasites";

                case EnemyMinionType.Spider: return "Spiders";

                case EnemyMinionType.Spiderling: return "Spiderlings";

                case EnemyMinionType.Tentaclex2:
                case EnemyMinionType.Tentacle: return "Hellbound Tentacles";

                case EnemyMinionType.WallPainting: return "Cursed Paintings";
                
                default: return "Unknown";
            }
        }
    }
}
