/*
 * Loads clue and critter-journal configuration from Resources and answers lookups on it. Init must
 * run before any lookup. It sets the static so instance and fills both lists. It throws on a clue
 * stat whose id is blank or repeated, and only after that check does it load the critter entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
[CreateAssetMenu(menuName = "Clues/Clue Config" )]
public class ClueConfigs : ScriptableObject {

	public List<JournalClueTypeDescriptions> JournalClueTypeDescriptions;
	public List<EnemyMinionType> JournalCritterEntries;

	public static ClueConfigs so { get; private set; }
	public List<ClueStats> allClueStats { get; private set; }
	public List<JournalCritterStats> allJournalCritterStats { get; private set; }


	public void Init() {
		so = Resources.Load<ClueConfigs>( "Config/Clues/ClueConfig" );

		allClueStats = Resources.LoadAll<ClueStats>( "Config/Clues/" ).ToList();

		foreach( var stat in allClueStats ) {
			if( stat.id == null || stat.id.Length == 0 ) {
				throw new UnityException( "Found Skill Upgrade Stat SO with blank id: " + stat.name );
			}

			int count = 0;

			// Each stat is compared with every stat, itself included, so a unique id counts 1 and
			// the second match throws; the check grows with the square of the stat count.
			foreach( var clue in allClueStats ) {
				if( stat.id == clue.id ) {
					count++;

					if( count > 1 ) {
						throw new UnityException( "You have a duplicate Clue Stat SO id: " + stat.name + " = " + clue.name );
					}
				}
			}
		}

		allJournalCritterStats = Resources.LoadAll<JournalCritterStats>( "Config/Journal/Critters" ).ToList();
	}

	public bool HasJournalEntryForCritter( EnemyMinionType minionType ) {
		return allJournalCritterStats.Exists( x => x.minionType == minionType );
	}

	/// <summary>
	/// First throws when nothing matches, so callers use HasJournalEntryForCritter beforehand.
	/// </summary>
	public JournalCritterStats GetJournalEntryForCritter( EnemyMinionType minionType ) {
		return allJournalCritterStats.First( x => x.minionType == minionType );
	}
}
