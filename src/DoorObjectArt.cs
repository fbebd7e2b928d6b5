/*
 * Lets a door be highlighted under the mouse and swung open or shut with Fire1. Each frame a ray
 * from the main camera through the cursor is checked against the first child's collider. While it
 * is hit, the door and its direct children move to layer 11; otherwise they return to the layer
 * saved in Awake. A click snaps the yaw between the rest angle saved in Awake and rest plus
 * openAngle, with no animation.
 */
using UnityEngine;

public class DoorObjectArt : MonoBehaviour {
	
    private int orgLayer;
    public static int LockedDoorKeyId;
	
    public Transform doorTransform;

    [SerializeField] private bool forceJammed = default;
    [SerializeField] private float openTime = default;
    [SerializeField] private float openAngle = default;
    [SerializeField] private float openTimeSprinting = default;
    [SerializeField] private float openAngleSprinting = default;

    [SerializeField] private AnimationCurve openCurve = default;
    [SerializeField] private AnimationCurve openCurveSprinting = default;
    [SerializeField] private GameObject lockedDoorChains = default;
    [SerializeField] private GameObject enchantedSymbol = default;
    [SerializeField] private AnimationCurve closeCurve = default;

    private bool mouseOver;
    private Transform myTransform;
    private bool isJammed;
    private bool isLockedByKey;
    private bool moving;
    private bool open;
    private bool onLeft;
    private bool openFromSprint;
    private bool isProtectedFromAttacks;
    private bool hasBeenDestroyed;

    private int startingDoorTransformLayer;

    private Coroutine RemoveCharmCoroutine;
    private bool isRemovingCharm;
    private float removeCharmTimer;

    private float doorRotSrc;

    private void Awake() {
        orgLayer = gameObject.layer;
        doorRotSrc = transform.localEulerAngles.y;
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        CheckMouseOver();

        // Toggling the door open
        if (mouseOver && Input.GetButtonDown("Fire1")) {
            if (!open) {
                // Vector3.up times the angle zeroes local x and z; a rest angle of 90 with
                // openAngle 100 gives 190.
                transform.localEulerAngles = Vector3.up * (doorRotSrc + openAngle);
            } else {
                transform.localEulerAngles = Vector3.up * doorRotSrc;
            } 

            open = !open;
        }
    }

    private void CheckMouseOver () {
		bool isHover = false;
        RaycastHit[] _hits;
        Ray landingRay = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        _hits = Physics.RaycastAll(landingRay, 100f);

        // The door needs at least one child, and that child's collider counts as the door.
        Transform mTransform = transform.GetChild(0);

        for (int i = 0; i < _hits.Length; i++)
        {
            RaycastHit h = _hits[i];

            // RaycastAll reports every hit within 100 units, so the door counts as hovered even
            // behind other colliders.
            if (h.collider == mTransform.GetComponent<Collider>()) isHover = true;
        }

        // Highlight if mouse is over the door
        if (isHover) {
            ToggleLayer(11);
        } else {
            ToggleLayer(orgLayer);
        }

        mouseOver = isHover;
    }

    private void ToggleLayer(int layer) {
        gameObject.layer = layer;
        // Only direct children change layer.
        foreach (Transform t in transform) {
            t.gameObject.layer = layer;
        }
    }
}
