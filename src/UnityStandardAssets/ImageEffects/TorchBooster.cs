/*
 * Post effect that runs the camera image through boostShader with the mask camera's target
 * texture, a second fixed mask texture, and the multi and test values. If the support checks fail,
 * it falls back to a plain copy.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(Camera))]
	public class TorchBooster : PostEffectsBase
	{
		public Shader boostShader;
		private Material boostMaterial;
		public Camera maskCamera;
		RenderTexture maskRenderTexture;
		public Texture2D mask2;
		public float multi = 1f;
        public float test = 1f;


        public override bool CheckResources ()
		{
			CheckSupport (true);
			boostMaterial = CheckShaderAndCreateMaterial (boostShader, boostMaterial);
			// Read again every frame, so a mask texture rebuilt on the mask camera is used.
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
			boostMaterial.SetTexture ("_MainTexMask", maskRenderTexture);
			boostMaterial.SetTexture ("_Mask2", mask2);
			boostMaterial.SetFloat ("_Multi", multi);
            boostMaterial.SetFloat("_Test", test);
			
			Graphics.Blit (source, destination, boostMaterial);
        }
	}
}
