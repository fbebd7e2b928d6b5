/*
 * Deactivates its own GameObject on the first frame it updates.
 */
using UnityEngine;

public class ArtDirHider : MonoBehaviour
{
    void Update()
    {
        gameObject.SetActive(false);
    }
}
