/*
 * Puts the stairs slow effect on the player while they are inside this trigger, configured with
 * the player's stairsSlowPercentage, and removes it by effect type on exit.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class StairsSlowEffectTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider coll)
    {
        if(coll.CompareTag(Tags.Player))
        {
            var effect = PlayerController.instance.ApplyEffect<StairsSlowEffect>(0);
            effect.Configure(PlayerController.instance.stairsSlowPercentage);
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            PlayerController.instance.RemoveEffect(EffectType.StairsSlow);
        }
    }
}
