/*
 * Clicking the cabinet toggles a scare. On, a coroutine opens the cabinet doors, puts the player
 * into a hiding animation, turns off the camera controller and the flashlight halo, and releases
 * the ghast. Off, the ghast is hidden and moved back to the start position stored in Start. While
 * active, the ghast drives forward every frame. The first frame the stealth light is active, the
 * player is frozen facing backward.
 */
using UnityEngine;
using System.Collections;

public class KsRadarDetectorGhast : MonoBehaviour
{
    public LayerMask raycastLayerMask;
    public GameObject cabinet;
    public GameObject cabinet_door1;
    public GameObject cabinet_door2;
    public GameObject ghast;
    private Vector3 ghastPosSrc;
    public GameObject interactionTimer;
    public GameObject stealthLight;
    private bool stealthState;
    bool state;
    private GameObject flashlightHalo;

    void Start ()
    {
        ghastPosSrc = ghast.transform.position;
    }
	
	void Update ()
    {
        bool cabinetClicked = CabinetMouseClick();
        if (cabinetClicked)
        {
            state = !state;
            if (state)
                StartCoroutine(Sequence());
            else
                Reset();       
        }

        if (ghast.activeSelf)
            ghast.transform.position += ghast.transform.forward * Time.deltaTime * 2.5f;

        // stealthState is never cleared, so this lock runs only once per component lifetime.
        if (stealthLight.activeSelf && !stealthState)
        {
            stealthState = true;

            Transform playerTr = PlayerController.instance.transform;
            Vector3 eulers = playerTr.localEulerAngles;
            // Only the yaw is changed, to 180 in local space; pitch and roll are kept.
            eulers.y = 180;

            PlayerController.instance.enabled = false;
            PlayerController.instance.transform.localEulerAngles = eulers;
        }
	}

    public IEnumerator Sequence()
    {
        interactionTimer.GetComponent<UnityEngine.UI.Image>().enabled = false;
        interactionTimer.transform.parent.GetComponent<UnityEngine.UI.Image>().enabled = false;

        // As a trigger the cabinet collider no longer blocks bodies physically.
        cabinet.GetCollider().isTrigger = true;

        // Sets the animator's State to 4 and StateType to 3.
        PlayerController.instance.GetComponent<Animator>().SetInteger("State", 4);
        PlayerController.instance.GetComponent<Animator>().SetInteger("StateType", 3);

        cabinet_door1.GetComponent<ArtFader>().enabled = true;
        cabinet_door2.GetComponent<ArtFader>().enabled = true;
        yield return new WaitForSeconds(0.5f);

        cabinet_door1.GetComponent<TransformFade>().fadeRotation.min.y = 0;
        cabinet_door2.GetComponent<TransformFade>().fadeRotation.min.y = 0;
        CameraController.instance.enabled = false;

        // GameObject.Find sees only active objects, so the halo is looked up once and kept for
        // later runs.
        if (flashlightHalo == null)
            flashlightHalo = GameObject.Find("FlashlightHalo");
        flashlightHalo.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // The ghast appears 1.2 s after the sequence starts: 0.5 + 0.5 + 0.2.
        yield return new WaitForSeconds(0.2f);

        ghast.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        yield break;
    }

    public void Reset()
    {
        // Only the ghast is restored; doors, camera, halo and player animator keep what Sequence
        // set.
        ghast.SetActive(false);
        ghast.transform.position = ghastPosSrc;
    }

    bool CabinetMouseClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, raycastLayerMask))
            {
                // The hit collider's own object must be the cabinet, so colliders on child objects
                // such as the doors do not count.
                if (hit.collider.gameObject == cabinet)
                    return true;
            }
        }

        return false;
    }
}
