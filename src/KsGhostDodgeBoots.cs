/*
 * Pressing F6 runs a scripted dodge. Effects turn on, a chair rises and is flung at the player,
 * and time slows almost to a stop. A clone of the player then steps aside at unscaled animation
 * speed. Control, camera, lights and edge darkness move to the clone, and the original is
 * deactivated. Update and the Sequence coroutine share timeSlow and timeLapsed: the coroutine sets
 * the flag, and Update ramps Time.timeScale from it.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;

public class KsGhostDodgeBoots : MonoBehaviour
{
    private GameObject player;
    private GameObject playerDummy;
    public GameObject playerLp;
    public Material playerMat;
    public Material ghostMat;
    public GameObject flashlight;
    bool timeSlow;
    private float timeLapsed;

    public GameObject chairToThrow;

    void Awake()
    {
        player = PlayerController.instance.gameObject;
    }

    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.F6))
            StartCoroutine(Sequence());

        // Target time scale while slowed.
        float valT = 0.01f;

        if (timeSlow)
        {
            timeLapsed += Time.deltaTime;
            // The ramp runs over 0.07 s of accumulated scaled delta time. Example: timeLapsed
            // 0.035 gives Lerp(1, 0.01, 0.5) = 0.505. Because deltaTime shrinks as time slows, the
            // ramp takes longer in real time.
            Time.timeScale = Mathf.Lerp(1, valT, Mathf.Clamp01(timeLapsed / 0.07f));
        }
	}

    IEnumerator Sequence()
    {
        GetComponent<SequenceActivator>().enabled = true;
        flashlight.GetComponent<TorchFlicker>().enabled = true;
        GetComponent<KsFurnitureShake>().enabled = true;

        ThrowObjectsAtPlayer();
        chairToThrow.GetComponent<ArtFader>().enabled = true;

        // WaitForSeconds counts scaled time, so waits after timeSlow is set last far longer in
        // real time. At scale 0.01, 0.05 s takes about 5 real seconds.
        yield return new WaitForSeconds(0.4f);

        flashlight.GetComponent<TorchFlicker>().enabled = false;
        // Disabling and re-enabling TorchFlicker gives it a fresh enable at each beat.
        flashlight.GetComponent<TorchFlicker>().enabled = true;

        yield return new WaitForSeconds(0.6f);

        flashlight.GetComponent<TorchFlicker>().enabled = false;
        flashlight.GetComponent<TorchFlicker>().enabled = true;

        yield return new WaitForSeconds(0.93f);

        yield return new WaitForSeconds(0.05f);

        yield return new WaitForSeconds(0.005f);

        chairToThrow.GetComponent<SequenceActivator>().enabled = true;

        timeSlow = true;

        yield return new WaitForSeconds(0.05f);

        GameObject playerGhost = GameObject.Instantiate(player, player.transform.position, player.transform.rotation) as GameObject;
        playerGhost.transform.parent = player.transform.parent;
        // UnscaledTime lets the clone animate at full speed while the world is slowed.
        playerGhost.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

        GameObject ghostLp = playerGhost.transform.Find("lp").gameObject;
        GameObject ghostLights = playerGhost.transform.Find("player lights").gameObject;
        Renderer ghostRenderer = ghostLp.GetComponent<Renderer>();
        ghostRenderer.material = ghostMat;
        ghostRenderer.shadowCastingMode = ShadowCastingMode.Off;
        playerGhost.GetComponent<PlayerController>().enabled = false;
        ghostLights.SetActive(false);
        // While on layer 31 with the ghost material and no shadows, the clone reads as a separate
        // ghost; layer 9 is set at the swap.
        ghostLp.layer = 31;

        GameObject ghostTorchHalo = playerGhost.transform.FindByName("FlashlightHalo").gameObject;
        ghostTorchHalo.SetActive(false);

        // State 3 with the Interrupt trigger starts the dodge animation; State 0 afterwards
        // returns the animator to its default state.
        playerGhost.GetComponent<Animator>().SetInteger("State", 3);
        playerGhost.GetComponent<Animator>().SetTrigger("Interrupt");
        yield return new WaitForSeconds(0.01f);

        playerGhost.GetComponent<Animator>().SetInteger("State", 0);
        yield return new WaitForSeconds(0.009f);

        timeSlow = false;
        Time.timeScale = 1;

        yield return new WaitForSeconds(0.001f);

        // Once time is back to normal, the clone's animator returns to physics-synced updates.
        playerGhost.GetComponent<Animator>().updateMode = AnimatorUpdateMode.AnimatePhysics;
        CameraController.instance.Setup(playerGhost.transform);
        ghostRenderer.material = playerMat;
        ghostRenderer.shadowCastingMode = ShadowCastingMode.Off;

        GameObject playerLights = player.transform.Find("player lights").gameObject;
        // worldPositionStays false keeps the lights' local offset, so they sit on the clone as
        // they sat on the player.
        playerLights.transform.SetParent(playerGhost.transform, false);

        ghostLp.layer = 9;
        ghostRenderer.shadowCastingMode = ShadowCastingMode.On;

        GameObject.Find("PlayerEdgeDarkness").GetComponent<BillboardAim>().aimTarget = playerGhost.transform;
        GameObject.Find("PlayerEdgeDarkness").GetComponent<TranslateFollow>().target = playerGhost;

        player.GetComponent<PlayerController>().enabled = false;

        ghostTorchHalo.SetActive(true);
        // The original is disabled and hidden, and the field now points at the clone, so a later
        // run clones the clone.
        player.SetActive(false);

        timeSlow = false;
        flashlight.GetComponent<TorchFlicker>().enabled = false;
        flashlight.GetComponent<TorchFlicker>().enabled = true;

        Time.timeScale = 1;

        player = playerGhost;
    }

    void FurnitureStorm()
    {
    }

    void ThrowObjectsAtPlayer()
    {
        var throwableObject = chairToThrow.GetComponent<ThrowableObject>();
        StartCoroutine(ThrowObjectAtPlayerCo(throwableObject));
    }

    /// <summary>
    /// Lifts the object kinematically with its collider off, then hands it to physics with an
    /// impulse aimed at the player. It can hurt the player for 1.5 s, and after one more second it
    /// is frozen again.
    /// </summary>
    IEnumerator ThrowObjectAtPlayerCo(ThrowableObject throwableObject)
    {
        var coll = throwableObject.GetComponent<Collider>();

        var rb = throwableObject.GetComponent<Rigidbody>();
        if (!rb) rb = throwableObject.gameObject.GetOrAddComponent<Rigidbody>();
        rb.isKinematic = true;
        coll.enabled = false;

        Vector3 targetPosition = throwableObject.transform.position + Vector3.up * 2;
        float increment = 0.02f;
        // 100 fixed steps of 0.02 move the object exactly the 2 units up to the target. The steps
        // follow the physics clock, so they slow with the time scale.
        for (int i = 0; i < 100; i++)
        {
            throwableObject.transform.position = Vector3.MoveTowards(throwableObject.transform.position, targetPosition, increment);
            yield return new WaitForFixedUpdate();
        }

        // Aims one unit above the player's pivot. The impulse is 1.4 × 40 = 56 along that
        // direction.
        Vector3 direction = (PlayerController.instance.transform.position + Vector3.up - throwableObject.transform.position).normalized;
        coll.enabled = true;
        rb.isKinematic = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        throwableObject.CanDamagePlayer(true);
        rb.AddForce(direction * 1.4f * 40, ForceMode.Impulse);

        yield return new WaitForSeconds(1.5f);

        throwableObject.CanDamagePlayer(false);
        yield return new WaitForSeconds(1);

        rb.isKinematic = true;

        yield break;
    }
}
