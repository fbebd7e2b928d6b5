/*
 * Same blend as CameraBlend, but it also passes a colour camera's target texture as _MainTexColor,
 * so the shader gets both the mask and colour camera outputs along with blendAmount.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(Camera))]
	public class CameraBlendCopy : PostEffectsBase
	{
		public Shader blendShader;
		[HideInInspector]
		public Material blendMaterial;
		
		public Camera colorCamera;
		[HideInInspector]
		public RenderTexture maskRenderTexture;

		public Camera maskCamera;
		[HideInInspector]
		public RenderTexture colorRenderTexture;

		public float blendAmount = 1.0f;


		public override bool CheckResources ()
		{
			CheckSupport (true);
			blendMaterial = CheckShaderAndCreateMaterial (blendShader, blendMaterial);
			// Both textures are read again every frame, so either camera may swap or rebuild its
			// target texture between frames.
			maskRenderTexture = maskCamera.targetTexture;
			colorRenderTexture = colorCamera.targetTexture;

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

			blendMaterial.SetTexture ("_MainTexMask", maskRenderTexture);
			blendMaterial.SetTexture ("_MainTexColor", colorRenderTexture);
			blendMaterial.SetFloat ("_BlendAmount", blendAmount);

			Graphics.Blit (source, destination, blendMaterial);
		}
	}
}
