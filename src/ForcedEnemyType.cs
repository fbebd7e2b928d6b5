/*
 * Five minion kinds numbered zero to four, unlike the bit flags of EnemyMinionType.
 */
using System;

[Serializable]
public enum ForcedEnemyType
{
    WallPainting,
    CursedClock,
    InfestedCorpse,
    ParasiticCorpse,
    ParasiticCorpsex1
}
