/*
 * Teleports a spawned, non-boss enemy to a random spot in the house, one unit up, when it touches
 * a collider tagged as the fall-through-floor catcher while it has a Target. Setup must run before
 * any trigger fires, teleports are at least one second apart, and BloodCrawlers are ignored for
 * two seconds after spawning.
 */
using UnityEngine;

public class EnemyFallThroughFloorFailSafeCollider : MonoBehaviour
{
    private Enemy enemy;

    private float teleportToNewPositionTimer;

    public void Setup (Enemy enemy)
    {
        this.enemy = enemy;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (enemy.enemyStats.IsBossEnemy() || !enemy.hasEnemySpawned)
            return;

        if (!enemy.enemyStats.IsBossEnemy() && ((MinionEnemyStats)enemy.enemyStats).minionType == EnemyMinionType.BloodCrawler)
            if (enemy.timeThatEnemySpawned + 2f >= Time.time)
                return;

        if (teleportToNewPositionTimer < Time.time && enemy.blackboard.GetValue<GameObject>("Target") != null)
        {
            if (coll.CompareTag(Tags.EnemyFallThroughFloorCollider))
            {
                enemy.transform.position = RoomController.instance.GetRandomPositionInHouseUsingCircle(0.75f, 9, 15);
                enemy.transform.position += Vector3.up;

                teleportToNewPositionTimer = Time.time + 1;
            }
        }
    }
}
