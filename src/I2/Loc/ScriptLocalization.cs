/*
 * Static accessors for localized strings. Get passes every option unchanged to
 * LocalizationManager.GetTranslation. Each property looks up the term spelled exactly like its own
 * name on every read, so the returned text follows whatever language is current at that moment.
 */
using UnityEngine;

namespace I2.Loc
{
public static class ScriptLocalization
{
public static string Get( string Term , bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers=true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null )
{
	return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
}
public static string player_rank_adept_scout { get {return Get ("player_rank_adept_scout" );}}
public static string player_rank_elite_hunter { get {return Get ("player_rank_elite_hunter" );}}
public static string player_rank_elite_scout { get {return Get ("player_rank_elite_scout" );}}
public static string player_rank_hunter { get {return Get ("player_rank_hunter" );}}
public static string player_rank_scout { get {return Get ("player_rank_scout" );}}
public static string player_rank_ultimate_hunter { get {return Get ("player_rank_ultimate_hunter" );}}
public static string player_inventory_reputation_count { get {return Get ("player_inventory_reputation_count" );}}
}
}
