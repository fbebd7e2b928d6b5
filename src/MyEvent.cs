/*
 * Empty asset type, created from the Events menu and passed to PlayEvent.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Events/Generic Event")]
public class MyEvent : ScriptableObject
{
    
}
