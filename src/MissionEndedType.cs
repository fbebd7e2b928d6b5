/*
 * Four ways a mission ends, Completed at zero through QuitToMainMenu at three.
 */
using UnityEngine;

public enum MissionEndedType
{
    Completed,
    Retreated,
    Died,
    QuitToMainMenu
}
