/*
 * Debug and art direction controller driven by hotkeys. Because it runs in edit mode, Start and
 * Update use Application.isPlaying guards. Queued position banks and the recorded camera values
 * still apply in the editor, while everything else runs only in play mode. Each play frame it
 * syncs the blacklight clue and hint objects, hides any thermal breath vapor clone, and
 * deactivates objDisable. It then maps keys to toggles for teleporting, freezing, swapping lights
 * and cameras, the shatter and wall wraith sequence, thermal vision, the jammer and countdown UI,
 * and camera zoom. Some state persists between frames: teleporterState, vanState, countdownToggle,
 * blacklightSwitcher, and the cached flashlight objects.
 */
using UnityEngine;
using TOZ.ImageEffects;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ArtDir : MonoBehaviour
{
    public bool paintoverFreeze;
    public bool freezeAnim;
    public bool insanity;
    public GameObject[] animbugobjs;
    public GameObject player;
    public GameObject cameraGoal;
    public Transform edgeDarkness;
    public List<GameObject> teleporters;
    /// <summary>
    /// Index of the next teleporter used by TeleportNext; wraps to 0 after the last entry.
    /// </summary>
    int teleporterState = 0;
    public GameObject debugLight;
    public GameObject debugCam;
    public GameObject playerLight;
    public GameObject playerCam;
    public GameObject wraith;
    int wraithState = 0;
    public GameObject ghast2;
    public GameObject nightmareEffect;
    public GameObject van;
    public GameObject footprints;
    bool vanState;
    public GameObject jammerCountdown;
    bool countdownToggle;
    public GameObject[] objSwitch;
    public GameObject[] objDisable;
    /// <summary>
    /// Only ever decreases from its starting 0, so objDisable objects are deactivated on every play
    /// frame.
    /// </summary>
    float disableLapsed;
    public GameObject leftAttacher;
    public GameObject torchLight;
    public GameObject maggots;
    GameObject flashlightHalo;
    GameObject flashlightHighlight;
    GameObject flashlightMain;
    GameObject flashlightBounce;
    GameObject thermalBounce;
    GameObject playerThermalBounce;
    public GameObject trunk;
    public HackWallToggle wall1toggle;
    public GameObject wallWraith;
    public GameObject wallWraithDisp;
    public GameObject wallWraithPrefab;
    public GameObject shatterObj;
    GameObject shatterClone;
    public GameObject interactionTimer;
    public GameObject blacklightPlayer;
    public GameObject blacklightClues;
    public GameObject blacklightHints;
    public GameObject animObj;
    /// <summary>
    /// Starts at -1 so the first CheckBlacklight always applies, since the compared value is only 0
    /// or 1.
    /// </summary>
    int blacklightSwitcher = -1;
    public Vector3 camPosSrc;
    public float camZoomSrc;
    public float insanityValue = 1f;
    /// <summary>
    /// Snapshot of the player's local position and rotation and the camera goal's local position,
    /// applied through loadBank.
    /// </summary>
    [System.Serializable]
    public class Bank
    {
        public Vector3 playerPos;
        public Vector3 playerRot;
        public Vector3 cameraPos;
    }
    public Bank[] playerBanks;
    /// <summary>
    /// Set to a bank index of 0 or more to apply that bank on the next Update; CheckBank then
    /// resets it to -1.
    /// </summary>
    public int loadBank = -1;

    // Use this for initialization
    void Start ()
    {
        // Recorded before the play mode guard, so the camera goal position and zoom baseline are
        // captured in the editor too.
        camPosSrc = cameraGoal.transform.position;
        camZoomSrc = Camera.main.transform.parent.localPosition.z;
        blacklightClues.SetActive(false);
        wall1toggle.Toggle(true);
        // Only in play mode is a marker at the player's start added as the last teleport target,
        // so cycling returns to the start point.
        if (!Application.isPlaying) return;
        GameObject tele = new GameObject("Teleporter Player");
        tele.transform.position = player.transform.position;
        tele.transform.rotation = player.transform.rotation;
        teleporters.Add(tele);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Runs before the guard, so banks also apply while editing.
        CheckBank();
        if (!Application.isPlaying) return;
        CheckBlacklight();
        GameObject tvapor = GameObject.Find("ThermalBreathVapor(Clone)");
        if (tvapor != null) tvapor.SetActive(false);
        // One-shot: disables the camera and player controllers and snaps the camera goal back to
        // its recorded position. With freezeAnim it also poses the player with State 4, StateType
        // 1 and a 50 degree yaw. The flag is then cleared.
        if (paintoverFreeze)
        {
            cameraGoal.GetComponent<CameraController>().enabled = false;
            cameraGoal.transform.position = camPosSrc;
            player.GetComponent<PlayerController>().enabled = false;
            if (freezeAnim)
            {
                player.GetComponent<Animator>().SetInteger("State", 4);
                player.GetComponent<Animator>().SetInteger("StateType", 1);
                player.transform.localEulerAngles = Vector3.up * 50f;
            }
            paintoverFreeze = false;
        }
        disableLapsed -= Time.deltaTime;
        if (disableLapsed <= 0)
        {
            foreach (GameObject o in objDisable)
                o.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.RightBracket))
        {
            TeleportNext();
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            player.GetComponent<PlayerController>().enabled = !player.GetComponent<PlayerController>().enabled;
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            // F2 toggles the first object, then sets the second to the opposite of the first's new
            // state.
            objSwitch[0].SetActive(!objSwitch[0].activeSelf);
            if (objSwitch.Length > 1)
                objSwitch[1].SetActive(!objSwitch[0].activeSelf);
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            // A second F3 press undoes the sequence: the clone is destroyed, the original restored
            // and the wall wraith hidden. The return skips the rest of this frame's Update.
            if (shatterClone != null)
            {
                Destroy(shatterClone);
                shatterObj.SetActive(true);
                wallWraith.SetActive(false);
                return;
            }
            // The first press clones shatterObj, hides the original and enables the clone's
            // SequenceActivator.
            shatterClone = GameObject.Instantiate(shatterObj);
            shatterObj.SetActive(false);
            shatterClone.GetComponent<SequenceActivator>().enabled = true;
            //wall hack
            if (wallWraithPrefab != null)
            {
                // The wall wraith is replaced by a fresh prefab instance under the same parent. A
                // null parent leaves the new instance at the scene root.
                Transform p = wallWraith != null ? wallWraith.transform.parent : null;
                if (wallWraith != null)
                    Destroy(wallWraith);
                wallWraith = (GameObject)GameObject.Instantiate(wallWraithPrefab, wallWraithPrefab.transform.position, wallWraithPrefab.transform.rotation);
                wallWraith.transform.SetParent(p);
            }
            wallWraith.GetComponent<MatFade>().Reset();
            wallWraith.SetActive(true);
            wallWraithDisp.GetComponent<TranslateFollow>().target = wallWraith;
            wallWraithDisp.SetActive(true);

        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            // F4 toggles the debug light and camera. The player light is set opposite to the debug
            // light's new state, while the player camera simply toggles.
            debugLight.SetActive(!debugLight.activeSelf);
            debugCam.SetActive(!debugCam.activeSelf);
            playerLight.SetActive(!debugLight.activeSelf);
            playerCam.SetActive(!playerCam.activeSelf);
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            torchLight.transform.parent = leftAttacher.transform;
        }
        // Resets the wraith's animator State once, then advances to 2 so this is not repeated.
        if (wraithState == 1)
        {
            wraith.GetComponent<Animator>().SetInteger("State", 0);
            wraithState = 2;
        }
        if (Input.GetKeyDown(KeyCode.F6)) ThermalSwitch();
        if (Input.GetKeyDown(KeyCode.F7))
        {
            // F7 toggles the player between State 4 with StateType 1 and State 0.
            if (player.GetComponent<Animator>().GetInteger("State") != 4)
            {
                player.GetComponent<Animator>().SetInteger("State", 4);
                player.GetComponent<Animator>().SetInteger("StateType", 1);
            }
            else
                player.GetComponent<Animator>().SetInteger("State", 0);
        }
        if (Input.GetKeyDown(KeyCode.LeftBracket))
        {
            vanState = !vanState;
            van.GetComponent<TrunkInventoryController>().ToggleJammer(vanState);
        }
        if(insanity)
        {
        }
        if (Input.GetKeyDown(KeyCode.F8))
            nightmareEffect.SetActive(true);
        if (Input.GetKeyDown(KeyCode.Quote) && trunk != null)
        {
            // Disabling and then enabling the component in the same frame fires its OnDisable and
            // OnEnable.
            trunk.GetComponent<TransformFade>().enabled = false;
            trunk.GetComponent<TransformFade>().enabled = true;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            countdownToggle = !countdownToggle;
            if (countdownToggle)
            {
                // Deactivating then activating re-fires the countdown's OnEnable before it fades
                // in.
                jammerCountdown.SetActive(false);
                jammerCountdown.SetActive(true);
                jammerCountdown.GetComponent<UiFade>().FadeIn(false);
            }
            else
                jammerCountdown.GetComponent<UiFade>().FadeOut();
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            foreach (GameObject o in animbugobjs)
            {
                PlayerController.instance.enabled = false;
                PlayerController.instance.transform.localEulerAngles = Vector3.up * 90;
                o.GetComponent<Animator>().SetInteger("State", 4);
            }
        }
        if (Input.GetAxis("Mouse ScrollWheel") != 0f )
        {
            // The parent's local z moves 30 units per unit of wheel input and is clamped between
            // camZoomSrc and half of it. For example, with a start of -20 the range is -20 to -10,
            // and a reading of 0.1 moves z by 3.
            Vector3 pos = Camera.main.transform.parent.localPosition;
            float max = camZoomSrc * 0.5f;
            pos.z += Input.GetAxis("Mouse ScrollWheel") * 30f;
            pos.z = Mathf.Clamp(pos.z, camZoomSrc, max);
            Camera.main.transform.parent.localPosition = pos;
        }
    }
    /// <summary>
    /// Bank positions are local. edgeDarkness is moved to the player's bank position.
    /// </summary>
    void CheckBank()
    {
        if (loadBank >= 0)
        {
            player.transform.localPosition = playerBanks[loadBank].playerPos;
            player.transform.localEulerAngles = playerBanks[loadBank].playerRot;
            cameraGoal.transform.localPosition = playerBanks[loadBank].cameraPos;
            edgeDarkness.localPosition = playerBanks[loadBank].playerPos;
            loadBank = -1;
        }
    }
    void CheckBlacklight()
    {
        // Acts only when the blacklight player's active state changes: hints are shown while it is
        // off, clues while it is on.
        int b = blacklightPlayer.activeSelf ? 1 : 0;
        if(blacklightSwitcher != b )
        {
            blacklightHints.SetActive(!blacklightPlayer.activeSelf);
            blacklightClues.SetActive(blacklightPlayer.activeSelf);
            blacklightSwitcher = b;
        }
    }
    /// <summary>
    /// Moves the player to the current entry, then advances with wraparound; with three entries the
    /// order is 0, 1, 2, 0. At least one entry is required, which the play mode Start guarantees.
    /// </summary>
    public void TeleportNext()
    {

        player.transform.position = teleporters[teleporterState].transform.position;
        player.transform.rotation = teleporters[teleporterState].transform.rotation;
        teleporterState++;
        if (teleporterState >= teleporters.Count)
            teleporterState = 0;
    }
    public void ThermalSwitch()
    {
        // The objects are looked up by name only while flashlightHalo is uncached, normally on the
        // first call.
        if (flashlightHalo == null)
        {
            flashlightHalo = GameObject.Find("FlashlightHalo");
            flashlightHighlight = GameObject.Find("flashlight player only highlight (1)");
            flashlightMain = GameObject.Find("flashlight main (1)");
            flashlightBounce = GameObject.Find("flashlight bounce (point) (6)");
            thermalBounce = GameObject.Find("flashlight bounce (thermal)");
            playerThermalBounce = GameObject.Find("PlayerThermalBounce");
        }
        // The maggots' active state drives the toggle. When they are shown, the flashlight objects
        // turn off, and the thermal bounce lights and thermal vision effect turn on; otherwise the
        // reverse.
        bool b = !maggots.activeSelf;
        maggots.SetActive(b);
        flashlightHalo.SetActive(!b);
        flashlightHighlight.SetActive(!b);
        flashlightMain.SetActive(!b);
        playerThermalBounce.GetComponent<Light>().enabled = b;
        flashlightBounce.SetActive(!b);
        thermalBounce.GetComponent<Light>().enabled = b;
        Camera.main.GetComponent<TOZ_ThermalVisionV3>().enabled = b;
    }
}
