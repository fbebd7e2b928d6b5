/*
 * Six reward triggers, FindClue at zero through KillAllMinions at five.
 */
using System;

[Serializable]
public enum MissionRewardType
{
    FindClue,
    Investigation,
    KillMinion,
    KillBoss,
    FindAllClues,
    KillAllMinions
}
