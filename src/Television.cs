/*
 * Can make this TV cursed. MakeCursedTv spawns a cursed TV enemy, parents it here, zeroes its
 * transform and passes the pack id to its spawner. Hack_RemoveCursedTv destroys that enemy if it
 * is present and clears IsCursed.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Television : MonoBehaviour
{
    public GameObject tvStaticGo;

    private GameObject cursedTvGo;

    public bool IsCursed { get; private set; }

    public void MakeCursedTv(int packId)
    {
        IsCursed = true;

        cursedTvGo = EnemySpawner.instance.SpawnEnemyGameObject(EnemyMinionType.CursedTv);
        cursedTvGo.transform.SetParent(transform);
        cursedTvGo.transform.ZeroOut();
        cursedTvGo.GetComponent<CursedTvSpawner>().SetPackId(packId);
    }

    public void Hack_RemoveCursedTv()
    {
        if(cursedTvGo != null)
        {
            Destroy(cursedTvGo);
        }

        IsCursed = false;
    }
}
