/*
 * Asks ClueController to create a forced clue at this object's transform. Setup does this unless
 * useManualSetup is set, in which case ManualSetup must be called instead. A random family may be
 * any enum value, and the stats are a random override or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ForceClue : MonoBehaviour {

	public bool useManualSetup = false;

	public List<ClueStats> overrideClueStats = null;
	public InvestigationClueType investigationClueType;
	public bool useRandomFamilyType;
	public ClueFamilyType clueFamilyType;

	public void Setup() {
		if( !useManualSetup ) {
			CreateClue();
		}
	}
	
	public void ManualSetup() {
		CreateClue();
	}
	
	private void CreateClue() {
		if( useRandomFamilyType ) {
			var enumValues = (ClueFamilyType[]) System.Enum.GetValues( typeof( ClueFamilyType ) );
			clueFamilyType = enumValues.ToList().RandomElement();
		}

		ClueStats clueStats = null;

		if( overrideClueStats != null && overrideClueStats.Count > 0 ) {
			clueStats = overrideClueStats.RandomElement();
		}

		ClueController.instance.CreateForcedClue( transform, investigationClueType, clueFamilyType, clueStats );
	}
}
