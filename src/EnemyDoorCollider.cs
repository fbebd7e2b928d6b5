/*
 * Opens doors for the parent Enemy as its trigger passes through them, then opens the same door
 * again after a random 1 to 2 second delay unless the enemy leaves that door first. OnTriggerEnter
 * records the door and restarts the timer coroutine, OnTriggerExit stops it, and TimerCo reads the
 * recorded door when it ends.
 */
using UnityEngine;
using System.Collections;

public class EnemyDoorCollider : MonoBehaviour
{
    private Enemy enemy;
    private DoorObject lastEnteredDoor;

    private float timeoutTimer;
    private bool countTimer;

    Coroutine timerCoroutine;


    void Awake()
    {
        enemy = GetComponentInParent<Enemy>();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Doors))
        {
            DoorObject doorObject = coll.gameObject.GetComponentInParent<DoorObject>();
            if (doorObject && !doorObject.IsLockedByKey())
            {
                // Doors are forced only while the enemy is in an attacking node or the door has
                // already been opened, and key-locked doors are skipped above.
                if (enemy.isInAttackingNode || doorObject.HasBeenOpened())
                {
                    doorObject.ForceDoorOpenByEnemy(transform, enemy, false);

                    lastEnteredDoor = doorObject;

                    if (timerCoroutine != null)
                        StopCoroutine(timerCoroutine);

                    timerCoroutine = StartCoroutine(TimerCo(Random.Range(1, 2f)));
                }
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Doors))
        {
            DoorObject doorObject = coll.gameObject.GetComponentInParent<DoorObject>();
            if (doorObject && doorObject == lastEnteredDoor)
            {
                if (timerCoroutine != null)
                    StopCoroutine(timerCoroutine);
            }
        }
    }

    IEnumerator TimerCo(float randomTime)
    {
        float elapsedTime = 0;
        while (elapsedTime < randomTime)
        {
            // Counts fixed-step time, so the delay follows physics steps rather than frames.
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        if (lastEnteredDoor != null)
            lastEnteredDoor.ForceDoorOpenByEnemy(transform, enemy, false);
    }
}
