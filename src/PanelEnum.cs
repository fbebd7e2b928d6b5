/*
 * Ten UI panels, Clues at zero through GameStatic at nine.
 */
using UnityEngine;

public enum PanelEnum
{
    Clues,
    WinGame,
    EquipmentStats,
    Game,
    Dev,
    Radar,
    TrunkInventory,
    PlayerInventory,
    Journal,
    GameStatic
}
