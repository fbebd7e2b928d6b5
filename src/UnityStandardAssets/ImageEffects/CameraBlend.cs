/*
 * Post effect that blends the camera image through blendShader, using the mask camera's target
 * texture as _MainTexMask and blendAmount as the strength. If the support checks fail, it copies
 * the image unchanged.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(Camera))]
	public class CameraBlend : PostEffectsBase
	{
		public Shader blendShader;
		[HideInInspector]
		public Material blendMaterial;
		
		public Camera maskCamera;
		[HideInInspector]
		public RenderTexture maskRenderTexture;

		public float blendAmount = 1.0f;

		public override bool CheckResources ()
		{
			CheckSupport (true);
			blendMaterial = CheckShaderAndCreateMaterial (blendShader, blendMaterial);
			// Read again every frame, so a texture rebuilt by the mask camera's CameraMask is
			// picked up.
			maskRenderTexture = maskCamera.targetTexture;

			if (!isSupported)
				ReportAutoDisable ();
			return isSupported;
		}

		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			if (CheckResources() == false) {
				Graphics.Blit (source, destination);
				return;
			}

			CameraMask maskScript = maskCamera.GetComponent<CameraMask>();

			blendMaterial.SetTexture ("_MainTexMask", maskRenderTexture);
			blendMaterial.SetFloat ("_BlendAmount", blendAmount);

			Graphics.Blit (source, destination, blendMaterial);
		}
	}
}
