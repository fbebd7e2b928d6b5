/*
 * Requests a new clue each time this component is enabled. The family is either the inspector
 * value or a random enum value not in excludedFamilyTypes. The stats are a random pick from
 * overrideClueStats, or null when that list is empty, and ClueController builds the clue in a
 * coroutine run on this component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CreateRandomClueActivator : MonoBehaviour {

	public List<ClueStats> overrideClueStats = null;
	public InvestigationClueType investigationClueType;
	public bool useRandomFamilyType;
	public List<ClueFamilyType> excludedFamilyTypes;
	public ClueFamilyType clueFamilyType;

	void OnEnable() {
		CreateClue();
	}
	
	private void CreateClue() {
		if( useRandomFamilyType ) {
			var enumValues = (ClueFamilyType[]) System.Enum.GetValues( typeof( ClueFamilyType ) );
			clueFamilyType = enumValues.Where( x => !excludedFamilyTypes.Exists( familyType => x == familyType ) ).ToList().RandomElement();
		}

		ClueStats clueStats = null;

		if( overrideClueStats != null && overrideClueStats.Count > 0 ) {
			clueStats = overrideClueStats.RandomElement();
		}

		StartCoroutine( ClueController.instance.CreateRandomClueOnFlyCo( investigationClueType, clueFamilyType, clueStats ) );	
	}
}
