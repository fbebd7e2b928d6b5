/*
 * Journal entry data for one minion type: its name, species, abilities, text and image, with no
 * logic.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Journal/Critter Stats")]
public class JournalCritterStats : ScriptableObject
{
	public EnemyMinionType minionType;

	public string name;
	public string species;
	public string abilities;

	[Multiline] public string preface;
	[Multiline] public string description;

	public Sprite image;
}
