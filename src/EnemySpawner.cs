/*
 * Instantiates enemy prefabs at the world origin with no rotation and picks the prefab from
 * Prefabs.instance by enemy type. Boss types go through SpawnEnemy, which also finds the Enemy
 * component in the new object's children and sets it up with the boss stats from ConfigData.
 * Minion types go through SpawnEnemyGameObject, which returns the bare GameObject and leaves any
 * setup and placement to the caller. A type with no mapping throws a UnityException instead of
 * spawning anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemySpawner : Singleton<EnemySpawner>
{
    public Enemy SpawnEnemy(EnemyType enemyType)
    {
        GameObject enemyGo = (GameObject)Instantiate(GetEnemyPrefabFromType(enemyType), Vector3.zero, Quaternion.identity);
        Enemy enemy = enemyGo.GetComponentInChildren<Enemy>();
        if (enemy == null)
            enemy = enemyGo.GetComponentInChildren<Enemy>();

        // Stats are looked up by the same enemy type that chose the prefab.
        BossEnemyStats enemyStats = ConfigData.enemyConfig.GetBossEnemyStats(enemyType);

        enemy.Setup(enemyStats);
        return enemy;
    }

    public GameObject SpawnEnemyGameObject (EnemyMinionType enemyMinionType)
    {
        GameObject spawnedEnemyGo = (GameObject)Instantiate(GetEnemyMinionPrefabFromType(enemyMinionType), Vector3.zero, Quaternion.identity);

        // The spawned name is logged only while HazardController's debugSpawns flag is on.
        if (HazardController.instance.debugSpawns)
            Debug.Log("Spawned: " + spawnedEnemyGo.name);

        return spawnedEnemyGo;
    }

    /// <summary>
    /// Maps a boss type to its prefab. Several types share a case group and return the same prefab,
    /// and an unlisted value throws instead of returning null.
    /// </summary>
    private GameObject GetEnemyPrefabFromType(EnemyType enemyType)
    {
        switch (enemyType)
        {
            case EnemyType.Banshee:
                return Prefabs.instance.Banshee;
            case EnemyType.Kelpie:
                return Prefabs.instance.Kelpie;
            case EnemyType.Nightmare:
                return Prefabs.instance.Nightmare;
            case EnemyType.Shadow:
                return Prefabs.instance.Shadow;
            case EnemyType.Lamia:
            case EnemyType.Leviathan:
            case EnemyType.Gargoyles:
            case EnemyType.Itzanma:
                return Prefabs.instance.Banshee;

            case EnemyType.Werewolf:
            case EnemyType.Changling:
            case EnemyType.Nosferatu:
            case EnemyType.Wendigo:
                return Prefabs.instance.Banshee;
            default:
                throw new UnityException("Couldn't find the enemy prefab with type: " + enemyType.ToString());
        }
    }

    /// <summary>
    /// Maps a minion type to its prefab. Several types return prefabs named as spawners, and an
    /// unlisted value throws.
    /// </summary>
    private GameObject GetEnemyMinionPrefabFromType(EnemyMinionType enemyMinionType)
    {
        switch (enemyMinionType)
        {
            case EnemyMinionType.Ghoul:
                return Prefabs.instance.Ghoul;
            case EnemyMinionType.Spider:
                return Prefabs.instance.Spider;
            case EnemyMinionType.WallPainting:
                return Prefabs.instance.CursedWallPainting;

            case EnemyMinionType.CursedClock:
                return Prefabs.instance.CursedWallClock;
                
            case EnemyMinionType.CreakingDoor:
                // The tutorial variant is chosen when either the scene recorded by GameController
                // or the active Unity scene is Tutorial3, so either source alone is enough to pick
                // it.
                if (GameController.LoadedSceneName == SceneName.Tutorial3 || SceneManager.GetActiveScene().name == SceneName.Tutorial3.ToString())
                    return Prefabs.instance.Tutorial3CreakingDoorSpawner;

                return Prefabs.instance.CreakingDoorSpawner;

            case EnemyMinionType.FurnitureThrower:
            case EnemyMinionType.FurnitureThrowerx1:
            case EnemyMinionType.FurnitureThrowerx2:
                // The three thrower types share one case and branch here: FurnitureThrowerx1 gives
                // FurnitureThrower_1x, FurnitureThrowerx2 gives FurnitureThrower_2x, and plain
                // FurnitureThrower falls through to the default thrower prefab.
                if (enemyMinionType == EnemyMinionType.FurnitureThrowerx1)
                {
                    return Prefabs.instance.FurnitureThrower_1x;
                }
                else if (enemyMinionType == EnemyMinionType.FurnitureThrowerx2)
                {
                    return Prefabs.instance.FurnitureThrower_2x;
                }
                return Prefabs.instance.FurnitureThrower;
            case EnemyMinionType.GroundHand:
                return Prefabs.instance.GroundHandSpawner;
            case EnemyMinionType.CursedTv:
                return Prefabs.instance.CursedTvSpawner;
            case EnemyMinionType.CursedLightsShadowBeast:
                return Prefabs.instance.CursedLightsShadowBeastSpawner;
            case EnemyMinionType.InfestedCorpse:
                return Prefabs.instance.InfestedCorpse;
            case EnemyMinionType.ParasiticCorpse:
            case EnemyMinionType.ParasiticCorpsex1:
                // ParasiticCorpsex1 gets the single-corpse prefab, and plain ParasiticCorpse gets
                // the standard one.
                if (enemyMinionType == EnemyMinionType.ParasiticCorpsex1)
                    return Prefabs.instance.ParasiticCorpseSingle;

                return Prefabs.instance.ParasiticCorpse;
            case EnemyMinionType.DoorMimic:
                return Prefabs.instance.DoorMimicSpawner;
            case EnemyMinionType.Tentacle:
                return Prefabs.instance.TentacleSpawner;
            case EnemyMinionType.Tentaclex2:
                return Prefabs.instance.TentacleSpawner_2x;
            case EnemyMinionType.Spiderling:
                return Prefabs.instance.Spiderling;
            case EnemyMinionType._SpiderlingPackSpawner:
                return Prefabs.instance.SpiderlingPackSpawner;
            case EnemyMinionType.BloodCrawler:
                return Prefabs.instance.BloodCrawler;
            default:
                 throw new UnityException("Couldn't find the enemy minion prefab with type: " + enemyMinionType.ToString());
        }

     
    }
}
