/*
 * Each time this object is enabled, sets whether the player may kick doors open from the flag.
 */
using UnityEngine;

public class TutorialCanKickDoorOpenActivator : MonoBehaviour
{
    public bool canKickDoorsOpen;

    private void OnEnable()
    {
        Singleton<PlayerController>.instance.CanKickDoorsOpen(canKickDoorsOpen);
    }
}
