/*
 * Shows a set of walls, pillars, furniture and plain objects while the player is inside this
 * trigger, and hides them when the player leaves. Awake marks the listed pieces as controlled by
 * this toggler, and Setup drops destroyed entries and hides everything. A marker instance can find
 * walls with GetAllWallsUnderBox and pass them to Init. Init then puts a toggler on another
 * transform, with a trigger if that transform has no collider, for those walls.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class RoomSpecificWallToggler : MonoBehaviour
{
    public List<ProceduralWall> walls = new List<ProceduralWall>();
    public List<ProceduralPillar> pillars = new List<ProceduralPillar>();
    public List<ProceduralFurniture> furniture = new List<ProceduralFurniture>();
    public List<GameObject> gos = new List<GameObject>();

    private ProceduralRoom room;

    public void Setup()
    {
        // Dropping nulls keeps later Show calls off destroyed references; this pass then starts
        // every piece hidden.
        walls.RemoveAll(x => x == null);
        pillars.RemoveAll(x => x == null);
        furniture.RemoveAll(x => x == null);
        gos.RemoveAll(x => x == null);

        walls.ForEach(x => x.Show(false, false));
        pillars.ForEach(x => x.Show(false));
        furniture.ForEach(x => x.Show(false, false));
        gos.ForEach(x => x.SetActive(false));
    }

    /// <summary>
    /// The walls whose position lies in the box around this toggler's centre, with the given half
    /// size and turned by the given rotation.
    /// </summary>
    public List<ProceduralWall> GetAllWallsUnderBox(Vector3 halfSize, Quaternion rotation)
    {
        Collider box = GetComponent<Collider>();
        // Without a collider the box is centred on the transform position.
        Vector3 center = box != null ? box.bounds.center : transform.position;
        Quaternion toBox = Quaternion.Inverse(rotation);
        List<ProceduralWall> wallsUnderBox = new List<ProceduralWall>();
        // Every wall in the scene is tested, and only its position, not its extent.
        foreach (ProceduralWall wall in FindObjectsOfType<ProceduralWall>())
        {
            // Moves the wall position into the box's frame so the test is a plain per-axis
            // comparison. Example: rotation 90° about Y and halfSize (1,1,4); a wall 3 units along
            // world X becomes local (0,0,3), which is inside.
            Vector3 local = toBox * (wall.transform.position - center);
            if (Mathf.Abs(local.x) <= halfSize.x && Mathf.Abs(local.y) <= halfSize.y && Mathf.Abs(local.z) <= halfSize.z)
            {
                wallsUnderBox.Add(wall);
            }
        }
        return wallsUnderBox;
    }

    /// <summary>
    /// This object only marks the area and is removed after Init, so the toggling moves to
    /// toggleParent: it gets a toggler for the walls found, with a trigger the size of this box
    /// when it has no collider of its own, and the walls start hidden.
    /// </summary>
    public void Init(List<ProceduralWall> wallsUnderBox, Transform toggleParent)
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null && toggleParent.GetComponent<Collider>() == null)
        {
            BoxCollider trigger = toggleParent.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // Same world centre as this box, expressed in toggleParent's local space.
            trigger.center = toggleParent.InverseTransformPoint(transform.TransformPoint(box.center));
            // World size is this box's size times its lossy scale, divided by the parent's lossy
            // scale, with Abs keeping the result positive for negative scales. Example: size 2,
            // own scale 3, parent scale 1.5 gives 4.
            Vector3 worldSize = Vector3.Scale(box.size, transform.lossyScale);
            Vector3 parentScale = toggleParent.lossyScale;
            trigger.size = new Vector3(Mathf.Abs(worldSize.x / parentScale.x), Mathf.Abs(worldSize.y / parentScale.y), Mathf.Abs(worldSize.z / parentScale.z));
        }

        // An existing toggler is reused, so repeated calls add to one list, and Setup hides
        // everything in it.
        RoomSpecificWallToggler toggler = toggleParent.gameObject.GetOrAddComponent<RoomSpecificWallToggler>();
        toggler.walls.AddRange(wallsUnderBox);
        wallsUnderBox.ForEach(x => x.SetControlledBySpecificWallToggle());
        toggler.Setup();
    }

    void OnTriggerEnter(Collider coll)
    {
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

    private void Awake()
    {
        room = GetComponentInParent<ProceduralRoom>();
        walls.ForEach(x => x.SetControlledBySpecificWallToggle());
        pillars.ForEach(x => x.SetControlledBySpecificWallToggle());
        furniture.ForEach(x => x.SetControlledBySpecificWallToggle());
    }
}
