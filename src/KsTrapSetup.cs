/*
 * Follows the player animator's State. The first frame it leaves 0, every fader fades in and every
 * listed object is activated. The first frame it is back at 0, the faders reset and the objects
 * are deactivated. The triggered flag makes each change run once per transition rather than every
 * frame. The optional distance check then shows faders[0]'s object only within 5 units.
 */
using UnityEngine;

public class KsTrapSetup : MonoBehaviour
{
    public ArtFader[] faders;
    public GameObject[] objs;
    public bool hideFaderDistance;

    bool triggered;

    void Update()
    {
        Animator playerAnimator = PlayerController.instance.GetComponent<Animator>();

        if (!triggered)
        {
            if (playerAnimator.GetInteger("State") != 0)
            {
                triggered = true;

                foreach (ArtFader fader in faders)
                    fader.FadeIn(true);

                foreach (GameObject obj in objs)
                    obj.SetActive(true);
            }
        }
        else
        {
            if (playerAnimator.GetInteger("State") == 0)
            {
                triggered = false;

                foreach (ArtFader fader in faders)
                    fader.Reset();

                foreach (GameObject obj in objs)
                    obj.SetActive(false);
            }
        }

        if (hideFaderDistance)
        {
            // Needs at least one fader whenever hideFaderDistance is set.
            GameObject fader = faders[0].gameObject;
            float distance = Vector3.Distance(transform.position, PlayerController.instance.gameObject.transform.position);

            // At exactly 5 units the fader is hidden; at 4.9 it is shown. This runs after the
            // state logic, so it can hide a fader that was just faded in.
            if (distance >= 5)
            {
                fader.SetActive(false);
            }
            else
            {
                if (!(fader.activeSelf))
                    fader.SetActive(true);
            }
        }
    }
}
