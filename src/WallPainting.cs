/*
 * Lets a wall painting spawn a cursed painting enemy at its own position and rotation, tag it with
 * a pack ID, and later destroy it, with IsCursed tracking whether one was made.
 */
using UnityEngine;


/// <summary>
/// 壁の絵。呪いの絵の生成と削除を行う。
/// </summary>
public class WallPainting : MonoBehaviour {

    /// <summary>
    /// 呪われた絵
    /// </summary>
    private GameObject cursedPaintingGo;


    /// <summary>
    /// true=呪いの絵
    /// </summary>
    public bool IsCursed { get; private set; }


    /// <summary>
    /// 呪いの絵生成
    /// </summary>
    public void MakeCursedPainting(int packId)
    {
        IsCursed = true;
        cursedPaintingGo = Singleton<EnemySpawner>.instance.SpawnEnemyGameObject(EnemyMinionType.WallPainting);
        // Parenting first and then zeroing local position and rotation copies this wall's world
        // pose; unparenting afterwards leaves the enemy standing on its own in the scene.
        cursedPaintingGo.transform.SetParent(transform);
        cursedPaintingGo.transform.localPosition = Vector3.zero;
        cursedPaintingGo.transform.localEulerAngles = Vector3.zero;
        cursedPaintingGo.transform.SetParent(null);
        cursedPaintingGo.GetComponentInChildren<Enemy>(true).SetPackId(packId);  //パックIDをセット
    }


    /// <summary>
    /// 壁の絵のみ削除
    /// </summary>
    public void Hack_RemoveCursedPainting() {
        if(cursedPaintingGo != null ) { Destroy(cursedPaintingGo); }
        IsCursed = false;
    }
}
