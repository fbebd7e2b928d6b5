using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class RoomSpecificWallToggler : MonoBehaviour
{
    public List<ProceduralWall> walls;
    public List<ProceduralPillar> pillars;
    public List<ProceduralFurniture> furniture;
    public List<GameObject> gos;

    private ProceduralRoom room;

    /// <summary>
    /// Drops destroyed or unassigned entries first, so the later ForEach calls and the trigger
    /// handlers never touch a null element; everything starts hidden.
    /// </summary>
    public void Setup()
    {
        walls.RemoveAll(x => x == null);
        pillars.RemoveAll(x => x == null);
        furniture.RemoveAll(x => x == null);
        gos.RemoveAll(x => x == null);

        walls.ForEach(x => x.Show(false, false));
        pillars.ForEach(x => x.Show(false));
        furniture.ForEach(x => x.Show(false, false));
        gos.ForEach(x => x.SetActive(false));
    }

    void OnTriggerEnter(Collider coll)
    {
        // Only the player's collider toggles visibility; the walls, pillars, furniture and objects
        // stay shown exactly while the player is inside this trigger.
        if (coll.CompareTag(Tags.Player))
        {
            walls.ForEach(x => x.Show(true, false));
            pillars.ForEach(x => x.Show(true));
            furniture.ForEach(x => x.Show(true, false));
            gos.ForEach(x => x.SetActive(true));
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag(Tags.Player))
        {
            walls.ForEach(x => x.Show(false, false));
            pillars.ForEach(x => x.Show(false));
            furniture.ForEach(x => x.Show(false, false));
            gos.ForEach(x => x.SetActive(false));
        }
    }

    /// <summary>
    /// Marks each element as owned by this toggler before Setup runs; unlike Setup, this pass does
    /// not skip null entries.
    /// </summary>
    private void Awake()
    {
        room = GetComponentInParent<ProceduralRoom>();
        walls.ForEach(x => x.SetControlledBySpecificWallToggle());
        pillars.ForEach(x => x.SetControlledBySpecificWallToggle());
        furniture.ForEach(x => x.SetControlledBySpecificWallToggle());
    }
}
