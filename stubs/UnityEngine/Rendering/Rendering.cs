// Stand-in for UnityEngine.Rendering (CommandBuffer, RenderTargetIdentifier, BuiltinRenderTextureType, CameraEvent, ShadowCastingMode): a command buffer records the names of the commands given to it and draws nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}

	public enum CameraEvent
	{
		BeforeDepthTexture = 0,
		AfterDepthTexture = 1,
		BeforeDepthNormalsTexture = 2,
		AfterDepthNormalsTexture = 3,
		BeforeGBuffer = 4,
		AfterGBuffer = 5,
		BeforeLighting = 6,
		AfterLighting = 7,
		BeforeFinalPass = 8,
		AfterFinalPass = 9,
		BeforeForwardOpaque = 10,
		AfterForwardOpaque = 11,
		BeforeImageEffectsOpaque = 12,
		AfterImageEffectsOpaque = 13,
		BeforeSkybox = 14,
		AfterSkybox = 15,
		BeforeForwardAlpha = 16,
		AfterForwardAlpha = 17,
		BeforeImageEffects = 18,
		AfterImageEffects = 19,
		AfterEverything = 20
	}

	public enum BuiltinRenderTextureType
	{
		PropertyName = -4,
		BufferPtr = -3,
		RenderTexture = -2,
		None = 0,
		CurrentActive = 1,
		CameraTarget = 2,
		Depth = 3,
		DepthNormals = 4,
		PrepassNormalsSpec = 7,
		PrepassLight = 8,
		PrepassLightSpec = 9,
		GBuffer0 = 10,
		GBuffer1 = 11,
		GBuffer2 = 12,
		GBuffer3 = 13,
		Reflections = 14
	}

	/// <summary>Names a render target: a built-in one, a temporary one by property id, or a texture.</summary>
	public struct RenderTargetIdentifier
	{
		readonly BuiltinRenderTextureType m_Type;
		readonly int m_NameID;
		readonly Texture m_Texture;

		public RenderTargetIdentifier(BuiltinRenderTextureType type)
		{
			m_Type = type;
			m_NameID = -1;
			m_Texture = null;
		}

		public RenderTargetIdentifier(int nameID)
		{
			m_Type = BuiltinRenderTextureType.PropertyName;
			m_NameID = nameID;
			m_Texture = null;
		}

		public RenderTargetIdentifier(Texture tex)
		{
			m_Type = BuiltinRenderTextureType.RenderTexture;
			m_NameID = -1;
			m_Texture = tex;
		}

		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type); }
		public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(nameID); }
		public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }

		public override string ToString()
		{
			if (m_Type == BuiltinRenderTextureType.PropertyName) return "Temp " + m_NameID;
			if (m_Type == BuiltinRenderTextureType.RenderTexture) return m_Texture != null ? m_Texture.name : "null texture";
			return m_Type.ToString();
		}
	}

	/// <summary>
	/// Each command here only appends its name to m_Commands and renders nothing, unlike Unity,
	/// whose command buffer carries out its commands when it is executed or attached to a camera.
	/// </summary>
	public class CommandBuffer
	{
		readonly List<string> m_Commands = new List<string>();

		public CommandBuffer() { }

		public string name { get; set; } = "";

		/// <summary>How many commands were recorded since the last Clear.</summary>
		internal int commandCount { get { return m_Commands.Count; } }

		public void Clear()
		{
			m_Commands.Clear();
		}

		public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material)
		{
			m_Commands.Add("DrawMesh");
		}

		public void SetRenderTarget(RenderTargetIdentifier rt)
		{
			m_Commands.Add("SetRenderTarget " + rt);
		}

		public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth)
		{
			m_Commands.Add("SetRenderTarget " + color + " " + depth);
		}

		public void SetRenderTarget(RenderTargetIdentifier[] colors, RenderTargetIdentifier depth)
		{
			// The colors array is ignored, and only the depth target appears in the recorded name.
			m_Commands.Add("SetRenderTarget MRT " + depth);
		}

		public void SetGlobalTexture(string name, RenderTargetIdentifier value)
		{
			m_Commands.Add("SetGlobalTexture " + name);
		}

		public void GetTemporaryRT(int nameID, int width, int height)
		{
			// Width and height are ignored here, whereas Unity allocates a temporary render
			// texture of that size under nameID.
			m_Commands.Add("GetTemporaryRT " + nameID);
		}

		public void ReleaseTemporaryRT(int nameID)
		{
			m_Commands.Add("ReleaseTemporaryRT " + nameID);
		}

		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest)
		{
			m_Commands.Add("Blit " + source + " " + dest);
		}
	}
}
