/*
 * Static config registries that stay null until Setup runs; each Setup call builds fresh
 * instances, which reload their assets.
 */
using UnityEngine;

public class ConfigData : Singleton<ConfigData>
{
	//Stats
	public static WeaponConfig weaponConfig = null;
	public static EnemyConfig enemyConfig = null;
	public static ClueConfig clueConfig = null;
	public static SurfaceInfoConfig surfaceInfoConfig = null;

	public void Setup()
	{
		weaponConfig = new WeaponConfig();
		enemyConfig = new EnemyConfig();
		clueConfig = new ClueConfig();
		surfaceInfoConfig = new SurfaceInfoConfig();
	}
}
