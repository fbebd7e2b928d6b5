/*
 * Camera image effect, also running in edit mode, that blends blendTexture over the rendered frame
 * through blendShader. Each frame, OnRenderImage calls CheckResources to create or reuse the
 * material. If the effect is unsupported, the frame is copied unchanged; otherwise the texture and
 * blendAmount are passed to the shader as _MainTexMask and _BlendAmount.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode, RequireComponent(typeof(Camera))]
	public class TextureBlend : PostEffectsBase
	{
		public Shader blendShader;
		private Material blendMaterial;
		public Texture blendTexture;
		public float blendAmount = 1f;

		public override bool CheckResources()
		{
			this.CheckSupport(true);
			this.blendMaterial = base.CheckShaderAndCreateMaterial(this.blendShader, this.blendMaterial);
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
			this.blendMaterial.SetTexture("_MainTexMask", this.blendTexture);
			this.blendMaterial.SetFloat("_BlendAmount", this.blendAmount);
			Graphics.Blit(source, destination, this.blendMaterial);
		}
	}
}
