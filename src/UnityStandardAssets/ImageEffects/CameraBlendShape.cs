/*
 * Extends CameraBlend with a shape texture placed on screen at a normalized position, which can
 * follow the mouse, and sized by scale.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent (typeof(Camera))]
	public class CameraBlendShape : CameraBlend
	{
		public Texture shapeTexture;
		public bool followMouse;
		public Vector2 position;
		public float scale = 0.25f;

		// Blends the source image with the target image based in a shape
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			if (CheckResources() == false) {
				Graphics.Blit (source, destination);
				return;
			}

			Camera cam = this.GetComponent<Camera>();

			
			if (followMouse) {
				// Mouse pixels become 0–1 fractions of this camera's view.
				position.x = Input.mousePosition.x / cam.pixelWidth;
				position.y = Input.mousePosition.y / cam.pixelHeight;
			}
			



			// Screen aspect times the texture's height/width: a 1920×1080 view with a 512×256
			// shape gives 1.778 × 0.5 ≈ 0.889.
			float ratio = (1.0f * cam.pixelWidth) / cam.pixelHeight;
			ratio *= (1.0f * shapeTexture.height) / shapeTexture.width;

			blendMaterial.SetTexture ("_MainTexMask", maskRenderTexture);
			blendMaterial.SetTexture ("_ShapeTex", shapeTexture);
			blendMaterial.SetFloat ("_BlendAmount", blendAmount);
			// y is flipped and scale is inverted, so a scale of 0.25 passes 4.
			blendMaterial.SetVector ("_Offset", new Vector4 (position.x, 1-position.y, 1/scale, ratio));

			Graphics.Blit (source, destination, blendMaterial);
		}
	}
}
