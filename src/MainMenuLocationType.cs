/*
 * Four main menu locations, JobSelection at zero through Safehouse at three.
 */
using UnityEngine;

public enum MainMenuLocationType
{
    JobSelection,
    BlackMarket,
    Bar,
    Safehouse
}
