/*
 * Once RoomController reports that rooms are set up, turns the painting, clock or corpse component
 * on this GameObject into its cursed or infested form.
 */
using UnityEngine;

public class ForceEnemy : MonoBehaviour
{
    public ForcedEnemyType enemyType;

    /// <summary>
    /// Shared by all instances. Each conversion takes the current value and then increments it, so
    /// ids run 140, 141, 142 and on.
    /// </summary>
    public static int PackId = 140;

    void Awake()
    {
        RoomController.instance.OnRoomsSetup += OnRoomsSetup;   
    }

    void OnRoomsSetup()
    {
        if (enemyType == ForcedEnemyType.WallPainting)
            GetComponent<WallPainting>().MakeCursedPainting(PackId++);
        else if (enemyType == ForcedEnemyType.CursedClock)
            GetComponent<WallClock>().MakeCursedClock(PackId++);
        else if (enemyType == ForcedEnemyType.InfestedCorpse)
            GetComponent<Corpse>().MakeInfestedCorpse(PackId++);
        else if (enemyType == ForcedEnemyType.ParasiticCorpse)
            GetComponent<Corpse>().MakeParasiticCorpse(EnemyMinionType.ParasiticCorpse, PackId++);
        else if (enemyType == ForcedEnemyType.ParasiticCorpsex1)
            GetComponent<Corpse>().MakeParasiticCorpse(EnemyMinionType.ParasiticCorpsex1, PackId++);
    }
}
