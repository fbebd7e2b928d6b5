/*
 * At Start, turns its object into a level item: adds a ClueMono, adds then removes
 * AddMeToRoomInfo, and applies clueStats.
 */
using UnityEngine;

public class ItemCreator : MonoBehaviour
{
    public ClueStats clueStats;

    public ClueMono clueMono { get; private set; }

    void Start()
    {
        clueMono = gameObject.AddComponent<ClueMono> ();

        AddMeToRoomInfo temp = clueMono.gameObject.AddComponent<AddMeToRoomInfo> ();
        if (temp != null)
            Destroy (temp);
        
        //level item
        clueMono.SetAsLevelItem(clueStats);
    }
}
