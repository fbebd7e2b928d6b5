/*
 * Node Canvas action that spawns a random number of enemies near its agent over time. OnExecute
 * starts SpawnCo on the GameController and stops any earlier run first. SpawnCo picks a count from
 * minSpawn to maxSpawn inclusive, waits a random delay, then instantiates spawnPrefab once every
 * spawnRate seconds. Each enemy gets a pack id, and the agent and enemy are recorded in the shared
 * static AllSpawnerOwners list. When minion tracking is on, the enemyMinionsAlive blackboard
 * variable stays true until every spawned enemy has raised OnDeath, and the action will not spawn
 * again while any remain.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

#pragma warning disable 109

namespace NodeCanvas.Tasks.Actions
{
    [Category("Prototype")]
    public class Spawner : ActionTask
    {
        public class SpawnerOwner
        {
            public Transform trans;
            public Enemy enemy;

            public SpawnerOwner(Transform trans, Enemy enemy)
            {
                this.trans = trans;
                this.enemy = enemy;
            }
        }
        /// <summary>
        /// Shared by all Spawner instances; this class only adds entries to it.
        /// </summary>
        public static List<SpawnerOwner> AllSpawnerOwners = new List<SpawnerOwner>();

        public BBParameter<GameObject> spawnPrefab;
        public BBParameter<string> attacherName;

        public BBParameter<int> minSpawn;
        public BBParameter<int> maxSpawn;

        public BBParameter<float> minSpawnDelay;
        public BBParameter<float> maxSpawnDelay;

        public BBParameter<float> spawnRate;

        public BBParameter<bool> enemyMinionsAlive;

        Coroutine spawnCoroutine;
        /// <summary>
        /// Minions still alive from the last spawn: set to the spawn count and lowered by each
        /// OnDeath.
        /// </summary>
        int enemyKillCount;

        protected override void OnExecute()
        {
            // While earlier minions remain alive, the action ends immediately instead of spawning
            // more.
            if (enemyKillCount > 0)
            {
                EndAction();
                return;
            }

            if (spawnCoroutine != null)
                Singleton<GameController>.instance.StopCoroutine(spawnCoroutine);

            spawnCoroutine = Singleton<GameController>.instance.StartCoroutine(SpawnCo());
        }

        IEnumerator SpawnCo()
        {
            // Tracking depends only on whether enemyMinionsAlive reports a refType, not on its
            // current value.
            bool mustKillMinions = enemyMinionsAlive.refType != null;

            // The integer overload of Random.Range excludes the maximum, hence the +1; for
            // example, min 2 and max 4 yields 2, 3 or 4.
            int spawnCount = UnityEngine.Random.Range(minSpawn.value, maxSpawn.value + 1);
            enemyKillCount = mustKillMinions ? spawnCount : 0;

            // The watcher runs on the agent's Enemy component, so it continues after this
            // coroutine and the action have ended.
            if (mustKillMinions)
                agent.GetComponentInChildren<Enemy>().StartCoroutine(CheckAllEnemiesDeadCo());

            // Spawns at the named attacher if one is found, otherwise at the agent, and always at
            // the agent's height.
            var attacherGo = FindAttacher(attacherName.value);
            var spawnPos = attacherGo != null ? attacherGo.position : agent.transform.position;
            spawnPos.y = agent.transform.position.y;

            yield return new WaitForSeconds(UnityEngine.Random.Range(minSpawnDelay.value, maxSpawnDelay.value));

            // One random pack id per batch, shared by every enemy in it unless the blackboard
            // supplies a non-zero PackId.
            int randPackId = UnityEngine.Random.Range(2000, 5000);

            while (spawnCount > 0)
            {
                var go = UnityEngine.Object.Instantiate(spawnPrefab.value, spawnPos, Quaternion.identity);
                var enemy = go.GetComponentInChildren<Enemy>();
                var packId = randPackId;

                if (blackboard.HasValue("PackId"))
                    packId = blackboard.GetValue<int>("PackId");

                // A PackId of 0 falls back to the random batch id.
                enemy.SetPackId(!packId.Equals(0) ? packId : randPackId);
                // This value is written to the spawned enemy's own blackboard, not to this
                // action's.
                enemy.GetComponentInChildren<Blackboard>().SetValue("StandaloneSpawn", false);

                AllSpawnerOwners.Add(new SpawnerOwner(agent.transform, go.GetComponentInChildren<Enemy>()));

                // Each death lowers enemyKillCount by one; when it reaches 0,
                // CheckAllEnemiesDeadCo sets the variable false.
                if (mustKillMinions)
                    enemy.OnDeath += OnEnemyKilled;

                spawnCount--;

                yield return new WaitForSeconds(spawnRate.value);
            }

            spawnCoroutine = null;
            EndAction(true);
        }

        IEnumerator CheckAllEnemiesDeadCo()
        {
            // Writes through the variable name so the blackboard entry itself changes; it then
            // polls once per frame.
            blackboard.SetValue(enemyMinionsAlive.name, true);

            while (enemyKillCount > 0)
                yield return null;

            blackboard.SetValue(enemyMinionsAlive.name, false);
        }

        void OnEnemyKilled()
        {
            enemyKillCount--;
        }

        /// <summary>
        /// Searches the agent and all its descendants, inactive ones included. With duplicate names
        /// the last match in traversal order wins, and null means no match.
        /// </summary>
        public Transform FindAttacher(string attacherName)
        {
            Transform result = null;
            foreach (Transform trans in agent.GetComponentsInChildren<Transform>(true))
            {
                if (trans.name == attacherName)
                    result = trans;
            }
            return result;
        }
    }
}
