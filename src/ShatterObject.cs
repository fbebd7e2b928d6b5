/*
 * Init collects every DynamicObject under this object, inactive ones included, and initialises
 * each one. Shatter then forwards its direction to each of them.
 */
using UnityEngine;
using MyBox;

public class ShatterObject : MonoBehaviour {

    DynamicObject[] dynamicObjects;

    /// <summary>
    /// Init must have run first, since the array is only filled there.
    /// </summary>
    public void Shatter(Vector3 direction)
    {
        foreach (DynamicObject d in dynamicObjects)
            d.Shatter(direction);
    }

    public void Init()
    {
        dynamicObjects = GetComponentsInChildren<DynamicObject>(true);

        foreach (DynamicObject d in dynamicObjects)
            d.Init();

    }

}
