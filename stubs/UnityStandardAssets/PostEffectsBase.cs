// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.PostEffectsBase: the support checks image effects make; nothing is drawn here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool supportHDRTextures = true;
		protected bool isSupported = true;

		// An effect checks its shaders and materials here before it draws; the base has none.
		public virtual bool CheckResources()
		{
			return isSupported;
		}

		// Every effect is supported; the depth texture a camera needs is not drawn here.
		protected bool CheckSupport(bool needDepth)
		{
			isSupported = true;
			return true;
		}

		// The material to draw with: the one given when there is one, else a new one of the shader. No shader: not supported.
		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.Log("Missing shader in " + ToString());
				isSupported = false;
				enabled = false;
				return null;
			}
			if (m2Create != null)
				return m2Create;
			return new Material(s);
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
		}
	}
}
