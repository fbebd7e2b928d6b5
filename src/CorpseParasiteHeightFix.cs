/*
 * On start, raycasts 4 units down from 2 units above corpseParasite against the Floor layer and
 * places it 0.14 above the hit; if nothing is hit, it stays put.
 */
using UnityEngine;

public class CorpseParasiteHeightFix : MonoBehaviour {
    public GameObject corpseParasite;

    private float offset;

    public CorpseParasiteHeightFix() {
        offset = 0.14f;
    }

    void Start() {
        RaycastHit hit;
        if (Physics.Raycast(corpseParasite.transform.position + Vector3.up * 2f, Vector3.down, out hit, 4f, LayerMask.GetMask(Layers.Floor))) {
            corpseParasite.transform.position = new Vector3(corpseParasite.transform.position.x, hit.point.y + offset, corpseParasite.transform.position.z);
        }
    }
}
