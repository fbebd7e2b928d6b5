/*
 * Clue asset carrying its type and family sub-types, display text and sprites, sell value and
 * bonus stat type.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Clue/Clue Stats")]
public class ClueStats : ScriptableObject
{
	//Type
	public ClueType ClueType;
	public ClueFamilyType FamilyType;
	public EvpClueType EvpClueType;
	public SymbolClueType SymbolClueType;
	public BloodClueType BloodClueType;
	public EctoplasmClueType EctoplasmClueType;
	public PathologyClueType PathologyClueType;
	public StructuralClueType StructuralClueType;
	public ClueEvidenceType ClueEvidenceType;
	public ClueItemType ClueItemType;

	//Base stats
	public string id;
	public string Name;
	public string Description;
	/// <summary>
	/// ClueConfig overwrites Keyword and RandomRotation on the loaded asset at startup.
	/// </summary>
	public string Keyword;
	public Sprite PickupSprite;
	public Sprite SketchSprite;
	public Sprite IconSprite;
	public int SellValue;
	public bool IsEvpEvidence;
	public float RandomRotation;

	//Bonus stats
	public JournalClueBonusStatType ClueBonusStatType;

	/// <summary>
	/// Identity rests on id alone, so two assets with the same id are equal whatever their other
	/// fields hold.
	/// </summary>
	public bool IsEqualTo(ClueStats clueStats)
	{
		return id == clueStats.id;
	}
}
