/*
 * Gives its camera its own RenderTexture and rebuilds it whenever the size or the local quality
 * settings change. The size comes from the main camera's pixel size divided by a downsample
 * factor, or from a fixed resolution. LoadSettings pulls downsample and antialiasing values from
 * the LocalSettings singleton and reports whether they changed. Update calls CheckChanges and, on
 * a change, releases the old texture and calls InitRenderTexture. Effects such as CameraBlend read
 * maskCamera.targetTexture every frame, so they pick up a rebuilt texture.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraMask : MonoBehaviour 
{
	public int downsample = 1;
	public Vector2 staticResolution;

	public RenderTextureFormat renderFormat;

	public bool maintainAspect;
	public bool keepRenderTexture = true;
    public bool allowSettingsDownsample;
    private int settingsDownsample;

    private int settingsAA = 4;

	private Camera myCamera;

	[HideInInspector]
	public Vector2 targetResolution;

	void Awake()
	{
		myCamera = this.GetComponent<Camera>();
	}

	void Start()
	{
		LoadSettings();
	}

	void OnEnable()
	{
		LoadSettings();
			
		if (myCamera.targetTexture == null)
			InitRenderTexture();
	}

	void OnDisable()
	{
		// Releases the texture when keepRenderTexture is off, or when only this component is
		// disabled while its object stays active; with keepRenderTexture on, deactivating the
		// object keeps the texture.
		if (!keepRenderTexture || gameObject.activeInHierarchy)
		{
			myCamera.targetTexture.Release();
			myCamera.targetTexture = null;
		}
	}

	void Update()
	{
		if (CheckChanges())
		{
			myCamera.targetTexture.Release();
			myCamera.targetTexture = null;
			InitRenderTexture();
		}

	}


	void InitRenderTexture()
	{
		CalculateTargetResolution();
		RenderTextureFormat format = renderFormat;
		RenderTexture tex = new RenderTexture(Mathf.FloorToInt(targetResolution.x), Mathf.FloorToInt(targetResolution.y),
		                                                           16, format);
		
		// Depth format skips multisampling; every other format gets 4 samples, whatever value
		// settingsAA holds.
		if (format != RenderTextureFormat.Depth)
			tex.antiAliasing = 4;
		
		myCamera.targetTexture = tex;
	}
	
	bool CheckChanges()
	{
		CalculateTargetResolution();
		
		if (myCamera.targetTexture.width != Mathf.Floor(targetResolution.x) || myCamera.targetTexture.height != Mathf.Floor(targetResolution.y))
		{
			return true;
		}
		else if (LoadSettings())
		{
			return true;
		}

		return false;
	}

	public void CalculateTargetResolution()
	{
		if (staticResolution != Vector2.zero)
		{
			if (maintainAspect)
			{
				targetResolution.x = staticResolution.y * Camera.main.aspect;
			}
			else
			{
				targetResolution.x = staticResolution.x;
			}
			targetResolution.y = staticResolution.y;
		}
		else
		{
			// Integer division: a 1920-pixel main view with downsample 1 and settings downsample 1
			// gives 960; the sum must stay above zero.
			targetResolution.x = Camera.main.pixelWidth / (downsample + settingsDownsample);
			targetResolution.y = Camera.main.pixelHeight / (downsample + settingsDownsample);
		}
	}

    private bool LoadSettings()
    {
        bool returnValue = false;

        int newSettingsDownsample = 0;
        int newSettingsAA = 4;

        if (Singleton<LocalSettings>.HasInstance() && Singleton<LocalSettings>.instance.localSettingsData != null) {
            newSettingsAA = Singleton<LocalSettings>.instance.localSettingsData.postEffectAAQualityType;

            if (allowSettingsDownsample)
            {
                newSettingsDownsample = Singleton<LocalSettings>.instance.localSettingsData.postEffectResolutionQualityType;
            }
        }

        if (settingsDownsample != newSettingsDownsample || settingsAA != newSettingsAA)
            returnValue = true;

        settingsDownsample = newSettingsDownsample;
        settingsAA = newSettingsAA;

        return returnValue;
    }
}
