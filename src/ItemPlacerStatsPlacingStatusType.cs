/*
 * CanPlace at zero, then four other placement statuses numbered one to four.
 */
using UnityEngine;

public enum ItemPlacerStatsPlacingStatusType
{
    CanPlace,
    NotCloseEnough,
    Unknown,
    InCombat,
    OnlyOneCountermeasure
}
