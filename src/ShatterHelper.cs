/*
 * Swaps an object for its broken form. It deactivates and activates the listed objects, then adds
 * a MyShatter with cleanTime 3 to each object to shatter and explodes it from explosionPoint with
 * the given force and radius.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ShatterHelper : MonoBehaviour {

    [SerializeField]
    private GameObject[] objectsToDisable;

    [SerializeField]
    private GameObject[] objectsToEnable;

    [SerializeField]
    private GameObject[] objectsToShatter;

    public void Shatter(Vector3 explosionPoint, float explosionForce = 100.0f, float explosionRadius = 50.0f)
    {
        foreach (GameObject go in objectsToDisable)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in objectsToEnable)
        {
            go.SetActive(true);
        }

        foreach (GameObject go in objectsToShatter)
        {
            MyShatter shatter = go.AddComponent<MyShatter>() as MyShatter;
            shatter.cleanTime = 3;
            shatter.ShatterExplode(explosionForce, explosionPoint, explosionRadius);
        }
    }
}
