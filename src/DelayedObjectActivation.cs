/*
 * Hides obj at start and reactivates it delay seconds later through GameController.ExecuteAfter,
 * skipping the reactivation if obj has been destroyed; with no GameController instance, obj is
 * left untouched.
 */
using UnityEngine;

public class DelayedObjectActivation : MonoBehaviour {
    public GameObject obj;
    [Tooltip("Waits for the show delay (in seconds) then shows the obj")]
    public float delay = 2f;

    void Start() {
        if (Singleton<GameController>.instance == null) return;
        obj.SetActive(false);
        Singleton<GameController>.instance.ExecuteAfter(delay, () => {
            if(obj != null)
                obj.SetActive(true);
        });
    }
}
