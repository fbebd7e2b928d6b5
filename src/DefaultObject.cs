/*
 * Swaps an intact object for its shatter pieces. Awake gathers every ShatterObject under the
 * parent, inactive ones included, and initialises them; Shatter activates and shatters each one,
 * then hides this object.
 */
using UnityEngine;

public class DefaultObject : MonoBehaviour
{
    ShatterObject[] shatterObjects;

    public void Shatter(Vector3 direction)
    {
        foreach (var shatterObject in shatterObjects)
        {
            shatterObject.gameObject.SetActive(true);
            shatterObject.Shatter(direction);
        }

        gameObject.SetActive(false);
    }

    void Awake()
    {
        shatterObjects = transform.parent.GetComponentsInChildren<ShatterObject>(true);

        foreach (var so in shatterObjects)
            so.Init();
    }
}
