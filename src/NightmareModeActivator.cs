/*
 * Turns nightmare mode on through the controller when this object awakes.
 */
using UnityEngine;

public class NightmareModeActivator : MonoBehaviour
{
    private void Awake()
    {
        Singleton<NightmareModeController>.instance.ActivateNightmareMode();
    }
}
