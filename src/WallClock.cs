/*
 * Marks a wall clock as cursed by spawning a cursed-clock enemy object, parenting it to the clock,
 * resetting it with ZeroOut and passing it the pack id; Hack_RemoveCursedClock destroys that child
 * and clears the flag.
 */
using UnityEngine;

public class WallClock : MonoBehaviour {
    public bool IsCursed { get; private set; }

    private GameObject cursedClockGo;

    public void MakeCursedClock(int packId) {
        IsCursed = true;

        cursedClockGo = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType.CursedClock);
        cursedClockGo.transform.SetParent(transform);
        cursedClockGo.transform.ZeroOut(true);
        cursedClockGo.GetComponent<CursedClockSpawner>().SetPackId(packId);

    }
    public void Hack_RemoveCursedClock() {
        if (cursedClockGo != null) {
            Destroy(cursedClockGo);
        }
        IsCursed = false;
    }
}
