/*
 * Loads every ClueStats asset under Config/Clues and splits them into clues grouped by family,
 * evidence entries kept as ingredients, and items. Within each family, clues are ordered by that
 * family's sub-type and given keywords in turn from the family's journal description. Callers then
 * draw random entries. Ingredient and clue draws record their picks in the used lists, so later
 * ingredient draws prefer unused entries and later clue draws require them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClueConfig
{
	private Dictionary<ClueFamilyType, List<ClueStats>> allClueStats = new Dictionary<ClueFamilyType, List<ClueStats>>();
	private List<ClueStats> allIngredientStats = new List<ClueStats>();
	private List<ClueStats> allItemStats = new List<ClueStats>();

	/// <summary>
	/// These lists record every handed-out pick; this class never clears them, so uniqueness lasts
	/// for the lifetime of the instance.
	/// </summary>
	private List<ClueStats> usedClueStats = new List<ClueStats>();
	private List<ClueStats> usedIngredientStats = new List<ClueStats>();

	public ClueConfig()
	{
		//Load all clue stats
		ClueStats[] loadedClueStats = Resources.LoadAll<ClueStats>("Config/Clues");

		//Setup dictionaries and lists
		foreach (ClueStats loadedStat in loadedClueStats)
		{
			if (loadedStat.ClueType == ClueType.Clue)
			{
				if (!allClueStats.ContainsKey(loadedStat.FamilyType))
				{
					allClueStats[loadedStat.FamilyType] = new List<ClueStats>();
				}
				// Writes onto the loaded asset itself; Random.Range with ints excludes the upper
				// bound, so the value is a whole number from 0 to 359.
				loadedStat.RandomRotation = Random.Range(0, 360);
				allClueStats[loadedStat.FamilyType].Add(loadedStat);
			}
			else if (loadedStat.ClueType == ClueType.Evidence)
			{
				allIngredientStats.Add(loadedStat);
			}
			else if (loadedStat.ClueType == ClueType.Item)
			{
				allItemStats.Add(loadedStat);
			}
		}

		//Sort stats by type
		foreach (ClueFamilyType clueFamilyType in System.Enum.GetValues(typeof(ClueFamilyType)))
		{
			if (clueFamilyType == ClueFamilyType.Blood)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.BloodClueType).ToList();
			}
			else if (clueFamilyType == ClueFamilyType.Ectoplasm)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.EctoplasmClueType).ToList();
			}
			else if (clueFamilyType == ClueFamilyType.Evp)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.EvpClueType).ToList();
			}
			else if (clueFamilyType == ClueFamilyType.Pathology)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.PathologyClueType).ToList();
			}
			else if (clueFamilyType == ClueFamilyType.Structural)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.StructuralClueType).ToList();
			}
			else if (clueFamilyType == ClueFamilyType.Symbol)
			{
				allClueStats[clueFamilyType] = allClueStats[clueFamilyType].OrderBy(cs => cs.SymbolClueType).ToList();
			}

			int i = 0;
			// First throws if the family has no description entry, and the i % 5 cycle reads
			// indices 0 to 4, so the keyword list needs at least five entries. For example, the
			// sixth clue (i = 5) gets keyword 0 again.
			List<string> clueKeyWords = ClueConfigs.so.JournalClueTypeDescriptions.First(x => x.ClueFamilyType == clueFamilyType).KeyWords;
			foreach (ClueStats cs in allClueStats[clueFamilyType])
			{
				cs.Keyword = clueKeyWords[i % 5];
				i++;
			}
		}
	}

	public List<ClueStats> GetAllClueStats()
	{
		List<ClueStats> clueStats = new List<ClueStats>();
		// Builds a new flat list across all families, in dictionary order.
		foreach (List<ClueStats> list in allClueStats.Values)
		{
			clueStats.AddRange(list);
		}
		return clueStats;
	}

	public List<ClueStats> GetAllClueStats(ClueFamilyType clueFamilyType)
	{
		// Returns the stored list itself, not a copy.
		return allClueStats[clueFamilyType];
	}

	public ClueStats GetRandomUniqueIngredient(InvestigationClueType investigationClueType)
	{
		ClueStats ingredient = null;

		//Check for if parabolic mic type
		if (investigationClueType == InvestigationClueType.ParabolicMic)
		{
			// Prefers EVP evidence not yet used, matching used entries by IsEqual rather than by
			// reference.
			List<ClueStats> available = allIngredientStats.Where(x => x.IsEvpEvidence && !usedIngredientStats.Exists(used => used.IsEqual(x))).ToList();
			if (available.Count > 0)
			{
				ingredient = available.RandomElement();
			}
			else
			{
				// Once all EVP evidence is used, any entry may repeat; with three EVP entries, the
				// fourth call returns one of the three again.
				ingredient = allIngredientStats.Where(x => x.IsEvpEvidence).ToList().RandomElement();
			}
		}
		else
		{
			List<ClueStats> available = allIngredientStats.Where(x => !x.IsEvpEvidence && !usedIngredientStats.Exists(used => used.IsEqual(x))).ToList();
			if (available.Count > 0)
			{
				ingredient = available.RandomElement();
			}
			else
			{
				ingredient = allIngredientStats.Where(x => !x.IsEvpEvidence).ToList().RandomElement();
			}
		}

		// The pick is recorded even when it is a repeat.
		usedIngredientStats.Add(ingredient);
		return ingredient;
	}

	public ClueStats GetItem(ClueItemType clueItemType)
	{
		// First throws when no item has that type.
		return allItemStats.First(x => x.ClueItemType == clueItemType);
	}

	public ClueStats GetRandomItem()
	{
		return allItemStats.RandomElement();
	}

	public ClueStats GetUniqueClueStat(ClueFamilyType familyType)
	{
		List<ClueStats> availableStats = new List<ClueStats>();
		foreach (ClueStats clsStats in allClueStats[familyType])
		{
			if (!usedClueStats.Exists(stats => stats.IsEqual(clsStats)))
			{
				availableStats.Add(clsStats);
			}
		}

		// Random.Range excludes the upper bound, which keeps the index inside the list. Once every
		// clue of the family has been used, the list is empty and indexing it throws, so callers
		// must not draw more clues than the family holds.
		int randomIndex = Random.Range(0, availableStats.Count);
		usedClueStats.Add(availableStats[randomIndex]);
		return availableStats[randomIndex];
	}

	public List<ClueStats> GetClueStatsOptions(ClueFamilyType familyType)
	{
		List<ClueStats> options = new List<ClueStats>();
		foreach (ClueStats clsStats in allClueStats[familyType])
		{
			// Keeps the first clue of each name type in sorted order and drops later matches.
			if (!options.Exists(clue => clue.MatchesNameType(clsStats)))
			{
				options.Add(clsStats);
			}
		}
		return options;
	}
}
