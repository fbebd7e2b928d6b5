/*
 * When a collider tagged as the player enters this trigger, asks the room generator singleton to
 * show the interior visuals for each listed room type and passes the furniture flag along. Each
 * instance adds itself to the static AllTriggers list on Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class ProceduralTriggerInteriorRoomVisuals : MonoBehaviour {

    public static List<ProceduralTriggerInteriorRoomVisuals> AllTriggers = new List<ProceduralTriggerInteriorRoomVisuals>();

    public List<ProceduralRoomType> proceduralRoomTypes;

    public bool turnOnFurniture;
    

	void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag (Tags.Player))
		{
            foreach(ProceduralRoomType rt in proceduralRoomTypes)
            {
                Singleton<ProceduralRoomGenerator>.instance.ShowInsideVisualsOfRoomType(rt, turnOnFurniture);
            }
			
		}

	}

    void Awake()
    {
        AllTriggers.Add(this);
    }

}
