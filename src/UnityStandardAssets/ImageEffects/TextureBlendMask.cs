/*
 * Camera image effect, also running in edit mode, that blends a texture over the frame using a
 * mask. The mask is rendered by maskCamera into its target texture. Each frame, CheckResources
 * rebuilds or reuses the material and picks up that target texture. If the effect is unsupported,
 * OnRenderImage copies the frame unchanged.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode, RequireComponent(typeof(Camera))]
	public class TextureBlendMask : PostEffectsBase
	{
		public Shader blendShader;
		private Material blendMaterial;
		public Texture texture;
		public Camera maskCamera;
		private RenderTexture maskRenderTexture;
		public float blendAmount = 1f;

		public override bool CheckResources()
		{
			this.CheckSupport(true);
			this.blendMaterial = base.CheckShaderAndCreateMaterial(this.blendShader, this.blendMaterial);
			// With no mask camera, the last captured render texture is kept.
			if (this.maskCamera != null)
			{
				this.maskRenderTexture = this.maskCamera.targetTexture;
			}
			if (!this.isSupported)
			{
				base.ReportAutoDisable();
			}
			return this.isSupported;
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (!this.CheckResources())
			{
				Graphics.Blit(source, destination);
				return;
			}
			this.blendMaterial.SetTexture("_Tex", this.texture);
			// Without a mask texture, _TexMask is not set, so the material keeps whatever texture
			// it held before.
			if (this.maskRenderTexture != null)
			{
				this.blendMaterial.SetTexture("_TexMask", this.maskRenderTexture);
			}
			this.blendMaterial.SetFloat("_BlendAmount", this.blendAmount);
			Graphics.Blit(source, destination, this.blendMaterial);
		}
	}
}
