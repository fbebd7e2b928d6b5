/*
 * Spawns directly above the player at startHeight, announces itself and enables activateOnBegin.
 * Each frame it then moves straight at the player, with its speed growing by acceleration per
 * second. It explodes once it reaches the floor trigger or, after its first half second, drops to
 * height 0 or below. The explosion enables the impact object and hits the player for overwhelming
 * damage.
 */
using UnityEngine;
using Pathfinding;

public class EpicMotherBirdController : MonoBehaviour {
    public GameObject activateOnBegin;
    public GameObject activateOnImpact;
    public float startHeight;
    public float startSpeed;
    public float acceleration;


    private float movespeed;
    private float timeAlive;


    void Awake () {
        movespeed = startSpeed;
        transform.position = new Vector3(PlayerController.instance.transform.position.x, startHeight, PlayerController.instance.transform.position.z);
        UIController.instance.GetPanel<GameUIPanel>().ShowBigMessageMotherBird();
        activateOnBegin.SetActive(true);
    }

    void Update () {
        transform.position = Vector3.MoveTowards(transform.position, PlayerController.instance.transform.position, movespeed * Time.deltaTime);
        movespeed += Time.deltaTime * acceleration;
        timeAlive += Time.deltaTime;
        // The 0.5 s grace stops a start height at or below 0 from exploding at once.
        if(timeAlive > 0.5f) {
            if(transform.position.y <= 0) {
                Explode();
            }
        }
    }
    void OnTriggerEnter(Collider coll) {
        if(coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor)) {
            Explode();
        }
    }

    private void Explode() {
        activateOnImpact.SetActive(true);
        PlayerController.instance.TakeDamage(10000000, GetComponentInChildren<Enemy>(), true, MeleeAttackPlayerFeedbackType.Smash);
        // Destroy(this) removes only this component, so Update stops while the object and its
        // activated children remain.
        Destroy(this);
    }
}
