/*
 * An empty ScriptableObject whose asset instances serve only as identity keys for effects.
 */
using UnityEngine;

public class FxEvent : ScriptableObject
{

}
