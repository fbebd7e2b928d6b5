/*
 * Drives one bird perched in a tree. While it is perched, it waits a random delay, then flies away
 * if the player is close and a chance roll passes, or else chirps when the player is outside.
 * FlyAway stops the chirping and picks a target away from the player, and Update moves the bird
 * toward that target each frame. The Enemy's OnDeath turns the bird into a falling physics body,
 * records the kill and destroys it after ten seconds; landing on the floor removes its collider
 * and Rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TreeBirdFlyAwayController : MonoBehaviour
{
    public FloatRange flySpeed;
    public FloatRange flyDistance;
    public FloatRange flyHeight;
    public FloatRange flyYVariance;
    public float distanceToMakeBirdFlyAway;
    public float chanceToFlyAway;
    public FloatRange chirpDelay;
    public MyAudioEventData birdsAudio;
    public MyAudioEventData flapAwayAudio;
    public MyAudioEventData deathAudio;
    public MyAudioEventData deathHitFloorAudio;

    private Vector3 targetPosition;
    private float targetSpeed;
    private bool hasFlownAway;
    private Coroutine handleChirpsCoroutine;
    /// <summary>
    /// Only OnDeath clears this, after which FlyAway and Update do nothing.
    /// </summary>
    private bool isAlive = true;


    public bool IsAlive()
    {
        return isAlive;
    }

    public bool HasFlownAway()
    {
        return hasFlownAway;
    }


    void Start()
    {
        GetComponent<Enemy>().OnDeath += OnDeath;
        handleChirpsCoroutine = StartCoroutine(HandleChirpsCo());
    }

    private void OnDeath()
    {
        isAlive = false;

        if (handleChirpsCoroutine != null)
        {
            StopCoroutine(handleChirpsCoroutine);
        }

        MyEventController.PlayAudioEvent(deathAudio, transform.position);

        gameObject.layer = LayerMask.NameToLayer(Layers.Default);
        GetComponent<Collider>().isTrigger = false;
        var rb = gameObject.AddComponent<Rigidbody>();
        rb.mass = 10;
        // The collider is enabled 0.2 seconds later; because isTrigger was cleared above, it then
        // collides physically, so OnCollisionEnter can detect the floor.
        this.ExecuteAfter(0.2f, () => GetComponent<Collider>().enabled = true);

        SteamAchievements.UnlockAchievement(SteamAchievements.SteamAchievementType.KILLED_A_BIRD);
        
        Singleton<GameController>.instance.KilledBirdFromTree();

        Destroy(gameObject, 10.0f);
    }

    private IEnumerator HandleChirpsCo()
    {
        while (!hasFlownAway)
        {
            yield return new WaitForSeconds(chirpDelay.GetRandom());
            // Example: with distanceToMakeBirdFlyAway 5 and chanceToFlyAway 0.3, a player 4 units
            // away makes the bird leave on about three checks in ten.
            if (Vector3.Distance(transform.position, Singleton<PlayerController>.instance.transform.position) < distanceToMakeBirdFlyAway && Random.value < chanceToFlyAway)
            {
                FlyAway();
            }
            else if (!Singleton<PlayerController>.instance.IsPlayerInside())
            {
                MyEventController.PlayAudioEvent(birdsAudio, transform.position);
            }
        }
    }

    public void FlyAway()
    {
        if (!isAlive)
        {
            return;
        }

        hasFlownAway = true;

        if (handleChirpsCoroutine != null)
        {
            StopCoroutine(handleChirpsCoroutine);
        }

        // Play audio.
        MyEventController.PlayAudioEvent(flapAwayAudio, transform);

        // Figure out direction of travel.
        var dir = (transform.position - Singleton<PlayerController>.instance.transform.position).normalized;
        // Zeroing y keeps the heading horizontal, so height comes only from flyHeight; the heading
        // is then turned about the vertical axis by flyYVariance degrees.
        dir.y = 0;
        dir = Quaternion.AngleAxis(flyYVariance.GetRandom(), Vector3.up) * dir;
        transform.LookAt2D(transform.position + (dir * 5));

        targetPosition = transform.position + (dir * flyDistance.GetRandom()) + (Vector3.up * flyHeight.GetRandom());
        targetSpeed = flySpeed.GetRandom();
    }

    void Update()
    {
        if (!isAlive)
        {
            return;
        }

        if (hasFlownAway)
        {
            // The step is scaled by frame time, so targetSpeed is a speed per second.
            transform.MoveTowards(targetPosition, targetSpeed * Time.deltaTime);
        }
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer(Layers.Floor))
        {
            MyEventController.PlayAudioEvent(deathHitFloorAudio, transform.position);
            Destroy(GetComponent<Collider>());
            Destroy(GetComponent<Rigidbody>());
        }
    }
}
