/*
 * Choose deactivates every object in children and then activates one picked at random, unless
 * testMode leaves them all untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProceduralChooseRandomChild : MonoBehaviour
{
    public bool testMode;
    public List<GameObject> children;

    public ProceduralChooseRandomChild() { }

    public void Choose()
    {
        if (testMode) return;

        foreach (var child in children)
            child.SetActive(false);

        children.RandomElement().SetActive(true);
    }
}
