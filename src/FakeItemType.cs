/// <summary>
/// Fake item kinds valued by declaration order, None at zero; the journal entries from
/// JournalSpiderlingEntry onward take fifteen to twenty.
/// </summary>
public enum FakeItemType
{
    None,
    Toolbox,
    JournalBansheePage,
    JournalKelpiePage,
    JournalShadowPage,
    JournalNightmarePage,
    JournalWerewolfPage,
    ShadyMerchantStoreUnlock1,
    BlackmarketStoreUnlock1,
    PuzzleBox,
    ScoutingJobsUnlock,
    InfestationJobsUnlock,
    HuntingJobsUnlock,
    GrimoireLeshii,
    UnreachableTeaser,
	JournalSpiderlingEntry,
	JournalCrawlerEntry,
	JournalGhoulEntry,
	JournalSpiderEntry,
	JournalTentacleEntry,
	JournalShadowBeastEntry
}
