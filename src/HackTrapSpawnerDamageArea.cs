/*
 * Holds a damage radius value for other components to read.
 */
using UnityEngine;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion;

public class HackTrapSpawnerDamageArea : MonoBehaviour 
{
	public float damageRadius;
}
