/*
 * Keeps one camera rig following a target and offers mouse picking and switches for the rig's
 * effect cameras. Awake builds the raycast layer masks. SetupCamera then picks the greybox or
 * final CameraControllerProperties rig, activating, creating, hiding or destroying rigs as
 * preserveCameras and dontSwitchCameras allow. SetupProperties copies the chosen rig's cameras and
 * effect objects into this controller's fields, and the Enable, Glitch, Shake and Blur methods act
 * on those fields. While a target is set, Update lerps toward target plus offset and moves the
 * plane that GetMousePositionOnPlane intersects. Fx cameras are counted per CameraFXEnum, so
 * overlapping enable and disable calls keep a camera on until its last user releases it.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CameraController : Singleton<CameraController> 
{
	/// <summary>
	/// World-space offset added to the target position by FollowTarget, and by SnapToTarget when no
	/// relative offset is passed.
	/// </summary>
	[SerializeField] private Vector3 offset;
	/// <summary>
	/// Multiplies Time.deltaTime to give the lerp fraction: 5 at 60 fps closes about 8% of the
	/// remaining gap each frame.
	/// </summary>
	[SerializeField] private float followSpeed;
	
	private bool follow = true;

	/// <summary>
	/// Instantiated under "pitch/zoom" by CreateCamera when no rig child of the wanted kind exists.
	/// </summary>
	public CameraControllerProperties greyboxCameraPrefab;
	public CameraControllerProperties finalCameraPrefab;

	[Tooltip("Don't delete any cameras from loading logic")]
	public bool preserveCameras;
	[Tooltip("Don't switch or create any cameras, use the one that's enabled")]
	public bool dontSwitchCameras;

	/// <summary>
	/// Rig chosen by SetupCamera; SetupProperties reads every camera reference from it.
	/// </summary>
	private CameraControllerProperties targetCameraProperties;

	/// <summary>
	/// This field and the effect objects below are copied from the active rig by SetupProperties,
	/// so they are only assigned when dontSwitchCameras is false.
	/// </summary>
	[HideInInspector]
	public Camera CursedClockCamera;

	[HideInInspector]
	public GameObject highlighterCamera;

	[HideInInspector]
	public GameObject blacklightCamera;

	[HideInInspector]
	public GameObject glitchCamera;

	[HideInInspector]
	public GameObject thermalCamera;

	[HideInInspector]
	public GameObject nightvisionCamera;

	[HideInInspector]
	public GameObject nightmareCamera;

	[HideInInspector]
	public GameObject postEdgeDarkness;
	
	private Transform myTransform;
	private Camera myCamera;
	private Transform target;
	private CameraShake cameraShake;
	private Camera blurCamera;

	/// <summary>
	/// Horizontal plane at the target's height (raised for a gun when required), moved on every
	/// follow step and snap.
	/// </summary>
	private Plane mousePlane;
	private Ray mouseRay;
	private float mouseHitDist;

    /// <summary>
    /// Number of outstanding requests per fx type; a missing key means nobody needs that camera.
    /// </summary>
    private Dictionary<CameraFXEnum, int> activeFxCameras = new Dictionary<CameraFXEnum, int>();

    /// <summary>
    /// Complement of the excluded layers built in Awake, so the picking raycasts hit every other
    /// layer.
    /// </summary>
    private int ignoreMask;
	private int ignoreMaskWithoutWalls;

    private InsanityEffect insanityEffect;
    private UnityStandardAssets.ImageEffects.CameraBlendShape thermaVisionCameraBlendShape;

	private List<CameraFXType> fxCameras;

	/// <summary>
	/// Set by SetupCamera; the thermal blend shape is only fetched for the final rig, so
	/// DisruptThermalVision's sound and LockThermalVisionCameraMask need the final camera.
	/// </summary>
	private bool isUsingFinalCamera;
	private List<RenderHideObjects> allRenderHideObjects = new List<RenderHideObjects>();

	/// <summary>
	/// Returns every hit within 100 units along the mouse ray; Physics.RaycastAll gives no order,
	/// so callers must sort if they need the nearest.
	/// </summary>
	public RaycastHit[] GetMouseOverGameObjects()
	{
		Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(ray, 100f, ignoreMask);
		return hits;
	}

	/// <summary>
	/// Of the active combat objects under the mouse, returns the one whose collider bounds come
	/// nearest the player on the XZ plane, ignoring height. For example, with closest bounds points
	/// at (1,5,0) and (3,0,0) and the player at the origin, the distances are 1 and 3 and the first
	/// wins. Returns null when nothing qualifies; on a tie the earlier hit stays because the test
	/// is strict.
	/// </summary>
	public InteractableCombatObject GetCombatObjectUnderMouse()
	{
		var ray = myCamera.ScreenPointToRay(Input.mousePosition);
		var hits = Physics.RaycastAll(ray, 100f, ignoreMask).Where(x => x.transform.GetComponent<InteractableCombatObject>() != null 
			&& x.transform.GetComponent<InteractableCombatObject>().Active()).Select(x => x.transform.GetComponent<InteractableCombatObject>()).ToList();
		// Starting best distance; an object farther than 9999 units on the ground plane is never
		// chosen.
		var distance = 9999f;
		InteractableCombatObject chosenObject = null;
		foreach (var obj in hits)
		{
			float calculatedDistance = 0;
			var combatPoint = obj.Collider.bounds.ClosestPoint(PlayerController.instance.transform.position);
			var playerPosition = PlayerController.instance.transform.position;
			calculatedDistance = Vector2.Distance(new Vector2(combatPoint.x, combatPoint.z), new Vector2(playerPosition.x, playerPosition.z));
			if(calculatedDistance < distance)
			{
				distance = calculatedDistance;
				chosenObject = obj;
			}
		}
		return chosenObject;
	}

	/// <summary>
	/// With no hit, a default RaycastHit is returned whose collider is null, which is how callers
	/// can tell a miss.
	/// </summary>
	public RaycastHit GetMouseOverGameObject()
	{
		RaycastHit hit;
		Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, 100f, ignoreMask))
		{
			return hit;
		}

		return new RaycastHit();
	}

	public Vector3 GetMouseWorldHitPoint()
	{
		Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100f, ignoreMask))
		{
			return hit.point;
		}
		// Sentinel for a miss; callers compare against MyExtensions.NullVector rather than
		// checking a flag.
		return MyExtensions.NullVector;
	}

	/// <summary>
	/// A ray parallel to the plane or pointing away from it returns Vector3.zero, which looks the
	/// same as a real hit at the origin.
	/// </summary>
	public Vector3 GetMousePositionOnPlane()
	{
		mouseRay = myCamera.ScreenPointToRay(Input.mousePosition);
		if(mousePlane.Raycast(mouseRay, out mouseHitDist))
			return mouseRay.GetPoint(mouseHitDist);
		else return Vector3.zero;
	}

	public Ray GetMouseScreenToRay()
	{
		return myCamera.ScreenPointToRay(Input.mousePosition);
	}

    public Camera GetCamera()
    {
        return myCamera;
    }

	/// <summary>
	/// The multipliers shrink the accepted viewport box around its centre: heightMultiplier 0.8
	/// gives borders of 0.1, so y must lie strictly between 0.1 and 0.9. A value above 1 widens the
	/// box past the screen edge. Only the viewport x and y are tested.
	/// </summary>
	public bool IsObjectOnScreen(GameObject go, float heightMultiplier = 1f, float widthMultiplier = 1f)
	{
		Vector3 screenPoint = myCamera.WorldToViewportPoint(go.transform.position);
		float bordersHeight = (1 - heightMultiplier) / 2;
		float bordersWidth = (1 - widthMultiplier) / 2;
		bool onScreen = screenPoint.x > bordersWidth && screenPoint.x < (1 - bordersWidth) && screenPoint.y > bordersHeight && screenPoint.y < (1 - bordersHeight);
		return onScreen;
	}

	/// <summary>
	/// The sound plays only when the final rig's thermal blend shape exists and is enabled, but the
	/// glitch is always triggered. The sound is stopped after the same duration.
	/// </summary>
	public void DisruptThermalVision(MyAudioEventData audioEvent, float duration, float intensity)
	{
		AudioSource source = null;
		if(thermaVisionCameraBlendShape != null && thermaVisionCameraBlendShape.enabled && audioEvent != null)
			source = MyEventController.PlayAudioEvent(audioEvent, Vector3.zero);
		thermalCamera.GetComponent<ThermalCamera>().TriggerGlitch(duration, intensity);
		this.ExecuteAfter(duration, () =>
		{
			if(source != null)
				source.Stop();
		});
	}

	public void EnableBlacklightCamera(bool state)
	{
		if(blacklightCamera != null)
			blacklightCamera.SetActive(state);
	}

	public bool IsBlacklightCameraActive()
	{
		return blacklightCamera.activeSelf;
	}

	/// <summary>
	/// Besides toggling the night-vision camera, this flags the Shadow and Shadowbeast fx scripts.
	/// First throws if either fx type is missing from the rig.
	/// </summary>
	public void EnableNightVision(bool state)
	{
		nightvisionCamera.SetActive(state);
		CameraFXTypeShadow shadow = (CameraFXTypeShadow)fxCameras.First(cam => cam.fxType == CameraFXEnum.Shadow);
		shadow.nightvision = state;
		CameraFXTypeShadowbeast shadowbeast = 
            (CameraFXTypeShadowbeast)fxCameras.First(cam => cam.fxType == CameraFXEnum.Shadowbeast);
		shadowbeast.nightvision = state;
	}

	public void EnableThermalVision(bool state)
	{
		thermalCamera.SetActive(state);
	}

	/// <summary>
	/// Enabling sets resistance before activation; disabling does not deactivate the object but
	/// asks NightmareModeFade to fade out.
	/// </summary>
	public void EnableNightmareMode(bool state, float resistance = 0f)
	{
		var fadeEffect = nightmareCamera.GetComponent<NightmareModeFade>();
		if(state)
		{
			fadeEffect.resistance = resistance;
			nightmareCamera.SetActive(state);
		}
		else fadeEffect.FadeOut();
	}

	public void EnablePostEdgeDakness(bool state)
	{
		postEdgeDarkness.SetActive(state);
	}

	/// <summary>
	/// Locking stops the thermal mask from following the mouse; the blend shape exists only with
	/// the final camera.
	/// </summary>
	public void LockThermalVisionCameraMask(bool state)
	{
		thermaVisionCameraBlendShape.followMouse = !state;
	}

	/// <summary>
	/// Duration and intensity are set before the object is activated, so they are in place when the
	/// glitch starts.
	/// </summary>
	public void GlitchCamera(float glitchDuration, float glitchStrength)
	{
		glitchCamera.GetComponent<CameraGlitch>().duration = glitchDuration;
		glitchCamera.GetComponent<CameraGlitch>().intensity = glitchStrength;
		glitchCamera.SetActive(true);
	}

	public void ShakeCamera(float cameraShakeLength, float cameraShakeLengthFade, float cameraShakeAmplitude, float cameraShakeSpeed, int priority = 0)
	{
		cameraShake.ActivateShake(cameraShakeLength, cameraShakeLengthFade, cameraShakeAmplitude, cameraShakeSpeed, priority);
	}

	public void EndShakeCamera(float cameraShakeFade)
	{
		cameraShake.ImmediateFade(cameraShakeFade);
	}

	public void BlurGameScreen(bool state)
	{
		blurCamera.enabled = state;
	}

    public CameraFXType GetCameraFX(CameraFXEnum cameraFxType)
    {
        // Returns null when the rig has no fx camera of that type.
        return fxCameras.FirstOrDefault(cam => cam.fxType == cameraFxType);
    }

    /// <summary>
    /// First deactivates every fx camera with no outstanding count, then activates the requested
    /// ones and adds one per list entry. A type listed twice counts twice. For example, two calls
    /// with [Shadow] leave a count of 2, so one DisableCameraFX([Shadow]) keeps the camera on.
    /// </summary>
    public void EnableCameraFX(List<CameraFXEnum> cameraFxTypes)
    {
        DisableUnusedCameraFx();
        var result = fxCameras.Where(cam => cameraFxTypes.Exists(fxEnum => cam.fxType == fxEnum)).ToList();
        result.ForEach(cam => cam.gameObject.SetActive(true));
        foreach (var fxType in cameraFxTypes)
        {
            if (!activeFxCameras.ContainsKey(fxType))
                activeFxCameras.Add(fxType, 1);
            else
                activeFxCameras[fxType]++;
        }
    }

    /// <summary>
    /// The count is decremented once for each fx camera of a listed type, and a camera is switched
    /// off only when its type has no count left. With ignoreCounter the counts are left untouched
    /// and only cameras flagged disableBeforeEnable are switched off.
    /// </summary>
    public void DisableCameraFX(List<CameraFXEnum> cameraFxTypes, bool ignoreCounter = false)
    {
        var result = fxCameras.Where(cam => cameraFxTypes.Exists(fxEnum => cam.fxType == fxEnum)).ToList();
        foreach (var cameraFx in result)
        {
            if (!ignoreCounter)
            {
                //Update counter
                if(activeFxCameras.ContainsKey(cameraFx.fxType))
                {
                    activeFxCameras[cameraFx.fxType]--;
                    if (activeFxCameras[cameraFx.fxType] <= 0)
                        activeFxCameras.Remove(cameraFx.fxType);
                }
                //i.e. this is not being used anywhere
                if (!activeFxCameras.ContainsKey(cameraFx.fxType))
                    cameraFx.gameObject.SetActive(false);
            }
            else
                if(cameraFx.disableBeforeEnable)
                    cameraFx.gameObject.SetActive(false);
        }
    }

    private void DisableUnusedCameraFx()
    {
        foreach (var camera in fxCameras)
        {
            if(!activeFxCameras.ContainsKey(camera.fxType))
                camera.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Only stores the target; the camera moves there through Update or SnapToTarget.
	/// </summary>
	public void Setup(Transform target)
	{
		SetTarget(target);
	}

	/// <summary>
	/// Expects children named "camera", "Camera Blur" and "Insanity" on the rig; a missing one
	/// makes GetComponent throw. Fx cameras are collected including inactive ones so they can be
	/// switched on later.
	/// </summary>
	private void SetupProperties()
	{
		myCamera = targetCameraProperties.transform.FindChild("camera").GetComponent<Camera>();
		cameraShake = targetCameraProperties.GetComponentInParent<CameraShake>();
		blurCamera = targetCameraProperties.transform.FindChild("Camera Blur").GetComponent<Camera>();
		insanityEffect = targetCameraProperties.transform.FindChild("Insanity").GetComponent<InsanityEffect>();
		fxCameras = targetCameraProperties.GetComponentsInChildren<CameraFXType>(true).ToList();

		CursedClockCamera = targetCameraProperties.CursedClockCamera;
		highlighterCamera = targetCameraProperties.highlighterCamera;
		blacklightCamera = targetCameraProperties.blacklightCamera;
		glitchCamera = targetCameraProperties.glitchCamera;
		thermalCamera = targetCameraProperties.thermalCamera;
		nightvisionCamera = targetCameraProperties.nightvisionCamera;
		nightmareCamera = targetCameraProperties.nightmareCamera;
		postEdgeDarkness = targetCameraProperties.postEdgeDarkness;
		allRenderHideObjects = targetCameraProperties.GetComponentsInChildren<RenderHideObjects>(true).ToList();

		if (isUsingFinalCamera)
		{
			thermaVisionCameraBlendShape = targetCameraProperties.thermalCamera.GetComponent<UnityStandardAssets.ImageEffects.CameraBlendShape>();
		}
	}

	private CameraControllerProperties CreateCamera(bool isGreyboxCamera)
	{
		// New rigs are parented under "pitch/zoom" so they inherit that transform's rotation and
		// zoom.
		return Instantiate(isGreyboxCamera ? greyboxCameraPrefab : finalCameraPrefab, transform.FindChild("pitch/zoom"));
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	/// <summary>
	/// A zero relativeOffset is taken to mean "use offset", so an explicit zero offset cannot place
	/// the camera exactly on the target.
	/// </summary>
	public void SnapToTarget(Vector3 relativeOffset = new Vector3())
	{
		if (relativeOffset.Equals(default(Vector3)))
		{
			myTransform.position = target.position + offset;
		}
		else
		{
			myTransform.position = target.position + relativeOffset;
		}
		// The plane is raised by referencePlaneVerticalOffset only when the player has a gun and
		// the reference plane is not at the feet; otherwise it sits at the target's position.
		mousePlane.SetNormalAndPosition(Vector3.up, target.transform.position + (!PlayerController.instance.referencePlaneAtFeet && PlayerController.instance.HasGunEquipped() ? Vector3.up * PlayerController.instance.referencePlaneVerticalOffset : Vector3.zero));
	}

	public void RefreshRenderHideObjects()
	{
		allRenderHideObjects.ForEach(x => x.Refresh());
	}

	/// <summary>
	/// Runs base.Awake before anything else. GameController.instance must already exist here, since
	/// greyboxMode is read during Awake.
	/// </summary>
	protected override void Awake()
	{
        base.Awake();
		myTransform = transform;
		mousePlane = new Plane(Vector3.up, transform.position);

		// For example, with Walls on layer 8, bit 8 is cleared in the complement, so mouse rays
		// pass through walls.
		ignoreMask = ~(1 << LayerMask.NameToLayer(Layers.Walls) 
			| 1 << LayerMask.NameToLayer(Layers.RoomColliders) 
			| 1 << LayerMask.NameToLayer(Layers.IgnoreInteraction) 
			| 1 << LayerMask.NameToLayer(Layers.Player)
			| 1 << LayerMask.NameToLayer(Layers.IgnoreRaycast)
			| 1 << LayerMask.NameToLayer(Layers.BossFX));

		ignoreMaskWithoutWalls = ~(1 << LayerMask.NameToLayer(Layers.RoomColliders) 
			| 1 << LayerMask.NameToLayer(Layers.IgnoreInteraction) 
			| 1 << LayerMask.NameToLayer(Layers.Player) 
			| 1 << LayerMask.NameToLayer(Layers.IgnoreRaycast)
			| 1 << LayerMask.NameToLayer(Layers.BossFX));

		SetupCamera(GameController.instance.greyboxMode);
	}

	/// <summary>
	/// Uses the first rig of each kind among the children, including inactive ones. It throws if
	/// both rigs start active and preserveCameras is off. Otherwise the wanted rig is activated, or
	/// created unless dontSwitchCameras is set. The other rig is hidden when preserveCameras is on
	/// and destroyed when it is off.
	/// </summary>
	private void SetupCamera(bool isGreyboxMode)
	{
		var cameraControllerProperties = transform.GetComponentsInChildren<CameraControllerProperties>(true).ToList();
		CameraControllerProperties finalCamera = null;
		CameraControllerProperties greyboxCamera = null;
		if(cameraControllerProperties.Exists(x => !x.isGreybox)) finalCamera = cameraControllerProperties.First(x => !x.isGreybox);
		if(cameraControllerProperties.Exists(x => x.isGreybox)) greyboxCamera = cameraControllerProperties.First(x => x.isGreybox);

		if(finalCamera != null && finalCamera.gameObject.activeSelf && greyboxCamera != null 
			&& greyboxCamera.gameObject.activeSelf && !preserveCameras)
			throw new UnityException("You left both cameras active at start. If you want this, tick the 'Preserve Cameras' bool in Camera Controller script.");

		if(isGreyboxMode)
		{
			isUsingFinalCamera = false;
			if(greyboxCamera != null)
			{
				greyboxCamera.gameObject.SetActive(true);
				targetCameraProperties = greyboxCamera;
			}
			else if(!dontSwitchCameras)
				targetCameraProperties = CreateCamera(true);
			if(finalCamera != null)
			{
				if(preserveCameras)
					finalCamera.gameObject.SetActive(false);
				else Destroy(finalCamera.gameObject);
			}
		}
		else
		{
			isUsingFinalCamera = true;
			if(finalCamera != null)
			{
				finalCamera.gameObject.SetActive(true);
				targetCameraProperties = finalCamera;
			}
			else if(!dontSwitchCameras)
				targetCameraProperties = CreateCamera(false);
			if (greyboxCamera != null)
			{
				if(preserveCameras)
					greyboxCamera.gameObject.SetActive(false);
				else Destroy(greyboxCamera.gameObject);
			}
		}

		// With dontSwitchCameras, none of the rig fields are filled; only myCamera is set, to the
		// first enabled Camera under this object.
		if(!dontSwitchCameras)
			SetupProperties();
		else
		{
			myCamera = GetComponentInChildren<Camera>();
		}
	}
	
	void Update()
	{
		if (follow && target)
		{
			FollowTarget();			
		}
	}

	private void FollowTarget()
	{
		// Vector3.Lerp clamps the fraction at 1, so a long frame snaps to the goal rather than
		// overshooting.
		myTransform.position = Vector3.Lerp(myTransform.position, target.position + offset, Time.deltaTime * followSpeed);
		mousePlane.SetNormalAndPosition(Vector3.up, target.transform.position + (!PlayerController.instance.referencePlaneAtFeet && PlayerController.instance.HasGunEquipped() ? Vector3.up * PlayerController.instance.referencePlaneVerticalOffset : Vector3.zero));
	}
}
