/*
 * Runs a test bed driven by the middle mouse button. Awake gives each child enemy a controller.
 * Clicking an enemy whose behaviour tree is running kills it with huge damage. Clicking a dormant
 * one enables its tree and hides the other controllers' enemies; ShowAllEnemies, called after each
 * respawn, shows them again.
 */
using NodeCanvas.BehaviourTrees;
using UnityEngine;

public class TestBedEnemySpawner : MonoBehaviour {
    public void ShowAllEnemies() {
        // Including inactive objects reaches controllers whose enemies are hidden.
        foreach(TestBedEnemyController tbec in transform.GetComponentsInChildren<TestBedEnemyController>(true)) {
            tbec.ShowEnemy(true);
        }
    }

    private void Awake() {
        foreach(Enemy enemy in transform.GetComponentsInChildren<Enemy>()) {
            TestBedEnemyController tbec = enemy.gameObject.AddComponent<TestBedEnemyController>();
            tbec.Setup(this);
        }
    }

    private void Update() {
        if(Input.GetMouseButtonDown(2)) {
            RaycastHit raycastHit = Singleton<CameraController>.instance.GetMouseOverGameObject();
            // A hit equal to a default RaycastHit is treated as nothing under the mouse.
            if(!raycastHit.Equals(new RaycastHit())) {
                Enemy hitEnemy = raycastHit.transform.GetComponentInChildren<Enemy>();
                if(hitEnemy == null) {
                    // Searching down and then up the hierarchy finds the enemy whether the
                    // collider sits on a child or a parent object.
                    hitEnemy = raycastHit.transform.GetComponentInParent<Enemy>();
                }
                if(hitEnemy != null) {
                    if(hitEnemy.GetComponent<BehaviourTreeOwner>().enabled == true) {
                        hitEnemy.TakeDamage(9999999f, 0f, new RaycastHit(), Vector3.zero, false, true);
                    }
                    else {
                        foreach(TestBedEnemyController tbec in transform.GetComponentsInChildren<TestBedEnemyController>(true)) {
                            Enemy nextCheckEnemy = tbec.GetComponentInChildren<Enemy>(true);
                            // Controllers match the clicked enemy by shared stats: a match enables
                            // the clicked enemy's tree, and every other controller's enemy is
                            // hidden.
                            if(nextCheckEnemy.enemyStats == hitEnemy.enemyStats) {
                                hitEnemy.GetComponentInChildren<BehaviourTreeOwner>().enabled = true;
                            }
                            else {
                                tbec.ShowEnemy(false);
                            }
                        }
                    }

                }

            }
        }
    }
}
