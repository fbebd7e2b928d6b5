/*
 * On each enable, deactivates every non-null disableObjs entry and then activates every non-null
 * enableObjs entry.
 */
using UnityEngine;

public class KsJournalHack : MonoBehaviour
{
    public GameObject[] enableObjs;
    public GameObject[] disableObjs;

    public void OnEnable()
    {
        foreach (GameObject obj in disableObjs)
        {
            if (obj != null) obj.SetActive(false);
        }

        // Enabling runs second, so an object listed in both arrays ends active.
        foreach (GameObject obj in enableObjs)
        {
            if (obj != null) obj.SetActive(true);
        }
    }
}
