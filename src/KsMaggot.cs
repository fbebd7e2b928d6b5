/*
 * Gives each maggot a random size and animation phase and speed. If FollowPlayer is set, it turns
 * toward the player and, once the delay has passed, crawls toward the player.
 */
using UnityEngine;

public class KsMaggot : MonoBehaviour
{
    public bool FollowPlayer;
    public float DelayBeforeFollowing;
    public float MoveSpeed;
    public float LookSpeed;

    void Awake()
    {
        // Awake randomises the animator as well, and Unity calls OnEnable again after Awake.
        OnEnable();

        Vector3 scale = transform.localScale;
        // Scaling is done only in Awake because it multiplies the current scale; repeating it on
        // each enable would keep shrinking the maggot.
        transform.localScale = scale * Random.Range(0.5f, 1);
    }

    void OnEnable()
    {
        GetComponent<Animator>().SetFloat("CycleOffset", Random.Range(0f, 1f));
        GetComponent<Animator>().SetFloat("Speed", Random.Range(0.8f, 1.2f));
    }

    void Update()
    {
        if (FollowPlayer)
        {
            Vector3 direction = PlayerController.instance.transform.position - transform.position;
            // RotateTowards turns at most LookSpeed degrees per second.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * LookSpeed);

            // Compared with Time.time, so the delay is measured from game start, not from
            // enabling; 3 means the maggot starts moving three seconds into play.
            if (DelayBeforeFollowing < Time.time)
                transform.position = Vector3.MoveTowards(transform.position, PlayerController.instance.transform.position, Time.deltaTime * MoveSpeed);
        }
    }
}
