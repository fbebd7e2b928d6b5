/*
 * Forwards this object's trigger enter and exit events to a HouseStoryToggler, so several
 * colliders act as one volume. Awake finds the toggler on this object or a parent, and Setup can
 * replace it.
 */
using UnityEngine;

public class HouseStoryTogglerChild : MonoBehaviour
{
    private HouseStoryToggler houseStoryToggler;

    public void Setup(HouseStoryToggler houseToggler)
    {
        houseStoryToggler = houseToggler;
    }

    private void OnTriggerEnter(Collider coll)
    {
        houseStoryToggler.OnChildTriggerEnter(coll);
    }

    private void OnTriggerExit(Collider coll)
    {
        houseStoryToggler.OnChildTriggerExit(coll);
    }

    private void Awake()
    {
        houseStoryToggler = GetComponentInParent<HouseStoryToggler>();
    }
}
