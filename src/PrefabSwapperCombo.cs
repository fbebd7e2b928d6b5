/*
 * Forwards Execute to the required PrefabSwapper on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(PrefabSwapper))]
public class PrefabSwapperCombo : MonoBehaviour {

    public void Execute(bool isManualActivation = false) {
        GetComponent<PrefabSwapper>().Execute(isManualActivation);
    }
}
