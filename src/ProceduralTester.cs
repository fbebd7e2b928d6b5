/*
 * Holds two ProceduralRoom references set in the Inspector, with no behavior.
 */
using UnityEngine;


public class ProceduralTester : MonoBehaviour {

    public ProceduralRoom room1;
    public ProceduralRoom room2;


    

}
