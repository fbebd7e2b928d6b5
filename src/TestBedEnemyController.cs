/*
 * Keeps one live copy of a test-bed enemy and respawns it. Setup hides the authored enemy, or a
 * shadow beast's parent object, and keeps it as the template. SpawnEnemy clones the template,
 * strips the clone's controller, activates it and subscribes to its death. One second after a
 * death the clone is destroyed, a fresh one spawns, and the spawner shows every enemy again.
 */
using NodeCanvas.BehaviourTrees;
using UnityEngine;

public class TestBedEnemyController : MonoBehaviour {
    private TestBedEnemySpawner rpgEnemySpawner;
    private Enemy startEnemy;
    private GameObject currentEnemyGo;

    public void Setup(TestBedEnemySpawner rpgEnemySpawner) {
        this.rpgEnemySpawner = rpgEnemySpawner;
        Enemy enemy = GetComponentInChildren<Enemy>();
        startEnemy = enemy;
        // A shadow beast is hidden and cloned at its parent object, so the whole parent goes with
        // it; the cast requires minion stats.
        if(((MinionEnemyStats)enemy.enemyStats).minionType == EnemyMinionType.ShadowBeast) {
            startEnemy.transform.parent.gameObject.SetActive(false);
        }
        else {
            startEnemy.gameObject.SetActive(false);
        }

        SpawnEnemy(enemy);
    }

    public void ShowEnemy(bool state) {
        if(currentEnemyGo != null) {
            currentEnemyGo.SetActive(state);
        }
    }

    private void SpawnEnemy(Enemy enemy) {
        if(((MinionEnemyStats)enemy.enemyStats).minionType == EnemyMinionType.ShadowBeast) {
            currentEnemyGo = Instantiate(enemy.transform.parent.gameObject, enemy.transform.parent.gameObject.transform.position, enemy.transform.parent.gameObject.transform.rotation, enemy.transform.parent.gameObject.transform.parent);
        }
        else {
            currentEnemyGo = Instantiate(enemy.gameObject, enemy.transform.position, enemy.transform.rotation, enemy.transform.parent);
        }
        // The template carries this controller because the spawner added it there, so each clone
        // drops its copy and the spawner's searches find only the originals.
        if(currentEnemyGo.GetComponentInChildren<TestBedEnemyController>() != null) {
            Destroy(currentEnemyGo.GetComponentInChildren<TestBedEnemyController>());
        }
        currentEnemyGo.SetActive(true);
        // Like the dev panel's spawns, the test bed's enemies share a pack id the hazard controller
        // counts, which a kill looks up.
        currentEnemyGo.GetComponentInChildren<Enemy>().SetPackId(10000);
        // This subscription is what drives the respawn loop.
        currentEnemyGo.GetComponentInChildren<Enemy>().OnDeath += OnDeath;
    }

    private void OnDeath() {
        // The null check covers a clone that is already gone when the delay ends.
        Singleton<GameController>.instance.ExecuteAfter(1f, () => {
            if(currentEnemyGo != null) {
                Destroy(currentEnemyGo);
            }
            SpawnEnemy(startEnemy);
            rpgEnemySpawner.ShowAllEnemies();
        } );
    }
}
